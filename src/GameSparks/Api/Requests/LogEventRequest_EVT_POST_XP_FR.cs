/*
 * Sends EVT_POST_XP_FR with one long attribute, xp_FR, through a setter that returns the request
 * for chaining.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_POST_XP_FR

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_POST_XP_FR : LogEventRequest {

		public LogEventRequest_EVT_POST_XP_FR() {
			SetEventKey ("EVT_POST_XP_FR");
		}

		public LogEventRequest_EVT_POST_XP_FR Set_xp_FR(long value) {
			SetEventAttribute ("xp_FR", value);
			return this;
		}
	}
}
