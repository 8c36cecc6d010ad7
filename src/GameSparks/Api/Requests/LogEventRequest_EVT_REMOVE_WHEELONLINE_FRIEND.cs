/*
 * An EVT_REMOVE_WHEELONLINE_FRIEND event carrying only the other player's id; Set_otherPlayerId
 * returns the request so the call chains to Send.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_REMOVE_WHEELONLINE_FRIEND

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_REMOVE_WHEELONLINE_FRIEND : LogEventRequest {

		public LogEventRequest_EVT_REMOVE_WHEELONLINE_FRIEND() {
			SetEventKey ("EVT_REMOVE_WHEELONLINE_FRIEND");
		}

		public LogEventRequest_EVT_REMOVE_WHEELONLINE_FRIEND Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}
	}
}
