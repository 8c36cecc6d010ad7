// Online play. A random match or the bot, the network game, chat and friendship, the
// opponent going away, and the network game-over screen. The stand-in server's replies and pushed
// MSG_* messages play the opponent's side.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GameSparks.Core;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	const string Me = "58d1c0a5e4b0c7d1a2f30001";
	// An opponent whose id sorts below mine makes me the challenged side (Player1, first to act).
	const string Lower = "58d1c0a5e4b0c7d1a2f30000";
	const string Higher = "58d1c0a5e4b0c7d1a2f30099";

	/// <summary>
	/// Play.Start runs on fresh prefs, so the Help and ProfileEditor panels are up and have to be
	/// closed before the main menu's online button can be clicked. The extra second lets the
	/// friends screen ("FacebookChallange") finish loading.
	/// </summary>
	static void ToFriendsScreen()
	{
		Play.Start();
		Play.Click("Help/BtnClose");
		Play.Click("ProfileEditor/BtnClose");
		Play.Click("BtnPlayWithOthers");
		Engine.Run(1f);
	}

	static void ReplyFound(string opponent)
	{
		// A found match against the given id, shown as DENIZ with avatar "5", on the CITIES
		// category with a single question, PARIS. The reply stays set until another SetReply for
		// the same key replaces it.
		GSServer.SetReply("FindMatchRequest", "{\"matchId\":\"m1\",\"playerId\":\"" + Me + "\",\"opponents\":[{\"id\":\"" + opponent
			+ "\",\"externalIds\":{},\"scriptData\":{\"useAvatarAndName\":true,\"avatarSprite\":\"5\",\"displayName\":\"DENIZ\"}}],"
			+ "\"scriptData\":{\"selectedCategoryName\":\"CITIES\",\"nmbrOfQuestions\":1,\"question\":\"PARIS\"}}");
	}

	/// <summary>A random match against DENIZ on the question PARIS, up to the game screen.</summary>
	static void Match(string opponent)
	{
		// Each call goes through Play.Start and so through Play.Reset, so every Match begins on a
		// new engine, a new server and new prefs. This is why one test can call it several times.
		ToFriendsScreen();
		ReplyFound(opponent);
		Play.Click("RandomPlayerButton");
		// In the first test the friends screen is still active 1.9 s after the click, and the game
		// scene is loaded by 2.2 s.
		Engine.Run(2.2f);
		Assert.Equal("GameScene", Engine.ActiveScene);
	}

	/// <summary>The opponent's game message as the server pushes it, played on the next frames.</summary>
	static void Push(string extCode, string data = "{}")
	{
		// The push is wrapped as a ScriptMessage whose extCode names the message, the way the
		// server sends it. The 0.1 s run lets the game handle it before the caller asserts.
		GSServer.Push("{\"@class\":\".ScriptMessage\",\"extCode\":\"" + extCode + "\",\"data\":" + data + "}");
		Engine.Run(0.1f);
	}

	/// <summary>Runs the frames with the opponent answering the pings.</summary>
	static void Wait(float seconds)
	{
		// The time is split into chunks of at most 2 s, with an MSG_ALIVE pushed before each, so
		// the missed-ping check never fires. Worked for 8 s: runs of 2, 2, 2 and 1.6 plus four
		// pushes of 0.1 each, 8.0 s in all. For 1 s there is a single push and a 0.9 s run.
		for (; seconds > 0.1f; seconds -= 2.1f)
		{
			Push("MSG_ALIVE");
			Engine.Run(System.Math.Min(2f, seconds - 0.1f));
		}
	}

	/// <summary>
	/// Looked up again on each use because every Match loads a new scene with a new wheel.
	/// </summary>
	static Wheel Wheel { get { return Object.FindObjectOfType<Wheel>(); } }

	/// <summary>Swipes the wheel as the host does and waits until it has stopped.</summary>
	static void Spin()
	{
		// A horizontal swipe from x -200 to x 200 at y 150. The sent swipe data records its end x,
		// 200, as forcePos_x.
		Object.FindObjectOfType<PanGesture>().Pan(new Vector2(-200f, 150f), new Vector2(200f, 150f));
		Engine.Run(0.1f);
		// The game keeps pinging while the wheel turns, so a long spin cannot end the match as if
		// the opponent had left.
		while (Wheel.WheeTurning)
		{
			Wait(1f);
		}
	}

	static void Type(string text)
	{
		Play.Click("ChatMessageButton");
		// Fills in and submits the keyboard that the chat button opened.
		TouchScreenKeyboard.Opened.text = text;
		TouchScreenKeyboard.Opened.done = true;
		Engine.Run(0.1f);
	}

	/// <summary>The game events sent since the given count of requests, without pings and balances.</summary>
	static List<string> Events(int from)
	{
		// The from index skips requests sent before the step under test. Pings and player-info
		// updates are sent on timers, so dropping them makes the order of moves comparable.
		return Play.Sent().Skip(from).Where(k => k.StartsWith("EVT_") && k != "EVT_ALIVE" && k != "EVT_UPDATE_PLAYER_INFO").ToList();
	}

	static string Info()
	{
		return Play.Text("GamePlay/InfoPanel/MessageLabel");
	}

	static string Format(string key, params object[] args)
	{
		// Fills a localized template the same way the game builds its info and message text, so
		// asserts do not depend on the language.
		return string.Format(Localization.Get(key), args);
	}

	/// <summary>Solves, pressing the letters still hidden in their order.</summary>
	static void Solve(string answer)
	{
		Play.Click("GuessButton");
		string shown = Play.Text("QuestionPanel/AnswerLabel");
		for (int i = 0; i < answer.Length; i++)
		{
			if (shown[2 * i] == '_')
			{
				Play.Click("KBLetter_" + answer[i]);
			}
		}
	}

	[Fact]
	public void RandomPlayerFoundStoresBothSidesSpendsACreditAndOpensTheNetworkGame()
	{
		ToFriendsScreen();
		// Read before the match because the game writes the same name into the challenger slot.
		string myName = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
		ReplyFound(Higher);
		// Sent without running a frame, so the searching text can be read before the reply is
		// handled on the next frame.
		Play.Find("RandomPlayerButton").SendMessage("OnClick");
		Assert.Equal(Localization.Get("Menu_Searching_For_Match"), Play.Text("MessageBox/MessageLabel"));
		Engine.Run(0.1f);
		Assert.Equal(Localization.Get("Menu_AutoMatchFound"), Play.Text("MessageBox/MessageLabel"));
		// Finding a match spends one credit, taking the starting 5 down to 4.
		Assert.Equal(4, PlayerPrefs.GetInt(PrefKeys.MATCH_CREDITS));
		Assert.Equal((int)ChallengePlayerMode.Challenger, PlayerPrefs.GetInt(PrefKeys.CHALLENGE_PLAYER_MODE));
		Assert.Equal(Higher, PlayerPrefs.GetString(PrefKeys.CHALLANGED_USER_ID));
		Assert.Equal("DENIZ", PlayerPrefs.GetString(PrefKeys.CHALLANGED_DISPLAY_NAME));
		Assert.Equal("5", PlayerPrefs.GetString(PrefKeys.CHALLANGED_AVATAR_NAME));
		Assert.Equal(Me, PlayerPrefs.GetString(PrefKeys.CHALLANGER_USER_ID));
		Assert.Equal(myName, PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME));
		Engine.Run(1.8f);
		Assert.Equal("FacebookChallange", Engine.ActiveScene);
		Engine.Run(0.3f);
		Assert.Equal("GameScene", Engine.ActiveScene);
		Assert.Equal(GameMode.FacebookFriends, (GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE));
		Assert.Equal("CITIES", Play.Text("GamePlay/CategoryNameLabel"));
		Assert.Equal("_ _ _ _ _", Play.Text("QuestionPanel/AnswerLabel"));
		Assert.Equal("DENIZ", Play.Text("Player1/NameLabel"));
		Assert.Equal("5", Play.Sprite("Player1/AvatarSprite"));
		Assert.Equal(myName, Play.Text("Player2/NameLabel"));
		// Pings begin as soon as the game opens, addressed to the opponent.
		Assert.Equal(Higher, Play.Last("EVT_ALIVE").GetString("otherPlayerId"));
	}

	[Fact]
	public void NoMatchStartsTheBotGameAtOnceWhichEndsOnTheNetworkGameOver()
	{
		ToFriendsScreen();
		Play.Click("RandomPlayerButton");
		// With no FindMatchRequest reply set, the search is sent once and not retried before the
		// bot takes over.
		Assert.Single(Play.Sent(), "FindMatchRequest");
		Assert.Equal(Localization.Get("Menu_AutoMatchFound"), Play.Text("MessageBox/MessageLabel"));
		Engine.Run(2.1f);
		Assert.Equal("GameScene", Engine.ActiveScene);
		Assert.Equal(GameMode.OnlineBot, (GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE));
		// The bot gets a name and avatar, and the chat, mute and friend buttons show as they do in
		// a network game, all driven by ComputerPlayer.
		Assert.NotEqual("", Play.Text("Player2/NameLabel"));
		Assert.NotEqual("", Play.Sprite("Player2/AvatarSprite"));
		Assert.NotNull(Object.FindObjectOfType<ComputerPlayer>());
		Assert.True(Play.Shown("GamePlay/ChatMessageButton") && Play.Shown("GamePlay/MuteChatButton") && Play.Shown("GamePlay/RequestFriend"));

		// The bot game's question is not set by this test, so the answer is read from
		// QuestionPanel's private field.
		string answer = (string)typeof(QuestionPanel).GetField("m_answer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<QuestionPanel>());
		Spin();
		// Guesses the first consonant of the answer from the Consonants_TR list so that the turn
		// can go on to solving.
		Play.Click("KBLetter_" + answer.First(c => QuestionManager.Instance.Consonants_TR.Contains(c.ToString())));
		Solve(answer);
		// Solving is followed by the win reward of 15 XP and the move to GameOver, which happens
		// within 7.5 s.
		Engine.Run(7.5f);
		Assert.Equal("GameOver", Engine.ActiveScene);
		Assert.Equal(Localization.Get("GameOver_WinLooseTitle_Win"), Play.Text("GameOver/WinLooseTitleLabel"));
		Assert.Equal("15", Play.Text("GameOver/GameXPLabel"));
	}

	[Fact]
	public void EachLocalMoveIsSentToTheOpponent()
	{
		Match(Lower);
		// Counted after Match, so Events and the loop below see only the moves made here.
		int from = GSServer.Requests.Count;
		Play.Click("BtnGetJoker");
		Spin();
		GSData swipe = Play.Last("EVT_ROLL_WHEEL").GetGSData("swipeData");
		// Compared to four decimal places because the force is a float that has gone through the
		// message data.
		Assert.Equal(0.12f, swipe.GetFloat("forceVec_x").Value, 4);
		Assert.Equal(200f, swipe.GetFloat("forcePos_x").Value);
		Assert.Equal(Lower, swipe.GetString("toPlayerId"));
		// The stop angle is sent as the wheel's final z angle in invariant-culture text, so both
		// sides land on the same segment.
		Assert.Equal(Wheel.transform.eulerAngles.z.ToString(CultureInfo.InvariantCulture), Play.Last("EVT_WHEEL_STOPPED").GetString("wheelRotation"));
		Play.Click("BtnUseTripleScore");
		Play.Click("KBLetter_R");
		Assert.Equal("R", Play.Last("EVT_GUESS_LETTER").GetString("guessedLetter"));
		Spin(); // bankrupt, taken by the extra joker
		Play.Click("UseVowelButton");
		Play.Click("KBLetter_A");
		Assert.Equal("A", Play.Last("EVT_USE_VOWEL").GetString("vowel"));
		Spin();
		Play.Click("BtnUseLuckyGuess");
		Solve("PARIS");
		// Solve presses only the letters still blank, so the number of EVT_GUESS_ANSWER_LETTER
		// entries equals the blanks left when guessing starts.
		Assert.Equal(new List<string> {
			"EVT_GET_EXTRA_JOKER", "EVT_ROLL_WHEEL", "EVT_WHEEL_STOPPED", "EVT_USE_TRIPLE_SCORE", "EVT_GUESS_LETTER",
			"EVT_ROLL_WHEEL", "EVT_WHEEL_STOPPED", "EVT_USE_VOWEL", "EVT_ROLL_WHEEL", "EVT_WHEEL_STOPPED",
			"EVT_USE_LUCKY_GUESS", "EVT_GUESS_LETTER", "EVT_START_GUESSING", "EVT_GUESS_ANSWER_LETTER", "EVT_GUESS_ANSWER_LETTER"
		}, Events(from));
		// EVT_ROLL_WHEEL is left out here because its target is checked through swipeData's
		// toPlayerId above.
		foreach (GSRequest r in GSServer.Requests.Skip(from).Where(r => r.Key.StartsWith("EVT_") && r.Key != "EVT_ROLL_WHEEL" && r.Key != "EVT_UPDATE_PLAYER_INFO"))
		{
			Assert.Equal(Lower, r.Data.GetString("otherPlayerId"));
		}
		Assert.Equal("P A R I S", Play.Text("QuestionPanel/AnswerLabel"));
	}

	[Fact]
	public void EachOpponentMessagePlaysOnThisScreen()
	{
		Match(Higher);
		Push("MSG_GET_EXTRA_JOKER");
		// Against Higher the opponent is Player1, so its jokers show on Player1's label.
		Assert.Equal("2", Play.Text("Player1/JokerLabel"));
		Push("MSG_ROLL_WHEEL", "{\"forceVec_x\":0.12,\"forceVec_y\":0,\"forcePos_x\":200,\"forcePos_y\":150}");
		Assert.True(Wheel.WheeTurning);
		// Lets the pushed spin run out while pings keep the match alive, before the opponent's
		// stop position is applied.
		Wait(8f);
		Push("MSG_WHEEL_STOPPED", "{\"wheelRotation\":\"33.79429\"}");
		Assert.Equal(Format("GamePlay_WaitingForLetter", "DENIZ"), Info());
		Push("MSG_USE_TRIPLE_SCORE");
		Push("MSG_GUESS_LETTER", "{\"guessedLetter\":\"R\"}");
		// The extra half second gives the revealed letter and the score time to update after the
		// guess.
		Engine.Run(0.5f);
		Assert.Equal("750", Play.Text("Player1/ScoreLabel"));
		Assert.Equal("_ _ R _ _", Play.Text("QuestionPanel/AnswerLabel"));
		Push("MSG_USE_LUCKY_GUESS");
		// PlayCount counts how often the lucky-guess effect was started, so 1 means the message
		// played it once.
		Assert.Equal(1, Object.FindObjectOfType<GamePlay>().LuckyGuessParticleFx.PlayCount);
		Push("MSG_USE_VOWEL", "{\"vowel\":\"A\"}");
		Engine.Run(1f);
		Assert.Equal("_ A R _ _", Play.Text("QuestionPanel/AnswerLabel"));
		// The joker count falls from 2 to 1 over the power-ups played since the extra joker.
		Assert.Equal("1", Play.Text("Player1/JokerLabel"));
		Push("MSG_GUESS_MODE");
		Assert.Equal(Format("GamePlay_GuessTheAnswer", "DENIZ"), Info());
		Push("MSG_GUESS_ANSWER_LETTER", "{\"guessedAnswerLetter\":\"P\"}");
		Assert.Equal("P A R _ _", Play.Text("QuestionPanel/AnswerLabel"));
		Push("MSG_PLAYER_TIMEOUT");
		// A timeout passes the turn to me, so the message names the opponent and then me, and
		// Player2's active marker shows.
		Assert.Equal(Format("GamePlay_TurnTimeIsUp", "DENIZ", Play.Text("Player2/NameLabel")), Info());
		Assert.True(Play.Shown("Player2/ActiveSprite"));
		Push("MSG_RANDOM_QUESTION_GENERATED", "{\"question\":\"ROME\"}");
		// A new question replaces the board: ROME gives four blanks.
		Assert.Equal("_ _ _ _", Play.Text("QuestionPanel/AnswerLabel"));
	}

	[Fact]
	public void ChatInPlayersColoursMutingAndFriendship()
	{
		Match(Lower);
		string myName = Play.Text("Player1/NameLabel");
		Type("hello");
		// My lines use the [99ff00] colour tag and the opponent's use [dddddd]. Each name is
		// closed with [-] before the text.
		Assert.Equal("[99ff00]" + myName + ":[-] hello", Play.Text("ChatMessageList/TextLabel"));
		Assert.Equal("hello", Play.Last("EVT_CHAT").GetString("messageText"));
		Assert.Equal(Lower, Play.Last("EVT_CHAT").GetString("otherPlayerId"));
		Push("MSG_CHAT", "{\"messageText\":\"hi\"}");
		Assert.Equal("[99ff00]" + myName + ":[-] hello\n[dddddd]DENIZ:[-] hi", Play.Text("ChatMessageList/TextLabel"));
		Play.Click("MuteChatButton");
		Assert.True(Play.Shown("GamePlay/ChatMutedIndicatorSprite"));
		Push("MSG_CHAT", "{\"messageText\":\"more\"}");
		// While muted, an incoming chat line is not added, so the list still ends with the
		// opponent's "hi".
		Assert.EndsWith(":[-] hi", Play.Text("ChatMessageList/TextLabel"));

		Play.Click("RequestFriend");
		Play.Click("MessageBox/PositiveButton");
		// The friendship text sent to the opponent is built from my name, and the opponent's
		// client shows it.
		Assert.Equal(Format("GamePlay_RequestFriendshipReceivedMessage", myName), Play.Last("EVT_REQUEST_FRIENDSHIP").GetString("messageText"));
		Assert.Equal(Localization.Get("GamePlay_friendship_request_sent"), Info());
		Push("MSG_REQUEST_FRIENDSHIP", "{\"messageText\":\"DENIZ wants to be your friend.\"}");
		Assert.Equal("DENIZ wants to be your friend.", Play.Text("MessageBox/MessageLabel"));
		Play.Click("MessageBox/PositiveButton");
		Engine.Run(0.1f);
		// Accepting stores the opponent's id in my FRIENDS data on the server and tells the
		// opponent.
		Assert.Equal(new List<string> { Lower }, GSServer.Stored(Me, "FRIENDS").GetStringList("playerIds"));
		Assert.Equal(Lower, Play.Last("EVT_ACCEPT_FRIENDSHIP").GetString("otherPlayerId"));
	}

	[Fact]
	public void FourMissedPingsEndTheGameAsTheOpponentsLeaving()
	{
		Match(Lower);
		string myName = Play.Text("Player1/NameLabel");
		// No MSG_ALIVE is pushed, so the missed-ping check ends the game within 19.2 s and blames
		// the opponent.
		Engine.Run(19.2f);
		Assert.Equal(Format("GamePlay_NetworkPlayerTerminatedGame", "DENIZ", myName), Play.Text("MessageBox/MessageLabel"));
		Assert.Equal("status_offline", Play.Sprite("Player2/NetworkStatusSprite"));
		Assert.Equal(Lower, Play.Last("EVT_XP_PENALTY").GetString("terminatedPlayerId"));
		Play.Click("MessageBox/PositiveButton");
		Engine.Run(0.1f);
		Assert.Equal("GameOver", Engine.ActiveScene);
		Assert.Equal(Localization.Get("GameOver_WinLooseTitle_Win"), Play.Text("GameOver/WinLooseTitleLabel"));
		// The winner here keeps 5 credits, where a solved win (see the GameOver test below) shows
		// 4 after the match's spend.
		Assert.Equal("5", Play.Text("GameOver/MatchCreditsLabel"));
	}

	[Fact]
	public void ATimeoutStreakStartsTheDropTimerThatEndsTheGame()
	{
		Match(Higher);
		Push("MSG_PLAYER_TIMEOUT");
		// Wait keeps pings going, so only turn timeouts build up, not missed pings. After the
		// first 13.2 s my own turn has timed out.
		Wait(13.2f);
		Assert.Equal(Higher, Play.Last("EVT_PLAYER_TIMEOUT").GetString("otherPlayerId"));
		Wait(13.2f);
		// The second timeout only warns that the opponent will be dropped. No dialog is shown yet.
		Assert.Equal(Format("GamePlay_WaitForExtra_Time_Before_Drop", "DENIZ"), Info());
		Assert.False(Play.Shown("MessageBox"));
		Wait(13.2f);
		Assert.Equal(Format("GamePlay_NetworkPlayerTerminatedGame", "DENIZ", Play.Text("Player2/NameLabel")), Play.Text("MessageBox/MessageLabel"));
		Assert.Equal(Higher, Play.Last("EVT_EXIT_GAME_TIMEOUT").GetString("otherPlayerId"));
	}

	[Fact]
	public void TerminateExitTimeoutNetworkLostAndPauseShowTheirMessages()
	{
		Match(Higher);
		Push("MSG_TERMINATE_GAME", "{\"terminatedUserId\":\"" + Higher + "\"}");
		Assert.Equal(Format("GamePlay_NetworkPlayerTerminatedGame", "DENIZ", Play.Text("Player2/NameLabel")), Play.Text("MessageBox/MessageLabel"));
		// The termination dialog freezes play by setting timeScale to 0.
		Assert.Equal(0f, Time.timeScale);

		Match(Higher);
		Push("MSG_EXIT_TIMEOUT");
		Assert.Equal(Localization.Get("GamePlay_Exit_Due_To_Timeout"), Play.Text("MessageBox/MessageLabel"));
		Play.Click("MessageBox/PositiveButton");
		Engine.Run(0.1f);
		Assert.Equal("MainMenuRound", Engine.ActiveScene);

		Match(Higher);
		// Every ping now fails, so the game reports a lost network rather than a leaving opponent.
		GSServer.SetReply("EVT_ALIVE", "{\"error\":{\"error\":\"timeout\"}}");
		Engine.Run(19.2f);
		Assert.Equal(Localization.Get("Multiplayer_Network_Lost"), Play.Text("MessageBox/MessageLabel"));
		Play.Click("MessageBox/PositiveButton");
		Engine.Run(0.1f);
		Assert.Equal("MainMenuRound", Engine.ActiveScene);

		ToFriendsScreen();
		Play.Click("RandomPlayerButton");
		Engine.Run(2.1f);
		// Reachability is cut for one second during the bot game that follows the search.
		// Assert.Single checks that the outage raised one dialog, not one per frame.
		Application.internetReachability = NetworkReachability.NotReachable;
		Engine.Run(1f);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Assert.Single(Object.FindObjectsOfType<MessageBox>());
		Assert.Equal(Localization.Get("Multiplayer_Network_Lost"), Play.Text("MessageBox/MessageLabel"));

		Match(Higher);
		// Pausing the app mid-match freezes play and offers to leave. Cancel goes back to the menu
		// and sets timeScale back to 1.
		Engine.ApplicationPause(true);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(Localization.Get("GamePlay_EnterSleepMode"), Play.Text("MessageBox/MessageLabel"));
		Play.Click("MessageBox/CancelButton");
		Engine.Run(0.1f);
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
		Assert.Equal(1f, Time.timeScale);

		Match(Higher);
		int from = GSServer.Requests.Count;
		Play.Click("BtnBackToMenu");
		Play.Click("MessageBox/PositiveButton");
		Engine.Run(0.1f);
		// Leaving on purpose sends exactly one game event, EVT_TERMINATE_GAME.
		Assert.Equal(new List<string> { "EVT_TERMINATE_GAME" }, Events(from));
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
	}

	[Fact]
	public void GameOverCountsTheWinnersRewardsSavesStatsAndPostsTheLeaderboard()
	{
		Match(Lower);
		Spin();
		Play.Click("KBLetter_R");
		Solve("PARIS");
		// Stepped one frame at a time so the coin label can be read on GameOver's first frame
		// (100), before it reaches 250 a tenth of a second later.
		while (Engine.ActiveScene != "GameOver")
		{
			Engine.Step();
		}
		Assert.Equal("100", Play.Text("GameOver/GameCoinsLabel"));
		Engine.Run(0.1f);
		Assert.Equal("250", Play.Text("GameOver/GameCoinsLabel"));
		Assert.Equal("0", Play.Text("GameOver/GameGemsLabel"));
		Assert.Equal("15", Play.Text("GameOver/GameXPLabel"));
		Assert.Equal(Localization.Get("GameOver_WinLooseTitle_Win"), Play.Text("GameOver/WinLooseTitleLabel"));
		Assert.Equal("4", Play.Text("GameOver/MatchCreditsLabel"));
		// The share button stays hidden after this online win.
		Assert.False(Play.Shown("GameOver/BtnFBShare"));
		Assert.Equal(15, Play.Last("EVT_SAVE_PLAYER_STATS").GetInt("xp"));
		Assert.Equal(250, Play.Last("EVT_SAVE_PLAYER_STATS").GetInt("point"));
		Assert.Contains("EVT_POST_XP_EN", Play.Sent());
		// The 250 won is also saved to my currencies on the server.
		Assert.Equal(250, GSServer.Stored(Me, "CURRENCIES").GetInt("coins"));
	}

	/// <summary>A match's end as the game-over screen reads it: the scores, the role and whether it
	/// was random; the caller sets who quit and loads the screen.</summary>
	static void SetUpGameOver(ChallengePlayerMode mode, int xp1, int xp2, int score, bool random)
	{
		// Play.Start gives fresh prefs and a fresh server each call, so currencies start over for
		// every case. Setting both scores to the same value leaves the XP values to decide who
		// won.
		Play.Start();
		Play.Click("Help/BtnClose");
		Play.Click("ProfileEditor/BtnClose");
		ScoreManager.Instance.Reset();
		ScoreManager.Instance.Player1XP = xp1;
		ScoreManager.Instance.Player2XP = xp2;
		ScoreManager.Instance.Player1Score = ScoreManager.Instance.Player2Score = score;
		PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)mode);
		PlayerPrefs.SetInt(PrefKeys.IS_MULTIPLAYER_MATCH_RANDOM, random ? 1 : 0);
	}

	[Fact]
	public void GameOverRewardsByRoleAndWhoLeft()
	{
		// The challenger is Player2: a win of 12400 points gives 2 gems.
		SetUpGameOver(ChallengePlayerMode.Challenger, -15, 15, 12400, true);
		Play.Load("GameOver");
		Engine.Run(3f);
		Assert.Equal("2", Play.Text("GameOver/GameGemsLabel"));
		// The stored gems go from the starting 20 to 22 with the 2 won.
		Assert.Equal(22, GSServer.Stored(Me, "CURRENCIES").GetInt("gems"));

		// A loss gives the coins but no gems.
		SetUpGameOver(ChallengePlayerMode.Challenged, -15, 15, 12400, true);
		Play.Load("GameOver");
		Engine.Run(1f);
		Assert.Equal(Localization.Get("GameOver_WinLooseTitle_Loose"), Play.Text("GameOver/WinLooseTitleLabel"));
		Assert.Equal("0", Play.Text("GameOver/GameGemsLabel"));
		Assert.Equal(20, GSServer.Stored(Me, "CURRENCIES").GetInt("gems"));
		// The loss still stores the whole 12400 score as coins.
		Assert.Equal(12400, GSServer.Stored(Me, "CURRENCIES").GetInt("coins"));

		// The opponent leaving a challenge is a win without a match credit.
		SetUpGameOver(ChallengePlayerMode.Challenger, 0, 0, 0, false);
		ScoreManager.Instance.Player1TerminatedGame = true;
		Play.Load("GameOver");
		Assert.Equal(Localization.Get("GameOver_WinLooseTitle_Win"), Play.Text("GameOver/WinLooseTitleLabel"));
		Assert.Equal("5", Play.Text("GameOver/MatchCreditsLabel"));

		// The one who left gets nothing and saves no stats.
		SetUpGameOver(ChallengePlayerMode.Challenger, 0, 0, 500, true);
		// Player2 is me here, so this case is me leaving the game.
		ScoreManager.Instance.Player2TerminatedGame = true;
		Play.Load("GameOver");
		Engine.Run(0.5f);
		Assert.DoesNotContain("EVT_SAVE_PLAYER_STATS", Play.Sent());
		Assert.Equal("0", Play.Text("GameOver/GameCoinsLabel"));
	}

	[Fact]
	public void ALeftGameOverTakesNoLaterBalancesOrStats()
	{
		SetUpGameOver(ChallengePlayerMode.Challenged, 15, -15, 500, true);
		Play.Load("GameOver");
		Engine.Run(1f);
		// The labels are kept so they can be read after the scene changes.
		UILabel coins = Play.Find("GameOver/PlayerCoinsLabel").GetComponent<UILabel>();
		UILabel xp = Play.Find("GameOver/PlayerXPLabel").GetComponent<UILabel>();
		string shown = coins.text + " " + xp.text;
		// Later server values that differ from those shown, so any late update to these labels
		// would be seen.
		GSServer.SetReply("QUERY_PLAYER_INFO", "{\"scriptData\":{\"data\":[{\"CURRENCIES\":{\"coins\":777,\"gems\":9}}]}}");
		GSServer.SetReply("GET_PLAYER_STATS", "{\"scriptData\":{\"stats\":{\"xp\":2600,\"point\":0}}}");
		Play.Click("GameOver/BtnBackToMenu");
		Engine.Run(0.5f);
		Assert.Equal("777", Play.Text("MainMenu/CoinsLabel"));
		// The main menu shows the new balance, but the game-over labels keep the text they had.
		Assert.Equal(shown, coins.text + " " + xp.text);
	}

	[Fact]
	public void GameOverPlaysOnlineAgainOnlyWhileACreditIsLeft()
	{
		SetUpGameOver(ChallengePlayerMode.Challenged, 15, -15, 0, true);
		Play.Load("GameOver");
		ReplyFound(Higher);
		Play.Click("GameOver/BtnPlayOnline");
		Engine.Run(2.2f);
		Assert.Equal("GameScene", Engine.ActiveScene);
		Assert.Equal(GameMode.FacebookFriends, (GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE));

		Play.Load("GameOver");
		// With no credits left, playing again opens the credit transfer screen instead of
		// searching. The only FindMatchRequest is the one from the first replay.
		MainMenuV2.MatchCredits = 0;
		Play.Click("GameOver/BtnPlayOnline");
		Assert.True(Play.Shown("TransferMatchCredits"));
		Assert.Single(Play.Sent(), "FindMatchRequest");
	}

	[Fact]
	public void RolesFollowTheIdComparison()
	{
		Match(Lower);
		string myName = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
		Assert.Equal((int)ChallengePlayerMode.Challenged, PlayerPrefs.GetInt(PrefKeys.CHALLENGE_PLAYER_MODE));
		Assert.Equal(Me, PlayerPrefs.GetString(PrefKeys.CHALLANGED_USER_ID));
		Assert.Equal(myName, PlayerPrefs.GetString(PrefKeys.CHALLANGED_DISPLAY_NAME));
		Assert.Equal(Lower, PlayerPrefs.GetString(PrefKeys.CHALLANGER_USER_ID));
		Assert.Equal("DENIZ", PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME));
		Assert.Equal("5", PlayerPrefs.GetString(PrefKeys.CHALLANGER_AVATAR_NAME));
		Assert.Equal(myName, Play.Text("Player1/NameLabel"));
		Assert.Equal("DENIZ", Play.Text("Player2/NameLabel"));
		Assert.Equal("5", Play.Sprite("Player2/AvatarSprite"));
	}

	[Fact]
	public void OnlyThePlayerOnTurnMayAct()
	{
		Match(Higher);
		// Against Higher the opponent acts first, so my swipe neither turns the wheel nor sends
		// anything.
		Object.FindObjectOfType<PanGesture>().Pan(new Vector2(-200f, 150f), new Vector2(200f, 150f));
		Engine.Run(0.1f);
		Assert.False(Wheel.WheeTurning);
		Assert.DoesNotContain("EVT_ROLL_WHEEL", Play.Sent());
		Assert.False(Play.Find("GamePlay/BtnGetJoker").GetComponent<UIButton>().isEnabled);
		Assert.False(Play.Find("GamePlay/GuessButton").GetComponent<UIButton>().isEnabled);
		// Once the opponent's turn times out, the buttons come on and my spin goes through.
		Push("MSG_PLAYER_TIMEOUT");
		Assert.True(Play.Find("GamePlay/BtnGetJoker").GetComponent<UIButton>().isEnabled);
		Spin();
		Assert.Contains("EVT_ROLL_WHEEL", Play.Sent());
	}

	[Fact]
	public void AnyAliveMessageResetsTheMissedPingCount()
	{
		Match(Higher);
		// Time without a ping adds up. One MSG_ALIVE clears the count, so 19 s more passes with no
		// dialog, and 4 s after that the dialog appears.
		Engine.Run(12.5f);
		Push("MSG_ALIVE");
		Engine.Run(19f);
		Assert.False(Play.Shown("MessageBox"));
		Engine.Run(4f);
		Assert.True(Play.Shown("MessageBox"));
	}

	[Fact]
	public void ClosingTheSearchingDialogCancelsTheBotButALaterSearchStillPlays()
	{
		ToFriendsScreen();
		Play.Find("RandomPlayerButton").SendMessage("OnClick");
		// Closed before any frame runs, so the search is cancelled before its reply arrives. No
		// bot game starts and the 5 credits are untouched.
		Play.Find("MessageBox").GetComponent<MessageBox>().ButtonCloseDialog();
		Engine.Run(3f);
		Assert.Equal("FacebookChallange", Engine.ActiveScene);
		Assert.Equal(5, MainMenuV2.MatchCredits);

		// A match found after the close is dropped as well.
		ReplyFound(Higher);
		Play.Find("RandomPlayerButton").SendMessage("OnClick");
		Play.Find("MessageBox").GetComponent<MessageBox>().ButtonCloseDialog();
		Engine.Run(3f);
		Assert.Equal("FacebookChallange", Engine.ActiveScene);

		// An explicit no-match error after two cancelled searches still starts the bot game.
		GSServer.SetReply("FindMatchRequest", "{\"error\":{\"match\":\"NO_MATCH_FOUND\"}}");
		Play.Click("RandomPlayerButton");
		Engine.Run(2.1f);
		Assert.Equal("GameScene", Engine.ActiveScene);
		Assert.Equal(GameMode.OnlineBot, (GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE));
	}

	[Fact]
	public void WithAutoMatchOnTheBotStartsAfterTwoToFiveFailedSearches()
	{
		Play.Start();
		// Read before the restarts so the name kept in the saved prefs can be compared with the
		// bot game's Player1.
		string name = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
		SettingsManager.Instance.IsAutoMatchAvailable = true;
		// SettingsManager.Instance outlives the test, so the finally block turns the flag off even
		// when an assert fails.
		try
		{
			// A failed question import starts no bot and is not sent again.
			Play.Reset(true);
			GSServer.SetReply("EVT_IMPORT_QUESTIONS_XML", "{\"error\":{\"error\":\"timeout\"}}");
			Engine.LoadScene("Intro");
			Engine.Run(3f);
			// The failed import is sent once, and the match manager does not search.
			Assert.Single(Play.Sent(), "EVT_IMPORT_QUESTIONS_XML");

			Play.Reset(true);
			Engine.LoadScene("Intro");
			Engine.Run(3f);
			// Within 3 s of Intro loading, 2 to 5 failed searches are made before the bot game
			// opens.
			Assert.InRange(Play.Sent().Count(k => k == "FindMatchRequest"), 2, 5);
			Assert.Equal("GameScene", Engine.ActiveScene);
			Assert.Equal(GameMode.OnlineBot, (GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE));
			Assert.Equal(name, Play.Text("Player1/NameLabel"));

			// Intro loaded again keeps the one match manager, which does not search again.
			SettingsManager.Instance.IsAutoMatchAvailable = true;
			int searches = Play.Sent().Count(k => k == "FindMatchRequest");
			Play.Load("Intro");
			// Loading Intro again does not add a second GameSparksMatchManager, and the search
			// count stays the same.
			Assert.Single(Object.FindObjectsOfType<GameSparksMatchManager>());
			Assert.Equal(searches, Play.Sent().Count(k => k == "FindMatchRequest"));
		}
		finally
		{
			SettingsManager.Instance.IsAutoMatchAvailable = false;
		}
	}
}
