/*
 * A backend log-event request whose construction only sets the GET_PLAYER_STATS event key.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.GET_PLAYER_STATS

namespace GameSparks.Api.Requests {
	public class LogEventRequest_GET_PLAYER_STATS : LogEventRequest {

		public LogEventRequest_GET_PLAYER_STATS() {
			SetEventKey ("GET_PLAYER_STATS");
		}
	}
}
