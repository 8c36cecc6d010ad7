/*
 * Builds an EVT_ALIVE event naming the other player; Set_otherPlayerId returns this same request
 * for chaining.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_ALIVE

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_ALIVE : LogEventRequest {

		public LogEventRequest_EVT_ALIVE() {
			SetEventKey ("EVT_ALIVE");
		}

		public LogEventRequest_EVT_ALIVE Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
