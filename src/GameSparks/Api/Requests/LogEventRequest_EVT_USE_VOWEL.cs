/*
 * An EVT_USE_VOWEL event naming the other player and the vowel, both strings; the two setters
 * return the request for chaining.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_USE_VOWEL

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_USE_VOWEL : LogEventRequest {

		public LogEventRequest_EVT_USE_VOWEL() {
			SetEventKey ("EVT_USE_VOWEL");
		}

		public LogEventRequest_EVT_USE_VOWEL Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}

		public LogEventRequest_EVT_USE_VOWEL Set_vowel(string value) {
			SetEventAttribute ("vowel", value);
			return this;
		}
	}
}
