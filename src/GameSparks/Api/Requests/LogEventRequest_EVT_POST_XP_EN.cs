/*
 * Posts an XP value under EVT_POST_XP_EN, with xp_EN as its long attribute; the setter returns the
 * request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_POST_XP_EN

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_POST_XP_EN : LogEventRequest {

		public LogEventRequest_EVT_POST_XP_EN() {
			SetEventKey ("EVT_POST_XP_EN");
		}

		public LogEventRequest_EVT_POST_XP_EN Set_xp_EN(long value) {
			SetEventAttribute ("xp_EN", value);
			return this;
		}
	}
}
