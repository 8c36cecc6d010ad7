/*
 * A log event under the EVT_ACCEPT_FRIENDSHIP key with one attribute, otherPlayerId; the setter
 * returns the request so calls chain up to Send.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_ACCEPT_FRIENDSHIP

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_ACCEPT_FRIENDSHIP : LogEventRequest {

		public LogEventRequest_EVT_ACCEPT_FRIENDSHIP() {
			SetEventKey ("EVT_ACCEPT_FRIENDSHIP");
		}

		public LogEventRequest_EVT_ACCEPT_FRIENDSHIP Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
