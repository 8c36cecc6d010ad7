/*
 * Sends EVT_POST_XP_TR with the long attribute xp_TR; the language suffix appears in both the key
 * and the attribute name.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_POST_XP_TR

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_POST_XP_TR : LogEventRequest {

		public LogEventRequest_EVT_POST_XP_TR() {
			SetEventKey ("EVT_POST_XP_TR");
		}

		public LogEventRequest_EVT_POST_XP_TR Set_xp_TR(long value) {
			SetEventAttribute ("xp_TR", value);
			return this;
		}
	}
}
