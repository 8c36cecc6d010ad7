// The backend: start-up against the stand-in server, the menu's stats, the leaderboard,
// score posting, and the imported questions.
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class BackendTests
{
	/// <summary>
	/// Player id under which GSServer keeps this device's records; Stored(Me, ...) reads them back
	/// to check what the game wrote.
	/// </summary>
	const string Me = "58d1c0a5e4b0c7d1a2f30001";

	/// <summary>Starts the game as Play.Start does, with the server's answers (key, body, ...) set first.</summary>
	static void StartWith(params string[] replies)
	{
		Play.Reset();
		// The arguments are taken as key/body pairs, so an odd count makes replies[i + 1] throw
		// IndexOutOfRangeException.
		for (int i = 0; i < replies.Length; i += 2)
		{
			GSServer.SetReply(replies[i], replies[i + 1]);
		}
		// Replies go in after Play.Reset and before Intro loads, so the sign-in requests made
		// while the scene starts already get them.
		Engine.LoadScene("Intro");
		// Four seconds of engine time is what these tests allow for start-up to reach
		// MainMenuRound when the backend answers.
		Engine.Run(4f);
	}

	static string Version(string version)
	{
		// The version sits under scriptData.ANDROID next to the store link; the tests treat 13 as
		// the installed version, since "13" opens the menu and "14" asks for an update.
		return "{\"scriptData\":{\"ANDROID\":{\"version\":\"" + version + "\",\"storeURL_world\":\"https://store.example/wheel\"}}}";
	}

	/// <summary>The leaderboard's rows, in the grid's order.</summary>
	static List<LeaderboardEntry> Rows()
	{
		// The grid's children are read in transform order; a child without a LeaderboardEntry
		// would give a null row.
		return Play.Find("Leaderboard/LeaderboardGrid").transform.Cast<Transform>().Select(t => t.GetComponent<LeaderboardEntry>()).ToList();
	}

	static bool Has(Component c, string child)
	{
		// Transform.Find gives null for a missing child, so a wrong name throws here; activeSelf
		// ignores whether the parents are active.
		return c.transform.Find(child).gameObject.activeSelf;
	}

	[Fact]
	public void NewPlayerGetsTwentyGemsOnceAndTheMenuOpensOnTheSameVersion()
	{
		StartWith("EVT_VERSION_CHECK", Version("13"));
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
		Assert.Equal("20", Play.Text("MainMenu/GemsLabel"));
		Assert.Equal(20, GSServer.Stored(Me, "CURRENCIES").GetLong("gems"));
		// The label shown and the META record on the server must hold the same generated name.
		Assert.Equal(Play.Text("MainMenu/DisplayNameLabel"), GSServer.Stored(Me, "META").GetString("displayName"));

		// The same device signs in again: a returning player gets nothing more.
		Engine.LoadScene("Intro");
		Engine.Run(4f);
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
		Assert.Equal("20", Play.Text("MainMenu/GemsLabel"));
		// Single counts requests from both sign-ins: exactly one CURRENCIES update means the
		// second sign-in wrote no further gems.
		Assert.Single(GSServer.Requests, r => r.Key == "EVT_UPDATE_PLAYER_INFO" && r.Data.GetString("PATH") == "CURRENCIES");
	}

	[Theory]
	[InlineData("PositiveButton", "https://store.example/wheel")]
	[InlineData("CancelButton", null)]
	public void NewerServerVersionPromptsTheUpdateAndQuits(string button, string url)
	{
		StartWith("EVT_VERSION_CHECK", Version("14"));
		Assert.Equal("Intro", Engine.ActiveScene);
		Assert.Equal(Localization.Get("VersionCheck_Update"), Play.Text("MessageBox/MessageLabel"));
		Play.Click("MessageBox/" + button);
		// PositiveButton opens the storeURL_world link from the reply and CancelButton opens
		// nothing, but either one quits.
		Assert.Equal(url, Application.OpenedURL);
		Assert.True(Application.QuitRequested);
	}

	[Fact]
	public void UnavailableOrRefusingBackendStillOpensTheMenu()
	{
		// A refused device sign-in still lets start-up go on to the menu.
		StartWith("DeviceAuthenticationRequest", "{\"error\":{\"DEVICE\":\"UNRECOGNISED\"}}");
		Assert.Equal("MainMenuRound", Engine.ActiveScene);

		Play.Reset();
		GSServer.Available = false;
		Engine.LoadScene("Intro");
		// With the backend down the intro waits: it is still there at 17.5 s and gives way to the
		// menu by 18.5 s, so the give-up point lies between them.
		Engine.Run(17.5f);
		Assert.Equal("Intro", Engine.ActiveScene);
		Engine.Run(1f);
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
		// No device sign-in is attempted at all while GSServer is unavailable.
		Assert.DoesNotContain("DeviceAuthenticationRequest", Play.Sent());
		// Without stats there is no rank to show, so the rank sprite stays hidden.
		Assert.False(Play.Shown("MainMenu/RankSprite"));
		// Without questions a computer match asks the unreachable backend once a click.
		Play.Click("MainMenu/BtnPlayWithComputer");
		Engine.Run(1f);
		// Exactly one import request follows the click, even though the backend cannot answer it.
		Assert.Single(Play.Sent(), "EVT_IMPORT_QUESTIONS_XML");
	}

	[Fact]
	public void MenuShowsTheServersStatsRankAndReceivedChallenges()
	{
		// xp 2501 falls in the 2501 to 3500 band, hence rank_3; the rank label 17 comes from the
		// leaderboard row for Me, not from xp.
		StartWith(
			"GET_PLAYER_STATS", "{\"scriptData\":{\"stats\":{\"xp\":2501,\"point\":900}}}",
			"LeaderboardsEntriesRequest", "{\"XP_Leaderboard_EN\":[{\"userId\":\"" + Me + "\",\"rank\":17,\"xp_EN\":2501}]}",
			"ListChallengeRequest.RECEIVED", "{\"challengeInstances\":[{\"challengeId\":\"c1\"},{\"challengeId\":\"c2\"}]}");
		Assert.Equal("2501", Play.Text("MainMenu/PlayerExperience"));
		Assert.Equal("17", Play.Text("MainMenu/PlayerStatsRank"));
		Assert.Equal("rank_3", Play.Sprite("MainMenu/RankSprite"));
		Assert.Equal("2", Play.Text("MainMenu/InvitationsContainer/NmbrInvitaionsLabel"));
		// The menu asks only for RECEIVED challenges, and the count label shows how many came
		// back.
		Assert.Equal("RECEIVED", Play.Last("ListChallengeRequest").GetString("state"));
		// Only the English XP board is requested while the language is EN.
		Assert.Equal("XP_Leaderboard_EN", Play.Last("LeaderboardsEntriesRequest").GetStringList("leaderboards").Single());
	}

	[Fact]
	public void MenuHidesReceivedChallengesWhenThereAreNone()
	{
		// No ListChallengeRequest reply is set, so the list comes back without challenges and the
		// container stays hidden.
		Play.Start();
		Assert.Contains("ListChallengeRequest", Play.Sent());
		Assert.False(Play.Shown("MainMenu/InvitationsContainer"));
	}

	/// <summary>
	/// Bands: 0 to 1500 is rank 1, 1501 to 2500 rank 2, 2501 to 3500 rank 3, 3501 to 5000 rank 4,
	/// 5001 to 7000 rank 5, 7001 to 10000 rank 6, above 10000 rank 7; each pair of rows pins both
	/// edges of a band, and negative xp gives no sprite and rank 0.
	/// </summary>
	[Theory]
	[InlineData(-1, "", 0)]
	[InlineData(0, "rank_1", 1)]
	[InlineData(1500, "rank_1", 1)]
	[InlineData(1501, "rank_2", 2)]
	[InlineData(2500, "rank_2", 2)]
	[InlineData(2501, "rank_3", 3)]
	[InlineData(3500, "rank_3", 3)]
	[InlineData(3501, "rank_4", 4)]
	[InlineData(5000, "rank_4", 4)]
	[InlineData(5001, "rank_5", 5)]
	[InlineData(7000, "rank_5", 5)]
	[InlineData(7001, "rank_6", 6)]
	[InlineData(10000, "rank_6", 6)]
	[InlineData(10001, "rank_7", 7)]
	public void RankBandsAtTheirEdges(long xp, string sprite, int rank)
	{
		Assert.Equal(sprite, GameSparksLoginManager.Instance.getRankSpriteName(xp));
		Assert.Equal(rank, GameSparksLoginManager.Instance.getRank(xp));
	}

	[Fact]
	public void LeaderboardShowsTheLanguagesBoardAndOpensAPlayersCollection()
	{
		Play.Start();
		// Help and the profile editor are open after start, so both are closed before the language
		// button is pressed.
		Play.Click("Help/BtnClose");
		Play.Click("ProfileEditor/BtnClose");
		Play.Click("MainMenu/LanguageButton");
		Play.Click("LanguageSelector/Buttons/Language_TR");
		Play.Load("Leaderboard");
		Engine.Run(0.2f);
		// The request key is the board name with the language suffix, TR after the switch, and it
		// asks for 50 entries.
		Assert.Equal(50, Play.Last("XP_Leaderboard_TR").GetInt("entryCount"));
		List<LeaderboardEntry> rows = Rows();
		Assert.Equal(new[] { "KARTAL-0923", "Ayşe Yılmaz", "PLAYER-4821", "OYUNCU-7731" }, rows.Select(r => r.DisplayNameLabel.text));
		Assert.Equal(new[] { "12400", "6150", "1800", "950" }, rows.Select(r => r.ScoreLabel.text));
		Assert.Equal(new[] { "1", "2", "3", "4" }, rows.Select(r => r.RankLabel.text));
		Assert.Equal(new[] { "rank_7", "rank_5", "rank_2", "rank_1" }, rows.Select(r => r.RankSprite.spriteName));
		// Rows with an avatar name show it as the sprite; the second row shows a profile picture
		// instead and hides AvatarSprite.
		Assert.Equal("7", rows[0].AvatarSprite.spriteName);
		Assert.True(Has(rows[1], "ProfilePicture"));
		Assert.False(Has(rows[1], "AvatarSprite"));
		Assert.Equal("3", rows[2].AvatarSprite.spriteName);
		Assert.False(Has(rows[2], "ProfilePicture"));

		GSServer.SetReply("QUERY_PLAYER_INFO", "{\"scriptData\":{\"data\":[{\"SHOPING_ITEMS\":{\"items\":[3,5]},\"CURRENCIES\":{\"coins\":900,\"gems\":4}}]}}");
		// SendMessage("OnClick") presses the row's vault button the way the UI would.
		rows[0].transform.Find("BtnDisplayVault").gameObject.SendMessage("OnClick");
		Engine.Run(0.2f);
		// The query names the first row's player, and the collection screen fills from the reply:
		// the two items [3,5] give two grid children.
		Assert.Equal("58d1c0a5e4b0c7d1a2f30021", Play.Last("QUERY_PLAYER_INFO").GetString("player_id"));
		Assert.Equal(2, Play.Find("ShopingAssets/Grid").transform.childCount);
		Assert.Equal("900", Play.Text("ShopingAssets/CoinsLabel"));
		Assert.Equal("4", Play.Text("ShopingAssets/GemsLabel"));
	}

	[Fact]
	public void LeaderboardRowWithoutXpEndsTheListAndLogs()
	{
		Play.Reset();
		// The second row has no xp_EN, so the list stops after FIRST; THIRD, which does have xp,
		// is never shown, and a log line records the missing data.
		GSServer.SetReply("XP_Leaderboard_EN", "{\"data\":["
			+ "{\"userId\":\"a\",\"userName\":\"FIRST\",\"rank\":1,\"xp_EN\":900,\"externalIds\":{}},"
			+ "{\"userId\":\"b\",\"userName\":\"SECOND\",\"rank\":2,\"externalIds\":{}},"
			+ "{\"userId\":\"c\",\"userName\":\"THIRD\",\"rank\":3,\"xp_EN\":100,\"externalIds\":{}}],"
			+ "\"scriptData\":{\"avatarInfos\":[{\"avatarName\":\"1\"},{\"avatarName\":\"2\"},{\"avatarName\":\"3\"}]}}");
		Play.Load("Leaderboard");
		Engine.Run(0.2f);
		List<LeaderboardEntry> rows = Rows();
		Assert.Equal("FIRST", rows[0].DisplayNameLabel.text);
		Assert.Equal("900", rows[0].ScoreLabel.text);
		Assert.DoesNotContain(rows, r => r.DisplayNameLabel.text == "THIRD");
		Assert.Contains(Debug.History, l => l.Contains("No leaderboard data found"));
	}

	[Fact]
	public void FinishedComputerMatchPostsTheServersXpToTheLanguagesBoard()
	{
		StartWith("GET_PLAYER_STATS", "{\"scriptData\":{\"stats\":{\"xp\":2600,\"point\":7000}}}");
		SettingsManager.Instance.Language = SettingsManager.LanguageType.TR;
		PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int)GameMode.OfflineComputer);
		ScoreManager.Instance.Reset();
		ScoreManager.Instance.Player1XP = 40;
		ScoreManager.Instance.Player1Score = 1200;
		Play.Load("GameOverOffline");
		Engine.Run(0.2f);
		// The stats save carries the match's 40 XP, while the board post carries the server's
		// total of 2600 from GET_PLAYER_STATS, not 40 or 2640.
		Assert.Equal(40, Play.Last("EVT_SAVE_PLAYER_STATS").GetInt("xp"));
		Assert.Equal(2600, Play.Last("EVT_POST_XP_TR").GetInt("xp_TR"));
		// Only the current language's board, TR, is posted to.
		Assert.DoesNotContain("EVT_POST_XP_EN", Play.Sent());
	}

	[Fact]
	public void ImportedQuestionsLoadInTheirLanguage()
	{
		Play.Reset();
		SettingsManager.Instance.Language = SettingsManager.LanguageType.TR;
		// The import request is sent with the current language, TR.
		SettingsManager.Instance.importQuestions();
		Engine.Run(0.1f);
		Assert.Equal("TR", Play.Last("EVT_IMPORT_QUESTIONS_XML").GetString("language"));
		DALQuestions questions = DALQuestions.Load();
		Assert.NotEmpty(questions.Categories);
		SettingsManager.Instance.Language = SettingsManager.LanguageType.EN;
		// After switching to EN nothing loads, so the imported questions are kept per language.
		Assert.Empty(DALQuestions.Load().Categories);
	}
}
