/*
 * An EVT_SAVE_PLAYER_STATS event with two long attributes, xp and point, each set by its own
 * chaining setter.
 */
using GameSparks.Core;

// Auto generated Request for AllEvents.EVT_SAVE_PLAYER_STATS

namespace GameSparks.Api.Requests {
	public class LogEventRequest_EVT_SAVE_PLAYER_STATS : LogEventRequest {

		public LogEventRequest_EVT_SAVE_PLAYER_STATS() {
			SetEventKey ("EVT_SAVE_PLAYER_STATS");
		}

		public LogEventRequest_EVT_SAVE_PLAYER_STATS Set_xp(long value) {
			SetEventAttribute ("xp", value);
			return this;
		}

		/// <summary>
		/// point is a separate attribute from xp; setting one leaves the other unset.
		/// </summary>
		public LogEventRequest_EVT_SAVE_PLAYER_STATS Set_point(long value) {
			SetEventAttribute ("point", value);
			return this;
		}
	}
}
