/*
 * A log event under EVT_CHALLENGER_START_GAME_ACTION carrying the other player's id and an action
 * type; each setter returns the request.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_CHALLENGER_START_GAME_ACTION

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_CHALLENGER_START_GAME_ACTION : LogEventRequest {

		public LogEventRequest_EVT_CHALLENGER_START_GAME_ACTION() {
			SetEventKey ("EVT_CHALLENGER_START_GAME_ACTION");
		}

		public LogEventRequest_EVT_CHALLENGER_START_GAME_ACTION Set_otherPlayerId(string value) {
			SetEventAttribute ("otherPlayerId", value);
			return this;
		}

		/// <summary>
		/// The attribute is a long, so an enum value has to be cast explicitly to pass here.
		/// </summary>
		public LogEventRequest_EVT_CHALLENGER_START_GAME_ACTION Set_actionType(long value) {
			SetEventAttribute ("actionType", value);
			return this;
		}
	}
}
