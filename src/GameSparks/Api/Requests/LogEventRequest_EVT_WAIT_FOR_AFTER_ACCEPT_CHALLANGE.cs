/*
 * Builds the log-event request for EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE. The constructor fixes the
 * event key. Each setter stores one string attribute under its own key and returns the same
 * request, so the setters chain before sending.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE : LogEventRequest {

		/// <summary>
		/// The key is set once at construction, so every instance is already bound to this one
		/// event before any attribute is added.
		/// </summary>
		public LogEventRequest_EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE() {
			SetEventKey ("EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE");
		}

		public LogEventRequest_EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}

		public LogEventRequest_EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE Set_message(string value) {
			SetEventAttribute ("message", value);
			return this;
		}

		public LogEventRequest_EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE Set_language(string value) {
			SetEventAttribute ("language", value);
			return this;
		}

		public LogEventRequest_EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE Set_challengerPlayerName(string value) {
			SetEventAttribute ("challengerPlayerName", value);
			return this;
		}
	}
}
