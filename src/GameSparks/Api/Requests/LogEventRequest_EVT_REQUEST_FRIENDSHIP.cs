/*
 * An EVT_REQUEST_FRIENDSHIP event naming the other player with an optional-looking text; both
 * setters return the request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_REQUEST_FRIENDSHIP

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_REQUEST_FRIENDSHIP : LogEventRequest {

		public LogEventRequest_EVT_REQUEST_FRIENDSHIP() {
			SetEventKey ("EVT_REQUEST_FRIENDSHIP");
		}

		public LogEventRequest_EVT_REQUEST_FRIENDSHIP Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}

		/// <summary>
		/// Uses the same attribute name, messageText, as EVT_CHAT, but under this event's own key.
		/// </summary>
		public LogEventRequest_EVT_REQUEST_FRIENDSHIP Set_messageText(string value) {
			SetEventAttribute ("messageText", value);
			return this;
		}
	}
}
