/*
 * Asks for EVT_GET_RECENT_PLAYERS with countryCode as the only attribute; no player id is set on
 * this request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_GET_RECENT_PLAYERS

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_GET_RECENT_PLAYERS : LogEventRequest {

		public LogEventRequest_EVT_GET_RECENT_PLAYERS() {
			SetEventKey ("EVT_GET_RECENT_PLAYERS");
		}

		public LogEventRequest_EVT_GET_RECENT_PLAYERS Set_countryCode(string value) {
			SetEventAttribute ("countryCode", value);
			return this;
		}
	}
}
