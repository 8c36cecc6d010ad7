/*
 * An EVT_TERMINATE_GAME event whose only attribute is otherPlayerId, set by a setter that returns
 * the request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_TERMINATE_GAME

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_TERMINATE_GAME : LogEventRequest {

		public LogEventRequest_EVT_TERMINATE_GAME() {
			SetEventKey ("EVT_TERMINATE_GAME");
		}

		public LogEventRequest_EVT_TERMINATE_GAME Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
