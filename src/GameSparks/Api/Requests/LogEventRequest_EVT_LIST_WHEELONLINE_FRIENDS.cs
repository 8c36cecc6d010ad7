/*
 * Only the EVT_LIST_WHEELONLINE_FRIENDS key is set; the request carries no attributes, so it has
 * no setters.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_LIST_WHEELONLINE_FRIENDS

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_LIST_WHEELONLINE_FRIENDS : LogEventRequest {

		public LogEventRequest_EVT_LIST_WHEELONLINE_FRIENDS() {
			SetEventKey ("EVT_LIST_WHEELONLINE_FRIENDS");
		}
	}
}
