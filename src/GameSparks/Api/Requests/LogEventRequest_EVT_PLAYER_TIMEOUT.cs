/*
 * A log event under EVT_PLAYER_TIMEOUT whose single attribute is otherPlayerId; the setter returns
 * the request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_PLAYER_TIMEOUT

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_PLAYER_TIMEOUT : LogEventRequest {

		public LogEventRequest_EVT_PLAYER_TIMEOUT() {
			SetEventKey ("EVT_PLAYER_TIMEOUT");
		}

		public LogEventRequest_EVT_PLAYER_TIMEOUT Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
