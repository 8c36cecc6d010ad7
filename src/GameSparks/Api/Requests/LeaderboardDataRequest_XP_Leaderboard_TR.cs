/*
 * A leaderboard data request for XP_Leaderboard_TR, with the short code set when it is created.
 */
using GameSparks.Core;

// Auto generated Request for AllLeaderboards.XP_Leaderboard_TR

namespace GameSparks.Api.Requests {
	public class LeaderboardDataRequest_XP_Leaderboard_TR : LeaderboardDataRequest {

		public LeaderboardDataRequest_XP_Leaderboard_TR() {
			SetLeaderboardShortCode ("XP_Leaderboard_TR");
		}
	}
}
