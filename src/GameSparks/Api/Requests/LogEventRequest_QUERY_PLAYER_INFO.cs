/*
 * Builds the QUERY_PLAYER_INFO log-event request. Set_player_id and Set_PATH store their strings
 * under the keys player_id and PATH exactly as cased, and return the request for chaining.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.QUERY_PLAYER_INFO

namespace GameSparks.Api.Requests {
	public class LogEventRequest_QUERY_PLAYER_INFO : LogEventRequest {

		public LogEventRequest_QUERY_PLAYER_INFO() {
			SetEventKey ("QUERY_PLAYER_INFO");
		}

		public LogEventRequest_QUERY_PLAYER_INFO Set_player_id(string value) {
			SetEventAttribute ("player_id", value);
			return this;
		}

		public LogEventRequest_QUERY_PLAYER_INFO Set_PATH(string value) {
			SetEventAttribute ("PATH", value);
			return this;
		}
	}
}
