/*
 * Posts an XP value under EVT_POST_XP_DE as the long attribute xp_DE; the setter returns the
 * request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_POST_XP_DE

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_POST_XP_DE : LogEventRequest {

		public LogEventRequest_EVT_POST_XP_DE() {
			SetEventKey ("EVT_POST_XP_DE");
		}

		public LogEventRequest_EVT_POST_XP_DE Set_xp_DE(long value) {
			SetEventAttribute ("xp_DE", value);
			return this;
		}
	}
}
