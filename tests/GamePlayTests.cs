// Offline play: the wheel, the question panel, the keyboards, the timers, the players,
// the power-ups and the computer opponent, and the offline game-over screen.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GameSparks.Core;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

public class GamePlayTests
{
	/// <summary>Starts the game (in Turkish if asked), has the server hand out one category with
	/// these questions, and clicks the menu's play button.</summary>
	static void StartMatch(string button, bool turkish, params string[] questions)
	{
		Play.Reset();
		if (turkish)
		{
			// The language is saved and the settings are reloaded before the intro, so the Turkish
			// keyboard and texts apply from the first scene.
			PlayerPrefs.SetInt(PrefKeys.SETTINGS_LANGUAGE, (int)SettingsManager.LanguageType.TR);
			SettingsManager.Instance.loadSettings();
		}
		Engine.LoadScene("Intro");
		Engine.Run(4f);
		string items = string.Join("", questions.Select(q => "<question text='" + q + "' />"));
		// Each question becomes a question element inside one CITIES category of the XML the
		// server returns.
		GSServer.SetReply("EVT_IMPORT_QUESTIONS_XML", "{\"scriptData\":{\"xml\":\"<questions><categories><category name='CITIES'>" + items + "</category></categories></questions>\"}}");
		Play.Click("Help/BtnClose");
		Play.Click("ProfileEditor/BtnClose");
		Play.Click("MainMenu/" + button);
		Engine.Run(0.5f);
	}

	static void StartMatch(string button, params string[] questions)
	{
		StartMatch(button, false, questions);
	}

	static Wheel Wheel { get { return Object.FindObjectOfType<Wheel>(); } }

	/// <summary>The answer as shown, without the gaps between the letters.</summary>
	static string Answer { get { return Play.Text("QuestionPanel/AnswerLabel").Replace(" ", ""); } }

	static string Info { get { return Play.Text("InfoPanel/MessageLabel"); } }

	static void Key(string letters)
	{
		foreach (char letter in letters)
		{
			Play.Click("KBLetter_" + letter);
		}
	}

	/// <summary>Swipes the wheel and runs until it stops.</summary>
	static void Swipe(float length = 400f)
	{
		// The pan runs horizontally through y = 150 and is centred on zero, so its length equals
		// the argument: 400 by default, 100 when too short.
		Object.FindObjectOfType<PanGesture>().Pan(new Vector2(-length / 2f, 150f), new Vector2(length / 2f, 150f));
		// The loop is capped at 1000 steps so that a wheel that never stops ends the loop instead
		// of hanging the test.
		for (int i = 0; i < 1000 && Wheel.WheeTurning; i++)
		{
			Engine.Step();
		}
		Engine.Run(0.1f);
	}

	/// <summary>Turns the wheel so that the pin stands on the segment, as the opponent's spin does.</summary>
	static void StopOn(string segment)
	{
		Vector3 p = Wheel.transform.Find(segment).localPosition;
		// Atan2(x, y) measures the segment's angle from the up axis in degrees. The invariant
		// culture keeps the decimal point a dot when the value is passed as a string.
		Wheel.setRotationExplicite((System.Math.Atan2(p.x, p.y) * 180.0 / System.Math.PI).ToString(CultureInfo.InvariantCulture));
		Engine.Run(0.1f);
	}

	static bool OnTurn(string player)
	{
		return Play.Shown(player + "/ActiveSprite");
	}

	static long StoredGems()
	{
		return GSServer.Stored(PlayerPrefs.GetString(PrefKeys.SIGNED_IN_ID), "CURRENCIES").GetLong("gems").Value;
	}

	[Fact]
	public void ComputerMatchPlaysToTheEndThenReplays()
	{
		StartMatch("BtnPlayWithComputer", "PARIS");
		Assert.Contains("EVT_IMPORT_QUESTIONS_XML", Play.Sent());
		Assert.Equal("GameScene", Engine.ActiveScene);
		// Starting the match uses one of the five credits, leaving 4.
		Assert.Equal("4", Play.Text("GamePlay/MatchCreditLabel"));
		Assert.Equal("CITIES", Play.Text("GamePlay/CategoryNameLabel"));
		Assert.Equal(Play.Text("Player1/NameLabel"), PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME));
		Assert.Equal("Computer", Play.Text("Player2/NameLabel"));
		Assert.Equal("1", Play.Text("Player1/LevelLabel"));
		Assert.Equal("_____", Answer);
		Swipe();
		Assert.NotEqual(Quaternion.identity, Wheel.transform.rotation);
		int points = Wheel.PointValue;
		Assert.True(points > 0);
		Key("R");
		Assert.Equal("__R__", Answer);
		// A single R in PARIS scores exactly the wheel's value once.
		Assert.Equal(points.ToString(), Play.Text("Player1/ScoreLabel"));
		Assert.True(OnTurn("Player1"));
		Play.Click("GamePlay/GuessButton");
		Key("PAIS");
		Assert.Equal("PARIS", Answer);
		Assert.Equal(Play.Text("Player1/NameLabel") + " found the answer!", Info);
		Engine.Run(6f);
		Assert.Equal("GameOverOffline", Engine.ActiveScene);
		// The win gives 15 XP, but the level shown stays 1 on this screen.
		Assert.Equal("15", Play.Text("GameoverOffline/GameXPLabel"));
		Assert.Equal("You won!", Play.Text("GameoverOffline/WinOrLooseLabel"));
		Assert.Equal("1", Play.Text("GameoverOffline/CurrentLevelLabel"));
		Engine.Run(2f);
		// After two more seconds the coin count-up has finished at the match points, which are
		// also stored as the player's coins.
		Assert.Equal(points.ToString(), Play.Text("GameoverOffline/GameCoinsLabel"));
		Assert.Equal(points, GSServer.Stored(PlayerPrefs.GetString(PrefKeys.SIGNED_IN_ID), "CURRENCIES").GetLong("coins"));
		Play.Click("GameoverOffline/BtnReplay");
		Engine.Run(0.5f);
		Assert.Equal("GameScene", Engine.ActiveScene);
		// The replay uses another credit (3 left), and the level label now reads 2.
		Assert.Equal("3", Play.Text("GamePlay/MatchCreditLabel"));
		Assert.Equal("2", Play.Text("Player1/LevelLabel"));
		Assert.Equal("_____", Answer);
	}

	[Fact]
	public void PowerUpsSpendGemsShownAndOnTheBackend()
	{
		StartMatch("BtnPlayWithComputer", "LONDON");
		Assert.Equal("20", Play.Text("GamePlay/GemsLabel"));
		StopOn("500");
		Play.Click("GamePlay/BtnGetJoker");
		Assert.Equal("2", Play.Text("Player1/JokerLabel"));
		Play.Click("BtnUseTripleScore");
		Assert.False(Play.Find("BtnUseTripleScore").GetComponent<UIButton>().isEnabled);
		Play.Click("BtnUseLuckyGuess");
		int found = Answer.Count(c => c != '_');
		Assert.True(found > 0);
		// Triple score and lucky guess together score 500 times the letters revealed times 3.
		Assert.Equal((500 * found * 3).ToString(), Play.Text("Player1/ScoreLabel"));
		Assert.False(Play.Shown("Keyboard_EN"));
		StopOn("300");
		Play.Click("BtnUseRespin");
		Assert.False(Play.Shown("Keyboard_EN"));
		Assert.True(OnTurn("Player1") && Wheel.AllowSpin);
		// Traced from the labels: buying a joker, triple score, lucky guess and respin take the
		// gems from 20 to 13.
		Assert.Equal("13", Play.Text("GamePlay/GemsLabel"));
		Engine.Run(0.1f);
		Assert.Equal(13, StoredGems());
		for (int i = 0; i < 6; i++)
		{
			Play.Click("GamePlay/BtnGetJoker");
		}
		// Six jokers take 12 gems, from 13 to 1.
		Assert.Equal("1", Play.Text("GamePlay/GemsLabel"));
		StopOn("300");
		Assert.False(Play.Find("GamePlay/BtnGetJoker").GetComponent<UIButton>().isEnabled);
		Assert.False(Play.Find("BtnUseLuckyGuess").GetComponent<UIButton>().isEnabled);
		Assert.False(Play.Find("BtnUseTripleScore").GetComponent<UIButton>().isEnabled);
		// With 1 gem left, only respin stays enabled. It must then be the only power-up that costs
		// one gem or less.
		Assert.True(Play.Find("BtnUseRespin").GetComponent<UIButton>().isEnabled);
		Play.Click("BtnUseRespin");
		StopOn("300");
		// After the last respin the balance is 0, so respin is disabled too.
		Assert.False(Play.Find("BtnUseRespin").GetComponent<UIButton>().isEnabled);
		Engine.Run(0.1f);
		Assert.Equal(0, StoredGems());
	}

	[Fact]
	public void SideBySideTakesTurnsEditsPlayer2AndOpensTheMenu()
	{
		StartMatch("BtnPlaySideBySide", "PARIS");
		Assert.Equal("PLAYER-2", Play.Text("Player2/NameLabel"));
		Swipe();
		Key("Z");
		Assert.True(OnTurn("Player2"));
		Assert.False(OnTurn("Player1"));
		Play.Click("GamePlay/EditPlayer2Button");
		// The countdown is read before the editor opens and must be unchanged three seconds later,
		// which shows the match is paused while editing.
		string left = Play.Text("GamePlay/CountdownLabel");
		Play.Click("ProfileEditor/NameInput");
		TouchScreenKeyboard.Opened.text = "Ayla";
		TouchScreenKeyboard.Opened.done = true;
		Engine.Run(3f);
		Assert.Equal(left, Play.Text("GamePlay/CountdownLabel"));
		Play.Click("ProfileEditor/2");
		Play.Click("ProfileEditor/BtnClose");
		// Closing the editor restores the time scale to 1, so the match runs again.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("Ayla", Play.Text("Player2/NameLabel"));
		Assert.Equal("2", Play.Sprite("Player2/AvatarSprite"));
		Assert.Equal("Ayla", PlayerPrefs.GetString(PrefKeys.PLAYER2_DISPLAY_NAME));
		StopOn("400");
		Key("R");
		Assert.Equal("400", Play.Text("Player2/ScoreLabel"));
		Play.Click("GamePlay/GuessButton");
		Key("PAIS");
		Assert.Equal("Ayla found the answer!", Info);
		Engine.Run(6f);
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
		// Finishing a side-by-side match raises the counter kept in PlayerPrefs.
		Assert.Equal(1, PlayerPrefs.GetInt(AchievementManager.SIDE_BY_SIDE_MATCH_COUNT));
	}

	[Fact]
	public void NobodySolvesRevealsTheAnswerWithoutWinnerXp()
	{
		StartMatch("BtnPlaySideBySide", "ANKARA");
		// Each consonant gets its own 250 spin. Letters in ANKARA keep the turn and the others
		// pass it, so every consonant is tried by one player or the other.
		foreach (string consonant in QuestionManager.Instance.Consonants_EN)
		{
			StopOn("250");
			Key(consonant);
		}
		Assert.Equal("_NK_R_", Answer);
		// Six wrong guesses of E use up the guesses, so nobody solves the question.
		for (int i = 0; i < 6; i++)
		{
			Play.Click("GamePlay/GuessButton");
			Key("E");
		}
		Assert.Equal("Nobody found the answer.", Info);
		Engine.Run(3f);
		Assert.Equal("ANKARA", Answer);
		// Neither player earns XP when the answer is only revealed.
		Assert.Equal(0, ScoreManager.Instance.Player1XP);
		Assert.Equal(0, ScoreManager.Instance.Player2XP);
		Engine.Run(5f);
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
	}

	[Fact]
	public void BackAsksThenLeavesWithPenaltyOrGoesOn()
	{
		StartMatch("BtnPlayWithComputer", "PARIS");
		Play.Click("GamePlay/BtnBackToMenu");
		Assert.Equal("Do you want to leave the game?", Play.Text("MessageBox/MessageLabel"));
		Play.Click("MessageBox/CancelButton");
		Assert.False(Play.Shown("MessageBox"));
		string left = Play.Text("GamePlay/CountdownLabel");
		Engine.Run(2f);
		// After Cancel the countdown keeps running, and no penalty is sent.
		Assert.NotEqual(left, Play.Text("GamePlay/CountdownLabel"));
		Assert.DoesNotContain("EVT_XP_PENALTY", Play.Sent());
		Play.Click("GamePlay/BtnBackToMenu");
		Play.Click("MessageBox/PositiveButton");
		Assert.True(ScoreManager.Instance.Player1TerminatedGame);
		Assert.Contains("EVT_XP_PENALTY", Play.Sent());
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
	}

	[Fact]
	public void WheelActionsScoreAddingAndBankrupt()
	{
		StartMatch("BtnPlaySideBySide", "LONDON");
		StopOn("500");
		Key("N");
		StopOn("250");
		Key("D");
		// Traced: N twice at 500 is 1000, D once at 250 is 250, for 1250.
		Assert.Equal("1250", Play.Text("Player1/ScoreLabel"));
		StopOn("IFLAS");
		Assert.Equal("1250", Play.Text("Player1/ScoreLabel"));
		// The first bankrupt spends the one joker instead of the score and keeps the turn.
		Assert.Equal("0", Play.Text("Player1/JokerLabel"));
		Assert.True(OnTurn("Player1") && Wheel.AllowSpin);
		StopOn("IFLAS");
		// The second bankrupt, with no joker left, clears the score and passes the turn.
		Assert.Equal("0", Play.Text("Player1/ScoreLabel"));
		Assert.True(OnTurn("Player2"));
		StopOn("JOKER");
		Assert.Equal("2", Play.Text("Player2/JokerLabel"));
		StopOn("PAS");
		StopOn("PAS");
		// Two lose-a-turn results each spend one of Player 2's two jokers, and the turn stays.
		Assert.Equal("0", Play.Text("Player2/JokerLabel"));
		Assert.True(OnTurn("Player2"));
		StopOn("PAS");
		// The third lose-a-turn, with no joker, passes the turn with this message.
		Assert.Equal("Lose a turn! Next: " + Play.Text("Player1/NameLabel") + ".", Info);
		Assert.True(OnTurn("Player1"));
		StopOn("300");
		Key("L");
		Assert.Equal("300", Play.Text("Player1/ScoreLabel"));
	}

	[Fact]
	public void PointsAreValueTimesCountTripledForOneLetter()
	{
		StartMatch("BtnPlayWithComputer", "LONDON");
		StopOn("250");
		Play.Click("BtnUseTripleScore");
		Key("N");
		// Traced: 250 × 2 N's × 3 = 1500. The triple applies only to that letter, so D adds 250
		// for 1750.
		Assert.Equal("1500", Play.Text("Player1/ScoreLabel"));
		StopOn("250");
		Key("D");
		Assert.Equal("1750", Play.Text("Player1/ScoreLabel"));
		Assert.True(OnTurn("Player1"));
		StopOn("250");
		Key("Z");
		// Z is not in LONDON, so it adds nothing and passes the turn.
		Assert.Equal("1750", Play.Text("Player1/ScoreLabel"));
		Assert.True(OnTurn("Player2"));
	}

	[Fact]
	public void UseVowelSpendsAJokerAndKeepsTheTurnOnlyWhenFound()
	{
		StartMatch("BtnPlaySideBySide", "LONDON");
		Play.Click("GamePlay/UseVowelButton");
		Engine.Run(0.1f);
		// Vowel mode hides the consonant keys.
		Assert.False(Play.Shown("KBLetter_N"));
		Key("O");
		Assert.Equal("_O__O_", Answer);
		Assert.Equal("0", Play.Text("Player1/JokerLabel"));
		Assert.Equal("btn_use_vowel_off_en", Play.Sprite("GamePlay/UseVowelButton"));
		// A found vowel costs the joker but keeps the turn, and the button shows its off sprite.
		Assert.True(OnTurn("Player1") && Wheel.AllowSpin);
		StopOn("JOKER");
		Play.Click("GamePlay/UseVowelButton");
		Key("A");
		Assert.Equal("0", Play.Text("Player1/JokerLabel"));
		Assert.Equal("_O__O_", Answer);
		// The JOKER segment gives the joker back, but a missing vowel spends it and passes the
		// turn.
		Assert.True(OnTurn("Player2"));
	}

	[Fact]
	public void LettersOfATurkishPhraseWithSpacesAndRepeats()
	{
		StartMatch("BtnPlaySideBySide", true, "KIRMIZI ÇİÇEK");
		// The label shows one underscore per letter with single spaces, and a wider gap between
		// the two words.
		Assert.Equal("_ _ _ _ _ _ _   _ _ _ _ _", Play.Text("QuestionPanel/AnswerLabel"));
		StopOn("500");
		Key("Ç");
		Assert.Equal("_______Ç_Ç__", Answer);
		// Ç appears twice, so 500 × 2 = 1000.
		Assert.Equal("1000", Play.Text("Player1/ScoreLabel"));
		Play.Click("GamePlay/UseVowelButton");
		Key("I");
		Assert.Equal("_I__I_IÇ_Ç__", Answer);
		StopOn("300");
		Key("Ç");
		// Entering Ç again scores nothing and passes the turn.
		Assert.Equal("1000", Play.Text("Player1/ScoreLabel"));
		Assert.True(OnTurn("Player2"));
		StopOn("400");
		Play.Click("BtnUseLuckyGuess");
		string shown = Answer;
		string hidden = new string("KIRMIZIÇİÇEK".Where((c, i) => shown[i] == '_').ToArray());
		Assert.InRange(hidden.Length, 5, 6);
		// Seven letters were still hidden, and lucky guess reveals one or two of them. Player 2
		// scores 400 times the number revealed.
		Assert.Equal((400 * (7 - hidden.Length)).ToString(), Play.Text("Player2/ScoreLabel"));
		Play.Click("GamePlay/GuessButton");
		Key(hidden.Substring(0, 1));
		Assert.NotEqual(shown, Answer);
		Key("Ş");
		// A wrong letter during a guess undoes the correct letters typed before it and passes the
		// turn.
		Assert.Equal(shown, Answer);
		Assert.True(OnTurn("Player1"));
		Play.Click("GamePlay/GuessButton");
		Key(hidden);
		Assert.Equal("KIRMIZIÇİÇEK", Answer);
		Assert.Equal(Play.Text("Player1/NameLabel") + " cevabı buldu!", Info);
	}

	[Fact]
	public void TurnTimeRunsOutOnceDespitePauseAndResume()
	{
		StartMatch("BtnPlayWithComputer", "PARIS");
		CountdownTimer timer = Object.FindObjectOfType<GamePlay>().CountdownTimer;
		Engine.Run(5f);
		float left = timer.RemainingSeconds;
		// After five seconds, 7 to 8 seconds of the turn remain.
		Assert.InRange(left, 7f, 8f);
		Swipe();
		Assert.True(Play.Shown("Keyboard_EN"));
		// Spinning stops the countdown for at most 0.15 seconds while the keyboard opens.
		Assert.InRange(timer.RemainingSeconds, left - 0.15f, left);
		Engine.Run(timer.RemainingSeconds - 0.1f);
		Assert.True(OnTurn("Player1"));
		Engine.Run(0.2f);
		Assert.StartsWith("Time is up for ", Info);
		Assert.False(Play.Shown("Keyboard_EN"));
		Assert.True(OnTurn("Player2"));
		// The timeout fires only once. The turn passes to Player 2 with 13 on the label.
		Assert.Equal("13", Play.Text("GamePlay/CountdownLabel"));
	}

	[Fact]
	public void ComputerNeverRepeatsAnEnteredLetterAndSolves()
	{
		StartMatch("BtnPlayWithComputer", "THE QUICK BROWN FOX JUMPS OVER THE LAZY DOG");
		// All seventeen consonants are in the phrase, so the player keeps the turn through all of
		// them.
		List<string> mine = "BCDFGHJKLMNPQRSTV".Select(c => c.ToString()).ToList();
		foreach (string letter in mine)
		{
			StopOn("150");
			Key(letter);
		}
		StopOn("150");
		// Entering B again passes the turn to the computer.
		Key("B");
		Assert.True(OnTurn("Player2"));
		List<string> picked = new List<string>();
		// The loop is capped at 1200 runs of 0.1 seconds. A message is recorded only when it
		// differs from the last recorded one, so one message shown across several runs is counted
		// once.
		for (int i = 0; i < 1200 && Engine.ActiveScene == "GameScene"; i++)
		{
			string info = Info;
			Engine.Run(0.1f);
			if (info.StartsWith("The computer picked the letter ") && (picked.Count == 0 || !info.EndsWith(picked.Last() + ".")))
			{
				// 31 is the length of the message prefix, so the character there is the picked
				// letter.
				picked.Add(info.Substring(31, 1));
			}
		}
		Assert.Equal("GameOverOffline", Engine.ActiveScene);
		Assert.Equal(picked.Distinct().Count(), picked.Count);
		// The computer must never pick any of the letters the player already entered.
		Assert.Empty(picked.Intersect(mine));
		Assert.Equal("You lost!", Play.Text("GameoverOffline/WinOrLooseLabel"));
	}

	[Fact]
	public void GameOverCountsCoinsAndGivesAGemPerFull5000OnAWin()
	{
		StartMatch("BtnPlayWithComputer", "LONDON");
		StopOn("1000");
		Play.Click("BtnUseTripleScore");
		Key("N");
		Play.Click("GamePlay/GuessButton");
		Key("LODO");
		// Traced: 1000 × 2 N's × 3 = 6000 points, and the guess ends the match.
		Engine.Run(5f);
		while (Engine.ActiveScene != "GameOverOffline")
		{
			Engine.Step();
		}
		// One step after the scene change, the coin count-up has started but not finished.
		Engine.Step();
		Assert.InRange(int.Parse(Play.Text("GameoverOffline/GameCoinsLabel")), 100, 5900);
		Engine.Run(2f);
		Assert.Equal("6000", Play.Text("GameoverOffline/GameCoinsLabel"));
		Assert.Equal("1", Play.Text("GameoverOffline/GameGemsLabel"));
		// The win earns 1 gem for one full 5000. Traced: 20 − 2 for triple score + 1 = 19.
		Assert.Equal("19", Play.Text("GameoverOffline/PlayerGemsLabel"));
		Assert.Equal(19, StoredGems());
		Play.Click("GameoverOffline/BtnBackToMenu");
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
		Assert.Equal("1", Play.Text("MainMenu/LevelLabel"));
	}

	[Fact]
	public void SwipeSpinsOnlyWhenLongEnoughAndAllowed()
	{
		StartMatch("BtnPlayWithComputer", "PARIS");
		Swipe(100f);
		// A 100-unit swipe is too short to turn the wheel, and a hint is shown.
		Assert.Equal(Quaternion.identity, Wheel.transform.rotation);
		Assert.Equal(Play.Text("Player1/NameLabel") + ", spin the wheel harder!", Info);
		Swipe();
		Assert.True(Play.Shown("Keyboard_EN"));
		Quaternion stopped = Wheel.transform.rotation;
		Swipe();
		// Once the wheel has stopped and the keyboard is open, another swipe does not turn it.
		Assert.Equal(stopped, Wheel.transform.rotation);
	}
}
