/*
 * Sends EVT_START_GUESSING with otherPlayerId as its one attribute; the setter returns the
 * request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_START_GUESSING

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_START_GUESSING : LogEventRequest {

		public LogEventRequest_EVT_START_GUESSING() {
			SetEventKey ("EVT_START_GUESSING");
		}

		public LogEventRequest_EVT_START_GUESSING Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
