using UnityEngine;

/// <summary>
/// The results screens: GameOver after an online match, GameOverOffline after an offline one.
/// </summary>
public static partial class Views
{
	static void BuildGameOver()
	{
		Transform ui = View.UIRoot();
		GameOver over = View.Node<GameOver>("GameOver", ui);
		over.gameObject.AddComponent<AudioSource>();
		View.Button("BtnFBShare", over.transform, over, "BtnFacebookPos");
		// Like the menu's play buttons, it starts a search only while a match credit is left.
		View.Button("BtnPlayOnline", over.transform, null, null).onClick.Add(new EventDelegate(delegate
		{
			if (over.IsMatchCreditsAvailable())
			{
				over.BtnPlayOnline();
			}
		}));
		foreach (string method in new string[] { "BtnBackToMenu", "BtnAchievements", "BtnShop", "BtnStore" })
		{
			View.Button(method, over.transform, over, method);
		}
		View.Wire(over, "MatchCreditsInfinity");
	}

	static void BuildGameOverOffline()
	{
		Transform ui = View.UIRoot();
		GameoverOffline over = View.Node<GameoverOffline>("GameoverOffline", ui);
		over.gameObject.AddComponent<AudioSource>();
		over.BtnTitle = View.Label("BtnTitle", View.Button("BtnReplay", over.transform, over, "BtnReplay").transform, "");
		over.NextLevel = View.Node("NextLevel", over.transform).transform;
		over.NextLevelLabel = View.Label("NextLevelLabel", over.NextLevel, "");
		foreach (string method in new string[] { "BtnBackToMenu", "BtnAchievements", "BtnShop", "BtnStore" })
		{
			View.Button(method, over.transform, over, method);
		}
		View.Wire(over, "MatchCreditsInfinity");
	}
}
