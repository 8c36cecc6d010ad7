/*
 * Builds the leaderboard scene, whose back button is stored on the script, and the row prefab,
 * whose vault button calls the row's BtnDisplayVault.
 */
using UnityEngine;

/// <summary>
/// The leaderboard screen and its row prefab.
/// </summary>
public static partial class Views
{
	static void BuildLeaderboard()
	{
		Transform ui = View.UIRoot();
		Leaderboard board = View.Node<Leaderboard>("Leaderboard", ui);
		board.gameObject.AddComponent<AudioSource>();
		// The back button's UIPlaySound is kept as BtnBackSoundFx, so Leaderboard can reach that
		// sound.
		board.BtnBackSoundFx = View.Button("BtnBackToMenu", board.transform, board, "BtnBackToMenu").gameObject.AddComponent<UIPlaySound>();
		View.Wire(board);
	}

	static GameObject LeaderboarEntryPrefab()
	{
		LeaderboardEntry entry = View.Node<LeaderboardEntry>("LeaderboardEntry", null);
		View.Button("BtnDisplayVault", entry.transform, entry, "BtnDisplayVault");
		return View.Wire(entry).gameObject;
	}
}
