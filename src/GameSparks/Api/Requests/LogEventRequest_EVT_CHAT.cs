/*
 * Sends a chat line as EVT_CHAT: otherPlayerId names the other player, messageText holds the text,
 * and both setters return the request for chaining.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_CHAT

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_CHAT : LogEventRequest {

		public LogEventRequest_EVT_CHAT() {
			SetEventKey ("EVT_CHAT");
		}

		public LogEventRequest_EVT_CHAT Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}

		public LogEventRequest_EVT_CHAT Set_messageText(string value) {
			SetEventAttribute ("messageText", value);
			return this;
		}
	}
}
