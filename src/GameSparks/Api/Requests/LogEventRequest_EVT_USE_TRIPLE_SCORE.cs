/*
 * Sends EVT_USE_TRIPLE_SCORE with one attribute, otherPlayerId, through a setter that returns the
 * request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_USE_TRIPLE_SCORE

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_USE_TRIPLE_SCORE : LogEventRequest {

		public LogEventRequest_EVT_USE_TRIPLE_SCORE() {
			SetEventKey ("EVT_USE_TRIPLE_SCORE");
		}

		public LogEventRequest_EVT_USE_TRIPLE_SCORE Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
