/*
 * A leaderboard data request whose short code is fixed to XP_Leaderboard_EN at construction.
 */
using GameSparks.Core;

// Auto generated Request for AllLeaderboards.XP_Leaderboard_EN

namespace GameSparks.Api.Requests {
	public class LeaderboardDataRequest_XP_Leaderboard_EN : LeaderboardDataRequest {

		public LeaderboardDataRequest_XP_Leaderboard_EN() {
			SetLeaderboardShortCode ("XP_Leaderboard_EN");
		}
	}
}
