/*
 * A leaderboard data request bound to the XP_Leaderboard_DE short code as soon as it is
 * constructed.
 */
using GameSparks.Core;

// Auto generated Request for AllLeaderboards.XP_Leaderboard_DE

namespace GameSparks.Api.Requests {
	public class LeaderboardDataRequest_XP_Leaderboard_DE : LeaderboardDataRequest {

		public LeaderboardDataRequest_XP_Leaderboard_DE() {
			SetLeaderboardShortCode ("XP_Leaderboard_DE");
		}
	}
}
