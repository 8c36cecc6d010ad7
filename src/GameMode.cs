/// <summary>
/// How a match is played; stored as a number under PrefKeys.GAME_MODE.
/// </summary>
public enum GameMode
{
	OfflineComputer = 0,
	OfflineMultiPlayer = 1,
	FacebookFriends = 2,
	OnlineBot = 3
}
