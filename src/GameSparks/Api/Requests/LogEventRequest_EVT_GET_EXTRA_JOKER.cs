/*
 * A log event under EVT_GET_EXTRA_JOKER carrying only otherPlayerId; the setter returns the
 * request so it chains to Send.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_GET_EXTRA_JOKER

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_GET_EXTRA_JOKER : LogEventRequest {

		public LogEventRequest_EVT_GET_EXTRA_JOKER() {
			SetEventKey ("EVT_GET_EXTRA_JOKER");
		}

		public LogEventRequest_EVT_GET_EXTRA_JOKER Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
