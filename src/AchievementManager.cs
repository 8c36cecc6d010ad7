using UnityEngine;

/// <summary>
/// Plain singleton counting the player's progress in PlayerPrefs; each count that reaches a
/// milestone, and each higher rank, raises OnAchievementAccomplished with a localized message.
/// </summary>
public sealed class AchievementManager
{
	public delegate void AchievementAccomplishedHandler(string message);
	public event AchievementAccomplishedHandler OnAchievementAccomplished;

	public const string COMPUTER_MATCH_WIN = "ACHIEVEMENT_COMPUTER_MATCH_WIN";
	public const string NETWORK_MATCH_PLAY = "ACHIEVEMENT_NETWORK_MATCH_PLAY";
	public const string NETWORK_MATCH_WIN = "ACHIEVEMENT_NETWORK_MATCH_WIN";
	public const string SIDE_BY_SIDE_MATCH_COUNT = "ACHIEVEMENT_SIDE_BY_SIDE_MATCH_COUNT";
	public const string BEST_RANK = "ACHIEVEMENT_BEST_RANK";

	/// <summary>
	/// Counts at which a milestone is reached.
	/// </summary>
	public static readonly int[] Milestones = { 1, 5, 10, 25, 50, 100 };

	private static readonly AchievementManager instance = new AchievementManager();

	private int m_playerRank;

	private AchievementManager() {}

	public static AchievementManager Instance {
		get {
			return instance;
		}
	}

	public int PlayerRank {
		get {
			return m_playerRank;
		}
		set {
			m_playerRank = value;
		}
	}

	public void ProgressRank(int rank)
	{
		m_playerRank = rank;
		// Only a rank above the best one reached so far is an achievement.
		if (rank > PlayerPrefs.GetInt(BEST_RANK))
		{
			PlayerPrefs.SetInt(BEST_RANK, rank);
			accomplished("Achievement_Rank", rank);
		}
	}

	public void ProgressComputerMatchWin()
	{
		progress(COMPUTER_MATCH_WIN, "Achievement_ComputerMatchWin");
	}

	public void ProgressNetworkMatchPlay()
	{
		progress(NETWORK_MATCH_PLAY, "Achievement_NetworkMatchPlay");
	}

	public void ProgressNetworkMatchWin()
	{
		progress(NETWORK_MATCH_WIN, "Achievement_NetworkMatchWin");
	}

	public void ProgressSideBySideMatchCount()
	{
		progress(SIDE_BY_SIDE_MATCH_COUNT, "Achievement_SideBySideMatchCount");
	}

	private void progress(string key, string messageKey)
	{
		int count = PlayerPrefs.GetInt(key) + 1;
		PlayerPrefs.SetInt(key, count);
		PlayerPrefs.Save();

		if (System.Array.IndexOf(Milestones, count) >= 0)
		{
			accomplished(messageKey, count);
		}
	}

	private void accomplished(string messageKey, int value)
	{
		if (OnAchievementAccomplished != null)
		{
			OnAchievementAccomplished(string.Format(Localization.Get(messageKey), value));
		}
	}
}
