/*
 * An EVT_ROLL_WHEEL event whose swipeData attribute is a whole GSData object, so its nested fields
 * travel together in one attribute.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_ROLL_WHEEL

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_ROLL_WHEEL : LogEventRequest {

		public LogEventRequest_EVT_ROLL_WHEEL() {
			SetEventKey ("EVT_ROLL_WHEEL");
		}

		public LogEventRequest_EVT_ROLL_WHEEL Set_swipeData(GSData value) {
			SetEventAttribute ("swipeData", value);
			return this;
		}
	}
}
