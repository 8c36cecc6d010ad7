/*
 * Builds the EVT_WHEEL_STOPPED log-event request. Its two chaining setters store otherPlayerId and
 * wheelRotation, both as strings, so callers format the rotation themselves.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_WHEEL_STOPPED

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_WHEEL_STOPPED : LogEventRequest {

		public LogEventRequest_EVT_WHEEL_STOPPED() {
			SetEventKey ("EVT_WHEEL_STOPPED");
		}

		public LogEventRequest_EVT_WHEEL_STOPPED Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}

		public LogEventRequest_EVT_WHEEL_STOPPED Set_wheelRotation(string value) {
			SetEventAttribute ("wheelRotation", value);
			return this;
		}
	}
}
