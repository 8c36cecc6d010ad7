/*
 * Reads the XP_Leaderboard_FR leaderboard; the short code is set in the constructor, before any
 * other call.
 */
using GameSparks.Core;

// Auto generated Request for AllLeaderboards.XP_Leaderboard_FR

namespace GameSparks.Api.Requests {
	public class LeaderboardDataRequest_XP_Leaderboard_FR : LeaderboardDataRequest {

		public LeaderboardDataRequest_XP_Leaderboard_FR() {
			SetLeaderboardShortCode ("XP_Leaderboard_FR");
		}
	}
}
