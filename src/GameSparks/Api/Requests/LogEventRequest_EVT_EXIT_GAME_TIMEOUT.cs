/*
 * A log event under EVT_EXIT_GAME_TIMEOUT whose only attribute is otherPlayerId; its setter
 * returns the request for chaining.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_EXIT_GAME_TIMEOUT

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_EXIT_GAME_TIMEOUT : LogEventRequest {

		public LogEventRequest_EVT_EXIT_GAME_TIMEOUT() {
			SetEventKey ("EVT_EXIT_GAME_TIMEOUT");
		}

		public LogEventRequest_EVT_EXIT_GAME_TIMEOUT Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
