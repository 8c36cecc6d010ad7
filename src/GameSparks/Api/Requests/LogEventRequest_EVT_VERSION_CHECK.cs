/*
 * A backend log-event request whose construction only sets the EVT_VERSION_CHECK event key.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_VERSION_CHECK

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_VERSION_CHECK : LogEventRequest {

		public LogEventRequest_EVT_VERSION_CHECK() {
			SetEventKey ("EVT_VERSION_CHECK");
		}
	}
}
