/*
 * An EVT_USE_LUCKY_GUESS event with otherPlayerId as its single attribute; the setter returns the
 * request for chaining.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_USE_LUCKY_GUESS

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_USE_LUCKY_GUESS : LogEventRequest {

		public LogEventRequest_EVT_USE_LUCKY_GUESS() {
			SetEventKey ("EVT_USE_LUCKY_GUESS");
		}

		public LogEventRequest_EVT_USE_LUCKY_GUESS Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
