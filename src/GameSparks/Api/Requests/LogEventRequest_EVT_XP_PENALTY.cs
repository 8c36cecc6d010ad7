/*
 * Builds the EVT_XP_PENALTY log-event request with a single attribute, terminatedPlayerId, set
 * through a setter that returns the request for chaining.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_XP_PENALTY

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_XP_PENALTY : LogEventRequest {

		public LogEventRequest_EVT_XP_PENALTY() {
			SetEventKey ("EVT_XP_PENALTY");
		}

		public LogEventRequest_EVT_XP_PENALTY Set_terminatedPlayerId(string value) {
			SetEventAttribute ("terminatedPlayerId", value);
			return this;
		}
	}
}
