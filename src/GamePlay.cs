/*
 * Runs one question of a two-player letter-guessing wheel game. Each turn the current player spins
 * the wheel, and the wheel result either triggers a PAS, IFLAS or JOKER action or asks for a
 * consonant; each found letter earns the wheel's point value. Awake reads the game mode and Start
 * sends setup down one of two paths: initOfflineMode covers side-by-side, computer and bot games,
 * where the bot is driven locally by a ComputerPlayer, and initOnlineMode covers friend matches,
 * where NetworkManager events replay the remote player's moves through the same scoring methods.
 * The shared fields m_currentPlayer, m_enteredLetters and the triple-score flags are changed by
 * processLetter, switchPlayers and the handle_ methods, and nearly every transition restarts
 * CountdownTimer. gameOver records scores in ScoreManager, picks a destination scene in loadScene
 * and goes through displayAdMobInter, whose ad-closed handler or fallback loads that scene.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GamePlay : MonoBehaviour
{
	/// <summary>
	/// The player whose turn it is. Both init paths set it to Player1, and switchPlayers then
	/// toggles it between Player1 and Player2. Most branches below compare it by reference against
	/// Player1 or Player2.
	/// </summary>
	private Player m_currentPlayer;
	/// <summary>
	/// Starts at 1 and is raised by gameOver; generateNewTurn shows it in its new-turn message.
	/// </summary>
	private int m_currentQuestionNumber = 1;
	/// <summary>
	/// Read from prefs by both init paths. The value -1 sets m_isInfinitePlay in Start.
	/// </summary>
	private int m_nmbrOfQuestions = 1;
	/// <summary>
	/// Read from prefs in Awake, before Start runs, so every later branch on the mode sees the
	/// stored value.
	/// </summary>
	private GameMode m_gameMode;
	public UISprite Logo;
	public UISprite WheelSprite;
	public CountdownTimer CountdownTimer;
	public CountdownTimer Player1_GameDropTimer;
	public CountdownTimer Player2_GameDropTimer;
	public Wheel Wheel;
	public Transform Keyboard_TR;
	public Transform Keyboard_EN;
	public QuestionPanel QuestionPanel;
	public InfoPanel InfoPanel;
	public Player Player1;
	public Player Player2;
	public UILabel CategoryNameLabel;
	public UILabel CountdownLabel;
	public AudioClip CorrectLetter;
	public AudioClip WrongLetter;
	public AudioClip GuessSuccessfull;
	public AudioClip GuessCorrectLetter;
	public AudioClip GuessWrongLetter;
	public AudioClip LostTurn;
	public AudioClip Bankrupt;
	public AudioClip Joker;
	public AudioClip WaitForLetter;
	public AudioClip Gameover;
	public AudioClip GameoverLost;
	public AudioClip NewQuestion;
	public AudioClip SwitchPlayer;
	public AudioClip TimerWarning;
	public UIButton ToggleSound;
	public UIButton ToggleFx;
	public UISprite TimerGaugeSprite;
	public Transform ChatMessageButton;
	public Transform MuteChatButton;
	public UIButton GuessButton;
	public UIButton UseVowelButton;
	public UIButton EditPlayer2Button;
	public GameObject EditProfilePrefab;
	public GameObject MessageBoxPrefab;
	public ChatTextList ChatMessageList;
	public AudioSource AudioFx;
	public AudioSource AudioMusic;
	public UISprite ChatMutedIndicatorSprite;
	public ToggleButton ToggleChatMute;
	public ParticleSystem JokerParticleFx;
	public ParticleSystem LuckyGuessParticleFx;
	public ParticleSystem TripleScoreParticleFx;
	public ParticleSystem RespinParticleFx;
	public ParticleSystem Score3xParticleFx;
	public ParticleSystem BankruptParticleFx;
	public ParticleSystem LostTurnParticleFx;
	public ParticleSystem GameoverSuccessParticleFx;
	public ParticleSystem GameoverLostParticleFx;
	public UISprite TurnIndicatorOn;
	public Transform RequestFriend;
	public UILabel MatchCreditLabel;
	public UI2DSprite MatchCreditsInfinity;
	/// <summary>
	/// Gem count shown in GemsLabel; the buttons below are enabled or disabled against that count
	/// by toggleTurnIndicator, toggleKeyboard and togglePowerUps.
	/// </summary>
	[Header("COIN SYSTEM")]
	public UILabel GemsLabel;
	public UIButton BtnGetJoker;
	public UIButton BtnUseLuckyGuess;
	public UIButton BtnUseTripleScore;
	public UIButton BtnUseRespin;
	public Transform PowerUpsContainer;
	/// <summary>
	/// NGUI colour markup put in front of the sender's name in chat lines; updateChatView closes it
	/// with "[-]" so only the name is tinted.
	/// </summary>
	private const string player1ChatColor = "[99ff00]";
	private const string player2ChatColor = "[dddddd]";
	/// <summary>
	/// Every letter processed for the current question, repeats included, because processLetter
	/// appends unconditionally. waitForLettter hands this same list object to the keyboard and
	/// passes it by ref to ComputerPlayer.GuessLetter. hasMoreConsonants reads it and
	/// generateNewTurn clears it.
	/// </summary>
	private List<string> m_enteredLetters;
	/// <summary>
	/// Added as a component only in computer and bot games; it stays null in side-by-side and
	/// friend games, and every use is guarded by the mode.
	/// </summary>
	private ComputerPlayer m_computerPlayer;
	/// <summary>
	/// Added as a component only in initOnlineMode. Calls through it are reached only from
	/// friend-match branches, apart from the paths taken when a network player's events fire.
	/// </summary>
	private NetworkManager m_networkManager;
	private bool m_isInfinitePlay;
	/// <summary>
	/// Decides which seat is local in networked games: Challenged means the local user is Player1,
	/// Challenger means the local user is Player2. The repeated condition "Challenged and current
	/// is Player1, or Challenger and current is Player2" therefore means "it is the local user's
	/// turn".
	/// </summary>
	private ChallengePlayerMode m_challengePlayerMode;
	/// <summary>
	/// Set by checkForForcedGameOver when both players have failed at solving.
	/// QuestionPanel_OnGuessCorrect then skips its message and XP change in the non-bot branch.
	/// generateNewTurn clears it.
	/// </summary>
	private bool m_isForcedFinished;
	/// <summary>
	/// Set the first time Player2 starts a spin in a friend match. From then on switchPlayers also
	/// enables the guess and vowel buttons on Player2's turns.
	/// </summary>
	private bool m_isChallengerSwipedWheel;
	/// <summary>
	/// True from the moment the wheel stops until processLetter or switchPlayers clears it.
	/// BtnUseVowels uses it to decide whether to hide the keyboard or lock the wheel.
	/// </summary>
	private bool m_isWheelSwipped;
	private Transform m_currentKeyboard;
	/// <summary>
	/// System keyboard opened by BtnSendMessage for chat. FixedUpdate polls it, and chatMessageSent
	/// makes sure one finished entry is read only once.
	/// </summary>
	private TouchScreenKeyboard keyboard;
	private bool chatMessageSent;
	private bool isChatMuted;
	private bool isNetworkLost;
	/// <summary>
	/// Set when the local player buys triple score. processLetter multiplies by 3 while this or the
	/// network flag is set and then clears both, so the bonus applies to exactly one letter.
	/// </summary>
	private bool m_isTripleScore;
	private bool m_isTripleScoreNetworkPlayer;
	private int m_PlayerXp;
	/// <summary>
	/// Seconds given for a normal turn step; also used as the gauge's full value because Start
	/// assigns it to CountdownFromSeconds.
	/// </summary>
	private const int kGameplayCountdownFrom = 13;
	/// <summary>
	/// Seconds given while solving, whether the local player, the computer or a network player is
	/// solving.
	/// </summary>
	private const int kGuessAnswerCountdownFrom = 30;
	private InterstitialAd admobInterAd;
	/// <summary>
	/// Set just before the interstitial is shown so that the pause the ad causes does not trigger
	/// the sleep-termination message in OnApplicationPause.
	/// </summary>
	private bool isAppPausedByAdMob;
	/// <summary>
	/// Local copy of CurrencyManager.Instance.Gems taken in Start. Each purchase lowers this copy
	/// and also reports the spend through UpdateGemsBalance. Respin costs 1 gem; joker, lucky guess
	/// and triple score cost 2.
	/// </summary>
	private long gems;
	/// <summary>
	/// Destination scene chosen before displayAdMobInter runs; admob_adClosed and the no-ad
	/// fallback both read it. Until something assigns it, it holds the enum's first value,
	/// MenuScene.
	/// </summary>
	private GamePlay.LoadSceneMode loadScene;
	public GamePlay()
	{
	}
	/// <summary>
	/// Asks the question panel for a lucky letter and discards the result, so score, turn and gems
	/// stay unchanged.
	/// </summary>
	public void BtnTestLuckGuess()
	{
		this.QuestionPanel.GetLuckyLetter();
	}
	/// <summary>
	/// Runs before Start, so the game mode and the entered-letter list already exist when Start's
	/// init paths use them. Both keyboards are wired to the same handler, but only the
	/// language-matched one becomes m_currentKeyboard and gets shown by toggleKeyboard.
	/// </summary>
	public void Awake()
	{
		this.m_gameMode = (GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE);
		this.Keyboard_TR.GetComponent<Keyboard>().OnKeyPressed += new Keyboard.KeyPressedHandler(this.GamePlay_OnKeyPressed);
		this.Keyboard_EN.GetComponent<Keyboard>().OnKeyPressed += new Keyboard.KeyPressedHandler(this.GamePlay_OnKeyPressed);
		if (SettingsManager.Instance.Language == SettingsManager.LanguageType.TR)
		{
			this.m_currentKeyboard = this.Keyboard_TR;
		}
		else
		{
			this.m_currentKeyboard = this.Keyboard_EN;
		}
		Debug.Log("Loaded Game Mode:" + this.m_gameMode);
		this.m_enteredLetters = new List<string>();
	}
	private void Start()
	{
		// With unlimited credits the numeric label is hidden and the infinity sprite shown
		// instead; otherwise the label shows the credit count from the main menu.
		if (Intro.UnlimtedCredits)
		{
			this.MatchCreditLabel.gameObject.SetActive(false);
			this.MatchCreditsInfinity.gameObject.SetActive(true);
		}
		else
		{
			this.MatchCreditLabel.text = MainMenuV2.MatchCredits.ToString();
		}
		// The gem balance is copied once here; the local copy drives button enabling for the rest
		// of the match.
		this.gems = CurrencyManager.Instance.Gems;
		this.GemsLabel.text = this.gems.ToString();
		this.initAdMobInter();
		// Power-ups stay hidden until toggleKeyboard shows them for a letter prompt.
		this.togglePowerUps(false);
		this.WheelSprite.spriteName = "cark";
		// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on during play.
		Screen.sleepTimeout = -1;
		this.initSoundSettings();
		this.AudioFx.PlayOneShot(this.NewQuestion);
		// FixedUpdate divides by this value for the gauge, so it has to be set before the first
		// fixed step.
		this.CountdownTimer.CountdownFromSeconds = kGameplayCountdownFrom;
		ScoreManager.Instance.Reset();
		this.CountdownTimer.OnCountDownExceeded += new CountdownTimer.CountdownExceeded(this.HandleOnCountDownExceeded);
		this.Wheel.OnWheelStartSpining += new Wheel.WheelStartSpining(this.Wheel_OnWheelStartSpining);
		this.Wheel.OnWheelStoppedSpining += new Wheel.WheelStoppedSpining(this.Wheel_OnWheelStoppedSpining);
		this.Wheel.OnWheelSpinSpeedError += new Wheel.WheelSpinSpeedError(this.Wheel_OnWheelSpiSpeedError);
		this.Wheel.OnWheelPanCompleted += new Wheel.WheelPanCompleted(this.HandleOnWheelPanCompleted);
		this.Wheel.OnWheelReceivedExpliciteRotation += new Wheel.WheelReceivedExpliciteRotation(this.HandleOnWheelReceivedExpliciteRotation);
		this.QuestionPanel.OnGuessCorrect += new QuestionPanel.GuessCorrectHandler(this.QuestionPanel_OnGuessCorrect);
		this.QuestionPanel.OnGuessedWrong += new QuestionPanel.GuessCorrectHandler(this.QuestionPanel_OnGuessedWrong);
		// OnlineBot goes through the offline setup because its opponent is played locally by
		// ComputerPlayer. Only FacebookFriends creates a NetworkManager. Any other mode runs
		// neither path.
		if (this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OfflineMultiPlayer || this.m_gameMode == GameMode.OnlineBot)
		{
			this.initOfflineMode();
		}
		else if (this.m_gameMode == GameMode.FacebookFriends)
		{
			this.initOnlineMode();
		}
		if (this.m_nmbrOfQuestions == -1)
		{
			this.m_isInfinitePlay = true;
		}
		// Uses m_currentPlayer, so one of the init paths above must already have set it.
		this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_Spiner"), this.m_currentPlayer.Name));
		this.CountdownTimer.StartCountdown(kGameplayCountdownFrom);
	}
	/// <summary>
	/// Besides showing or hiding the turn indicator, recomputes the buy-joker button. In networked
	/// modes it is enabled only on the local user's turn with at least 2 gems; in computer games
	/// only on Player1's turn, with no gem check; in all other cases it is disabled. The parameter
	/// affects only the indicator.
	/// </summary>
	private void toggleTurnIndicator(bool state)
	{
		this.TurnIndicatorOn.gameObject.SetActive(state);
		if (this.m_gameMode == GameMode.FacebookFriends || this.m_gameMode == GameMode.OnlineBot)
		{
			if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.BtnGetJoker.isEnabled = true;
				if (this.gems < 2L)
				{
					this.BtnGetJoker.isEnabled = false;
				}
			}
			else
			{
				this.BtnGetJoker.isEnabled = false;
			}
		}
		else if (this.m_gameMode == GameMode.OfflineComputer && this.m_currentPlayer == this.Player1)
		{
			this.BtnGetJoker.isEnabled = true;
		}
		else
		{
			this.BtnGetJoker.isEnabled = false;
		}
	}
	/// <summary>
	/// Shows or hides the keyboard and power-ups together. Afterwards it re-enables the buy-joker
	/// button whenever gems are at least 2, whatever the state or turn, which replaces the value
	/// toggleTurnIndicator set.
	/// </summary>
	private void toggleKeyboard(bool state)
	{
		this.m_currentKeyboard.gameObject.SetActive(state);
		this.PowerUpsContainer.gameObject.SetActive(state);
		this.togglePowerUps(state);
		this.BtnGetJoker.isEnabled = true;
		if (this.gems < 2L)
		{
			this.BtnGetJoker.isEnabled = false;
		}
	}
	/// <summary>
	/// Costs are checked against the local gem copy. For example, with 1 gem, respin stays enabled
	/// while lucky guess and triple score are disabled; with 0 gems all three are off, and respin
	/// is also drawn in its disabled state.
	/// </summary>
	private void togglePowerUps(bool state)
	{
		this.PowerUpsContainer.gameObject.SetActive(state);
		if (state)
		{
			this.BtnUseRespin.isEnabled = true;
			this.BtnUseLuckyGuess.isEnabled = true;
			this.BtnUseTripleScore.isEnabled = true;
			if (this.gems < 1L)
			{
				this.BtnUseRespin.isEnabled = false;
				this.BtnUseRespin.SetState(UIButtonColor.State.Disabled, true);
			}
			if (this.gems < 2L)
			{
				this.BtnUseLuckyGuess.isEnabled = false;
				this.BtnUseTripleScore.isEnabled = false;
			}
		}
		else
		{
			this.BtnUseRespin.isEnabled = false;
			this.BtnUseLuckyGuess.isEnabled = false;
			this.BtnUseTripleScore.isEnabled = false;
		}
	}
	/// <summary>
	/// Swaps the buttons' sprites using localized sprite names and enables or disables them.
	/// </summary>
	private void toggleGuessAndUseWovelButtons(bool state)
	{
		if (state)
		{
			this.GuessButton.normalSprite = Localization.Get("img_btn_solve_on");
			this.UseVowelButton.normalSprite = Localization.Get("img_btn_use_vowel_on");
			this.GuessButton.enabled = true;
			this.UseVowelButton.enabled = true;
		}
		else
		{
			this.GuessButton.normalSprite = Localization.Get("img_btn_solve_off");
			this.UseVowelButton.normalSprite = Localization.Get("img_btn_use_vowel_off");
			this.GuessButton.enabled = false;
			this.UseVowelButton.enabled = false;
		}
		// Using a vowel costs a joker (processUseVowel decrements it), so the vowel button is
		// forced off at zero jokers even when state is true.
		if (this.m_currentPlayer.Joker == 0)
		{
			this.UseVowelButton.normalSprite = Localization.Get("img_btn_use_vowel_off");
			this.UseVowelButton.enabled = false;
		}
	}
	/// <summary>
	/// Unity calls this when the app is paused and again when it resumes, and pauseStatus is not
	/// checked, so either call freezes time in online games. The message's close callback loads the
	/// main menu. The ad flag skips this when the interstitial caused the pause.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (!this.isAppPausedByAdMob && (this.m_gameMode == GameMode.FacebookFriends || this.m_gameMode == GameMode.OnlineBot))
		{
			Time.timeScale = 0f;
			this.instantiateMessageBox().ShowMessage(this, "messagaebox_close_sleep_terminate", "messagaebox_close_sleep_terminate", Localization.Get("GamePlay_EnterSleepMode"));
		}
	}
	/// <summary>
	/// Each drop timer is named for the opposite seat: Player1_GameDropTimer is the one started
	/// while Player2 is timing out, so its expiry marks Player2 as the leaver, and the reverse
	/// holds for Player2_GameDropTimer. Only initOnlineMode subscribes this handler.
	/// </summary>
	private void GameDropTimer_HandleOnCountDownExceeded(CountdownTimer timer)
	{
		if (timer == this.Player1_GameDropTimer)
		{
			ScoreManager.Instance.Player2TerminatedGame = true;
			this.HandleOnNetworkPlayerTerminateGame(this.Player2.UserId);
			this.m_networkManager.ForceExitPlayer();
		}
		else
		{
			ScoreManager.Instance.Player1TerminatedGame = true;
			this.HandleOnNetworkPlayerTerminateGame(this.Player1.UserId);
			this.m_networkManager.ForceExitPlayer();
		}
	}
	/// <summary>
	/// Sends the local swipe's force vector and position to the opponent in friend matches.
	/// </summary>
	private void HandleOnWheelPanCompleted(Wheel sender)
	{
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			this.m_networkManager.SendWheelRollEvent(this.Wheel.ForceVec, this.Wheel.ForcePos);
		}
	}
	/// <summary>
	/// The countdown label shows a running drop timer if there is one, otherwise the turn timer.
	/// The gauge fill is remaining seconds divided by the full countdown, so at the start of a
	/// 13-second turn it is 13/13 = 1.
	/// </summary>
	private void FixedUpdate()
	{
		if (this.Player1_GameDropTimer.IsRuning)
		{
			this.CountdownLabel.text = this.Player1_GameDropTimer.RemainingTime;
		}
		else if (this.Player2_GameDropTimer.IsRuning)
		{
			this.CountdownLabel.text = this.Player2_GameDropTimer.RemainingTime;
		}
		else
		{
			this.CountdownLabel.text = this.CountdownTimer.RemainingTime;
			this.TimerGaugeSprite.fillAmount = this.CountdownTimer.RemainingSeconds / this.CountdownTimer.CountdownFromSeconds;
			DebugPanel.Log("Timer remaining seconds", this.CountdownTimer.RemainingSeconds);
			DebugPanel.Log("Gauge Fill Amount", this.TimerGaugeSprite.fillAmount);
			// Once the turn timer has fully elapsed and the current player already has one
			// consecutive timeout, the opponent-named drop timer starts as a last grace period.
			// The IsRuning check stops it restarting on every fixed step.
			if (this.CountdownTimer.TotalElapsed >= this.CountdownTimer.CountdownFromSeconds)
			{
				if (this.m_currentPlayer == this.Player1 && this.Player1.ConsequtiveTimeoutCount == 1 && !this.Player2_GameDropTimer.IsRuning)
				{
					this.startDropTimer(this.Player2_GameDropTimer);
				}
				else if (this.m_currentPlayer == this.Player2 && this.Player2.ConsequtiveTimeoutCount == 1 && !this.Player1_GameDropTimer.IsRuning)
				{
					this.startDropTimer(this.Player1_GameDropTimer);
				}
			}
		}
		// The local seat's network indicator always shows online; the remote seat's indicator
		// mirrors NetworkManager.IsAlive every step.
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
			{
				this.Player1.ToggleNetworkStatus = true;
				this.Player2.ToggleNetworkStatus = this.m_networkManager.IsAlive;
			}
			else if (this.m_challengePlayerMode == ChallengePlayerMode.Challenger)
			{
				this.Player2.ToggleNetworkStatus = true;
				this.Player1.ToggleNetworkStatus = this.m_networkManager.IsAlive;
			}
		}
		// Reads a finished chat entry once: chatMessageSent latches it and a muted chat skips it.
		// In friend matches the text is echoed under the local seat's name and sent; in bot games
		// it is only echoed as Player1.
		if (this.keyboard != null && this.keyboard.done && !this.chatMessageSent && !this.isChatMuted && TouchScreenKeyboard.isSupported)
		{
			this.chatMessageSent = true;
			string chatMessage = this.keyboard.text;
			if (chatMessage != string.Empty && this.m_gameMode == GameMode.FacebookFriends)
			{
				if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
				{
					this.updateChatView(GamePlay.ChatMessageFromMode.Player1, chatMessage);
				}
				else
				{
					this.updateChatView(GamePlay.ChatMessageFromMode.Player2, chatMessage);
				}
				this.m_networkManager.SendChatMessage(chatMessage);
			}
			else if (chatMessage != string.Empty && this.m_gameMode == GameMode.OnlineBot)
			{
				this.updateChatView(GamePlay.ChatMessageFromMode.Player1, chatMessage);
			}
		}
		// Bot games have no network manager, so loss of connectivity is detected by polling
		// reachability every fixed step; the lost-network message is shown once.
		if (this.m_gameMode == GameMode.OnlineBot && !this.isNetworkLost && Application.internetReachability == NetworkReachability.NotReachable)
		{
			this.isNetworkLost = true;
			this.HandleOnNetworkLost();
		}
	}
	/// <summary>
	/// In friend matches only the device whose user is taking the turn reports the timeout and
	/// advances. The other device switches when the timeout event arrives in
	/// HandleOnNetworkPlayerTimeout, so each side switches players once.
	/// </summary>
	private void HandleOnCountDownExceeded(CountdownTimer timer)
	{
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.m_networkManager.SendTimeoutEvent();
				this.turnTimedOut();
			}
		}
		else
		{
			this.turnTimedOut();
		}
	}
	/// <summary>
	/// Clears any partly typed answer and leaves vowel or solve mode before switching, so the next
	/// player starts with the consonant keyboard.
	/// </summary>
	private void turnTimedOut()
	{
		if (this.m_currentPlayer == this.Player1)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_TurnTimeIsUp"), this.m_currentPlayer.Name, this.Player2.Name));
		}
		else
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_TurnTimeIsUp"), this.m_currentPlayer.Name, this.Player1.Name));
		}
		this.QuestionPanel.ResetCurrentAnswerState();
		if (this.m_currentKeyboard.gameObject.activeSelf)
		{
			this.m_currentKeyboard.GetComponent<Keyboard>().EnableVowels = false;
			this.toggleKeyboard(false);
		}
		this.switchPlayers();
		// Restarts the normal turn countdown after the switch; switchPlayers has already started
		// one, so this starts it again from 13.
		this.CountdownTimer.StartCountdown(kGameplayCountdownFrom);
	}
	/// <summary>
	/// 13 seconds, the same length as a normal turn. The message names the player at risk, which is
	/// the seat opposite the timer's name.
	/// </summary>
	private void startDropTimer(CountdownTimer timer)
	{
		timer.StartCountdown(13);
		if (timer == this.Player1_GameDropTimer)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_WaitForExtra_Time_Before_Drop"), this.Player2.Name));
		}
		else
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_WaitForExtra_Time_Before_Drop"), this.Player1.Name));
		}
	}
	/// <summary>
	/// Counts consecutive timeouts of the network player; Wheel_OnWheelStartSpining resets the
	/// count when that player spins. FixedUpdate starts a drop timer once the count is 1.
	/// </summary>
	private void HandleOnNetworkPlayerTimeout()
	{
		if (this.m_currentPlayer == this.Player1)
		{
			this.Player1.ConsequtiveTimeoutCount++;
		}
		else
		{
			this.Player2.ConsequtiveTimeoutCount++;
		}
		this.turnTimedOut();
	}
	/// <summary>
	/// The short delay lets the message be read, and then the remote letter goes through the same
	/// processLetter scoring as a local key press.
	/// </summary>
	private IEnumerator HandleOnNetworkPlayerGuessedLetter(string letter)
	{
		Debug.Log("Network player is guessing letter...");
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_GuessALetter"), this.Player2.Name, letter));
		}
		else
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_GuessALetter"), this.Player1.Name, letter));
		}
		yield return new WaitForSeconds(0.5f);
		this.processLetter(letter);
		yield break;
	}
	/// <summary>
	/// After the delay the vowel is checked locally and passed to processUseVowel, which also takes
	/// the joker from the remote player, since that player is the current player.
	/// </summary>
	private IEnumerator HandleOnNetworkPlayerUsedVowel(string vowel)
	{
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_UseVowel"), this.Player2.Name, vowel));
		}
		else
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_UseVowel"), this.Player1.Name, vowel));
		}
		yield return new WaitForSeconds(1f);
		int nmrVowelsFound = this.QuestionPanel.CheckVowel(vowel);
		this.processUseVowel(nmrVowelsFound, vowel);
		yield break;
	}
	/// <summary>
	/// Mirrors the remote player's move into solving: 30-second countdown and the panel waiting for
	/// answer letters.
	/// </summary>
	private void HandleOnNetworkPlayerStartedGuessing()
	{
		this.CountdownTimer.StartCountdown(kGuessAnswerCountdownFrom);
		this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_GuessTheAnswer"), this.m_currentPlayer.Name));
		this.QuestionPanel.WaitForAnswerLetter();
	}
	/// <summary>
	/// Only a correct answer letter has an effect here: a sound and waiting for the next letter. A
	/// wrong letter from the network changes nothing on this side.
	/// </summary>
	private void HandleOnNetworkPlayerGuessedAnswerLetter(string letter)
	{
		Debug.Log("Network player is answering quesiton letter...");
		if (this.QuestionPanel.CheckAnswerLetter(letter))
		{
			this.AudioFx.PlayOneShot(this.GuessCorrectLetter);
			this.QuestionPanel.WaitForAnswerLetter();
		}
	}
	/// <summary>
	/// Freezes time and shows a message; its close callback shows the ad and then goes to whatever
	/// loadScene currently holds.
	/// </summary>
	private void HandleOnNetworkPlayerExitTimeout()
	{
		Time.timeScale = 0f;
		MessageBox messageBox = this.instantiateMessageBox();
		messageBox.CharacterSpriteId = 1;
		messageBox.ShowMessage(this, "messagebox_close_exit_timeout", "messagebox_close_exit_timeout", Localization.Get("GamePlay_Exit_Due_To_Timeout"));
	}
	/// <summary>
	/// All three timers are paused first so none of them fires while the termination message is up.
	/// </summary>
	private void HandleOnNetworkPlayerTerminateGame(string terminatedUserId)
	{
		this.CountdownTimer.Pause();
		this.Player1_GameDropTimer.Pause();
		this.Player2_GameDropTimer.Pause();
		this.terminateNetworkGame(terminatedUserId);
	}
	/// <summary>
	/// Freezing time also stalls any running WaitForSeconds coroutine until a message callback sets
	/// timeScale back to 1.
	/// </summary>
	private void terminateNetworkGame(string terminatedUserId)
	{
		Time.timeScale = 0f;
		// The remaining player gets their score added to ScoreManager and 15 XP, and an XP-penalty
		// event naming the leaver is sent with an empty response callback. The close callback
		// leads to the GameOver scene.
		if (this.Player1.UserId == terminatedUserId)
		{
			ScoreManager.Instance.Player1TerminatedGame = true;
			ScoreManager.Instance.Player2Score += this.Player2.Score;
			ScoreManager.Instance.Player2XP += 15;
			new LogEventRequest_EVT_XP_PENALTY().Set_terminatedPlayerId(this.Player1.UserId).Send(new Action<LogEventResponse>(delegate(LogEventResponse response)
			{
			}));
			MessageBox messageBox = this.instantiateMessageBox();
			messageBox.CharacterSpriteId = 1;
			messageBox.ShowMessage(this, "messagebox_close_new_turn", "messagebox_close_new_turn", string.Format(Localization.Get("GamePlay_NetworkPlayerTerminatedGame"), this.Player1.Name, this.Player2.Name));
		}
		else
		{
			ScoreManager.Instance.Player2TerminatedGame = true;
			ScoreManager.Instance.Player1Score += this.Player1.Score;
			ScoreManager.Instance.Player1XP += 15;
			new LogEventRequest_EVT_XP_PENALTY().Set_terminatedPlayerId(this.Player2.UserId).Send(new Action<LogEventResponse>(delegate(LogEventResponse response)
			{
			}));
			MessageBox messageBox = this.instantiateMessageBox();
			messageBox.CharacterSpriteId = 1;
			messageBox.ShowMessage(this, "messagebox_close_new_turn", "messagebox_close_new_turn", string.Format(Localization.Get("GamePlay_NetworkPlayerTerminatedGame"), this.Player2.Name, this.Player1.Name));
		}
	}
	/// <summary>
	/// In friend matches the letter is sent before it is checked locally, so both devices run the
	/// same check.
	/// </summary>
	private void guessQuestion(string guessedLetter)
	{
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			this.m_networkManager.SendGuessAnswerLetterEvent(guessedLetter);
		}
		if (this.QuestionPanel.CheckAnswerLetter(guessedLetter))
		{
			this.AudioFx.PlayOneShot(this.GuessCorrectLetter);
			this.QuestionPanel.WaitForAnswerLetter();
		}
		else
		{
			this.AudioFx.PlayOneShot(this.GuessWrongLetter);
			this.m_currentPlayer.NmbrGuessError++;
			if (!this.hasMoreConsonants())
			{
				base.StartCoroutine(this.checkForForcedGameOver());
			}
		}
	}
	private void Wheel_OnWheelSpiSpeedError(Wheel sender)
	{
		this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_SpinFasterWarning"), this.m_currentPlayer.Name));
	}
	/// <summary>
	/// The computer's solve: starts the solving countdown and has the panel reveal the answer.
	/// </summary>
	private void m_computerPlayer_OnComputerGuessedAnswer()
	{
		this.CountdownTimer.StartCountdown(kGuessAnswerCountdownFrom);
		base.StartCoroutine(this.QuestionPanel.DisplayCorrectAnswer());
	}
	private void QuestionPanel_OnGuessCorrect()
	{
		this.toggleKeyboard(false);
		// In computer and bot games a correct answer while Player2 is current is the opponent
		// winning. It shows a loss message (computer) or the bot's name (bot), moves 15 XP in
		// Player2's favour, and ends the game.
		if ((this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot) && this.m_currentPlayer == this.Player2)
		{
			if (this.m_gameMode == GameMode.OfflineComputer)
			{
				this.InfoPanel.DisplayMessage(Localization.Get("GamePlay_ComputerWonTheTurn"));
			}
			else
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_GuessedTheCorrectAnswer"), this.Player2.Name));
			}
			if (this.m_currentPlayer == this.Player1)
			{
				this.AudioFx.PlayOneShot(this.GuessSuccessfull);
				ScoreManager.Instance.Player1XP += 15;
				ScoreManager.Instance.Player2XP -= 15;
			}
			else
			{
				this.AudioFx.PlayOneShot(this.GuessSuccessfull);
				ScoreManager.Instance.Player2XP += 15;
				ScoreManager.Instance.Player1XP -= 15;
			}
			base.StartCoroutine(this.gameOver());
		}
		else
		{
			// A forced finish skips the message and XP. Otherwise the solver gains 15 XP and the
			// other player loses 15; for example, Player1 solving gives Player1XP +15 and
			// Player2XP -15.
			if (!this.m_isForcedFinished)
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_GuessedTheCorrectAnswer"), this.m_currentPlayer.Name));
				if (this.m_currentPlayer == this.Player1)
				{
					this.AudioFx.PlayOneShot(this.GuessSuccessfull);
					ScoreManager.Instance.Player1XP += 15;
					ScoreManager.Instance.Player2XP -= 15;
				}
				else
				{
					this.AudioFx.PlayOneShot(this.GuessSuccessfull);
					ScoreManager.Instance.Player2XP += 15;
					ScoreManager.Instance.Player1XP -= 15;
				}
			}
			base.StartCoroutine(this.gameOver());
		}
	}
	/// <summary>
	/// The message names the player who takes over, that is the one who did not guess wrong, and
	/// then the turn passes.
	/// </summary>
	private void QuestionPanel_OnGuessedWrong()
	{
		this.toggleKeyboard(false);
		this.m_currentKeyboard.GetComponent<Keyboard>().EnableVowels = false;
		if (this.m_currentPlayer == this.Player1)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_GuessedTheAnswerIncorrect"), this.Player2.Name));
		}
		else
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_GuessedTheAnswerIncorrect"), this.Player1.Name));
		}
		this.switchPlayers();
	}
	/// <summary>
	/// Resets per-question state and loads a new question. In friend matches the cloud question is
	/// requested with the category and both user ids. After a 2-second pause switchPlayers hands
	/// the first move to the player opposite the one current at the end of the last question.
	/// </summary>
	private IEnumerator generateNewTurn()
	{
		this.AudioFx.PlayOneShot(this.NewQuestion);
		this.m_isForcedFinished = false;
		this.m_enteredLetters.Clear();
		this.toggleKeyboard(false);
		this.m_currentKeyboard.GetComponent<Keyboard>().EnableVowels = false;
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			string languageCode = SettingsManager.Instance.LanguageCode;
			string categoryName = PlayerPrefs.GetString(PrefKeys.QUESTION_CATEGORY_NAME);
			this.QuestionPanel.GenerateCloudRandomQuestion(languageCode, categoryName, this.Player1.UserId, this.Player2.UserId);
		}
		else
		{
			this.QuestionPanel.GenerateRandomQuestion();
		}
		this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_NewTurn"), this.m_currentQuestionNumber));
		yield return new WaitForSeconds(2f);
		this.switchPlayers();
		yield break;
	}
	/// <summary>
	/// Scores are copied into ScoreManager by assignment, and all timers are paused so no timeout
	/// fires during the end sequence.
	/// </summary>
	private IEnumerator gameOver()
	{
		this.m_currentQuestionNumber++;
		this.CountdownTimer.Pause();
		this.Player1_GameDropTimer.Pause();
		this.Player2_GameDropTimer.Pause();
		ScoreManager.Instance.Player1Score = this.Player1.Score;
		ScoreManager.Instance.Player2Score = this.Player2.Score;
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			yield return new WaitForSeconds(2f);
			// In friend matches the effect depends on the local seat's XP compared with the
			// opponent's; a tie plays the lost effect. For example, Challenged with Player1XP 15
			// and Player2XP -15 plays the success effect.
			if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
			{
				if (ScoreManager.Instance.Player1XP > ScoreManager.Instance.Player2XP)
				{
					this.GameoverSuccessParticleFx.Play();
					this.AudioFx.PlayOneShot(this.Gameover);
				}
				else
				{
					this.GameoverLostParticleFx.Play();
					this.AudioFx.PlayOneShot(this.GameoverLost);
				}
			}
			else if (ScoreManager.Instance.Player2XP > ScoreManager.Instance.Player1XP)
			{
				this.GameoverSuccessParticleFx.Play();
				this.AudioFx.PlayOneShot(this.Gameover);
			}
			else
			{
				this.GameoverLostParticleFx.Play();
				this.AudioFx.PlayOneShot(this.GameoverLost);
			}
		}
		else if (this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot)
		{
			// In computer and bot games the current player is the one who solved, so Player1
			// current means the human won.
			if (this.m_currentPlayer == this.Player1)
			{
				this.AudioFx.PlayOneShot(this.Gameover);
				this.GameoverSuccessParticleFx.Play();
			}
			else if (this.m_currentPlayer == this.Player2)
			{
				this.AudioFx.PlayOneShot(this.GameoverLost);
				this.GameoverLostParticleFx.Play();
			}
		}
		else
		{
			this.AudioFx.PlayOneShot(this.Gameover);
			this.GameoverSuccessParticleFx.Play();
		}
		// After the 5-second celebration the destination is stored in loadScene and reached
		// through the interstitial; side-by-side matches also count toward an achievement.
		yield return new WaitForSeconds(5f);
		if (this.m_gameMode == GameMode.FacebookFriends || this.m_gameMode == GameMode.OnlineBot)
		{
			this.loadScene = GamePlay.LoadSceneMode.GameoverOnlineScene;
			this.displayAdMobInter();
		}
		else if (this.m_gameMode == GameMode.OfflineMultiPlayer)
		{
			AchievementManager.Instance.ProgressSideBySideMatchCount();
			this.loadScene = GamePlay.LoadSceneMode.MenuScene;
			this.displayAdMobInter();
		}
		else
		{
			this.loadScene = GamePlay.LoadSceneMode.GameoverOfflineScene;
			this.displayAdMobInter();
		}
		yield break;
	}
	/// <summary>
	/// The invitation text names the local user as sender. Bot games send nothing, but the "sent"
	/// confirmation is still shown.
	/// </summary>
	public void messagebox_positiveRequestFriend()
	{
		string invitationMessage = string.Empty;
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			invitationMessage = string.Format(Localization.Get("GamePlay_RequestFriendshipReceivedMessage"), this.Player1.Name);
		}
		else if (this.m_challengePlayerMode == ChallengePlayerMode.Challenger)
		{
			invitationMessage = string.Format(Localization.Get("GamePlay_RequestFriendshipReceivedMessage"), this.Player2.Name);
		}
		if (this.m_gameMode != GameMode.OnlineBot)
		{
			this.m_networkManager.SendFriendshipRequest(invitationMessage);
		}
		this.InfoPanel.DisplayMessage(Localization.Get("GamePlay_friendship_request_sent"));
	}
	/// <summary>
	/// Called when the sleep-mode message closes: time resumes and the main menu loads.
	/// </summary>
	public void messagaebox_close_sleep_terminate()
	{
		Time.timeScale = 1f;
		Application.LoadLevel("MainMenuRound");
	}
	public void messagebox_close_exit_timeout()
	{
		Time.timeScale = 1f;
		this.displayAdMobInter();
	}
	/// <summary>
	/// Used as the close callback of the termination message in terminateNetworkGame.
	/// </summary>
	public void messagebox_close_new_turn()
	{
		Time.timeScale = 1f;
		this.loadScene = GamePlay.LoadSceneMode.GameoverOnlineScene;
		this.displayAdMobInter();
	}
	public void messagebox_positive_new_turn()
	{
		base.StartCoroutine(this.generateNewTurn());
	}
	public void messagebox_close_terminate_game()
	{
	}
	/// <summary>
	/// Called when the user confirms leaving. Local modes mark Player1 as the leaver, log the XP
	/// penalty and go to the menu. Friend matches tell the network and mark the local seat; the
	/// scene is then whatever loadScene holds.
	/// </summary>
	public void messagebox_positive_terminate_game()
	{
		Time.timeScale = 1f;
		if (this.m_gameMode == GameMode.OnlineBot || this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OfflineMultiPlayer)
		{
			ScoreManager.Instance.Player1TerminatedGame = true;
			new LogEventRequest_EVT_XP_PENALTY().Set_terminatedPlayerId(this.Player1.UserId).Send(new Action<LogEventResponse>(delegate(LogEventResponse response)
			{
			}));
			this.loadScene = GamePlay.LoadSceneMode.MenuScene;
			this.displayAdMobInter();
		}
		else
		{
			this.m_networkManager.TerminateGame();
			if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
			{
				ScoreManager.Instance.Player1TerminatedGame = true;
			}
			else
			{
				ScoreManager.Instance.Player2TerminatedGame = true;
			}
			this.displayAdMobInter();
		}
	}
	/// <summary>
	/// A spin shows the spinner is active: their consecutive-timeout count goes back to 0 and the
	/// drop timer started for them is paused. The turn countdown is paused for the length of the
	/// spin, and Wheel_OnWheelStoppedSpining resumes it.
	/// </summary>
	private void Wheel_OnWheelStartSpining(Wheel sender)
	{
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if (this.m_currentPlayer == this.Player1)
			{
				this.Player1.ConsequtiveTimeoutCount = 0;
			}
			else
			{
				this.m_isChallengerSwipedWheel = true;
				this.Player2.ConsequtiveTimeoutCount = 0;
			}
			if (this.m_currentPlayer == this.Player1 && this.Player2_GameDropTimer.IsRuning)
			{
				this.Player2_GameDropTimer.Pause();
			}
			else if (this.m_currentPlayer == this.Player2 && this.Player1_GameDropTimer.IsRuning)
			{
				this.Player1_GameDropTimer.Pause();
			}
		}
		this.toggleTurnIndicator(false);
		this.toggleGuessAndUseWovelButtons(false);
		this.CountdownTimer.Pause();
	}
	/// <summary>
	/// In friend matches only a local spin is reported with its final rotation and processed here;
	/// a spin marked as coming from the network is not processed in this handler.
	/// </summary>
	private void Wheel_OnWheelStoppedSpining(Wheel sender, string wheelRotation, bool isNetworkSpin)
	{
		this.m_isWheelSwipped = true;
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if (!isNetworkSpin)
			{
				this.m_networkManager.WheelStopped(wheelRotation);
				this.processWheel();
			}
		}
		else
		{
			this.processWheel();
		}
		// Resumes the countdown after the spin; the methods reached from processWheel mostly
		// restart it anyway.
		this.CountdownTimer.Resume();
	}
	private void HandleOnWheelReceivedExpliciteRotation(Wheel sender)
	{
		this.processWheel();
	}
	/// <summary>
	/// While chat is muted, lines are dropped and never added to the list, so unmuting does not
	/// show them again.
	/// </summary>
	private void updateChatView(GamePlay.ChatMessageFromMode chatMessageFrom, string text)
	{
		if (this.isChatMuted)
		{
			return;
		}
		if (chatMessageFrom == GamePlay.ChatMessageFromMode.Player1)
		{
			this.ChatMessageList.Add(string.Concat(new string[]
			{
				player1ChatColor,
				this.Player1.Name,
				":[-] ",
				text
			}));
		}
		else
		{
			this.ChatMessageList.Add(string.Concat(new string[]
			{
				player2ChatColor,
				this.Player2.Name,
				":[-] ",
				text
			}));
		}
	}
	/// <summary>
	/// Anything other than the three action segments is treated as a point segment and asks the
	/// current player for a letter.
	/// </summary>
	private void processWheel()
	{
		if (this.Wheel.IsAction() && this.Wheel.ActionType == ActionType.PAS)
		{
			this.handle_PAS();
		}
		else if (this.Wheel.IsAction() && this.Wheel.ActionType == ActionType.IFLAS)
		{
			this.handle_IFLAS();
		}
		else if (this.Wheel.IsAction() && this.Wheel.ActionType == ActionType.JOKER)
		{
			this.handle_JOKER();
		}
		else
		{
			this.waitForLettter();
		}
	}
	/// <summary>
	/// The bot's letter is shown under the bot's name and the computer's under a generic message.
	/// After 1 second it is scored through processLetter like a human letter.
	/// </summary>
	private IEnumerator computerPlayer_OnComputerGuessedLetter(string letter)
	{
		if (this.m_gameMode == GameMode.OfflineComputer)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_ComputerGuessLetter"), letter));
		}
		else if (this.m_gameMode == GameMode.OnlineBot)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_GuessALetter"), this.Player2.Name, letter));
		}
		yield return new WaitForSeconds(1f);
		this.processLetter(letter);
		yield break;
	}
	/// <summary>
	/// The keyboard's state picks the meaning of a key. With vowels enabled in Guess mode it is a
	/// solving letter; in UseVowel mode it buys a vowel; otherwise it is a consonant for the spun
	/// value, which also unlocks the wheel for the next spin.
	/// </summary>
	private void GamePlay_OnKeyPressed(string letter)
	{
		if (this.m_currentKeyboard.GetComponent<Keyboard>().EnableVowels)
		{
			if (this.m_currentKeyboard.GetComponent<Keyboard>().DisplayVowelMode == Keyboard.DisplayVowelEnum.Guess)
			{
				this.guessQuestion(letter);
			}
			else
			{
				int nmbrFound = this.QuestionPanel.CheckVowel(letter);
				if (this.m_gameMode == GameMode.FacebookFriends)
				{
					this.m_networkManager.SendUseVowel(letter);
				}
				this.processUseVowel(nmbrFound, letter);
			}
		}
		else
		{
			if (this.m_gameMode == GameMode.FacebookFriends)
			{
				this.m_networkManager.SendGuessedLetterEvent(letter);
			}
			this.toggleKeyboard(false);
			this.Wheel.AllowSpin = true;
			this.processLetter(letter);
		}
	}
	/// <summary>
	/// Spinning is allowed again only on the local user's turn in friend matches; in other modes it
	/// is always allowed, and the indicator is shown except in side-by-side games.
	/// </summary>
	private void processUseVowel(int nmbrFound, string vowel)
	{
		this.toggleKeyboard(false);
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.Wheel.AllowSpin = true;
				this.toggleTurnIndicator(true);
			}
			else
			{
				this.Wheel.AllowSpin = false;
				this.toggleTurnIndicator(false);
			}
		}
		else
		{
			this.Wheel.AllowSpin = true;
			if (this.m_gameMode != GameMode.OfflineMultiPlayer)
			{
				this.toggleTurnIndicator(true);
			}
		}
		this.m_currentKeyboard.GetComponent<Keyboard>().EnableVowels = false;
		// Each vowel costs one joker. For example, Joker 1 becomes 0, and the vowel button is then
		// switched off.
		this.m_currentPlayer.Joker--;
		if (this.m_currentPlayer.Joker == 0)
		{
			this.UseVowelButton.normalSprite = Localization.Get("img_btn_use_vowel_off");
			this.UseVowelButton.enabled = false;
		}
		// Found vowels keep the turn with a fresh countdown; no match plays the wrong sound and
		// passes the turn.
		if (nmbrFound > 0)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_FoundVowels"), nmbrFound, vowel));
			this.CountdownTimer.StartCountdown(kGameplayCountdownFrom);
		}
		else
		{
			this.AudioFx.PlayOneShot(this.GuessWrongLetter);
			if (this.m_currentPlayer == this.Player1)
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_NoVowelsFound"), vowel, this.Player2.Name));
			}
			else
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_NoVowelsFound"), vowel, this.Player1.Name));
			}
			this.switchPlayers();
		}
	}
	/// <summary>
	/// CheckLetter runs before the repeat test, so a repeated letter still goes through the panel's
	/// check, although the repeat branch ignores the count.
	/// </summary>
	private void processLetter(string letter)
	{
		this.m_isWheelSwipped = false;
		int foundCount = this.QuestionPanel.CheckLetter(letter);
		if (this.m_enteredLetters.Contains(letter))
		{
			this.AudioFx.PlayOneShot(this.WrongLetter);
			if (this.m_currentPlayer == this.Player1)
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_LetterAlreadyGuessedWarning"), letter, this.Player2.Name));
			}
			else
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_LetterAlreadyGuessedWarning"), letter, this.Player1.Name));
			}
			this.switchPlayers();
		}
		else if (foundCount > 0)
		{
			// Points are the wheel value times the occurrences, tripled under either flag. For
			// example, a 200 segment with 2 matches gives 400, or 1200 with triple score. The
			// result is assigned to the player's Score property.
			int earnedPoints = this.Wheel.PointValue * foundCount;
			if (this.m_isTripleScore || this.m_isTripleScoreNetworkPlayer)
			{
				this.TripleScoreParticleFx.Play();
				this.AudioFx.PlayOneShot(this.Joker);
				earnedPoints *= 3;
			}
			this.m_currentPlayer.Score = earnedPoints;
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_FoundLetter"), new object[]
			{
				foundCount,
				letter,
				this.m_currentPlayer.Name,
				earnedPoints,
				this.m_currentPlayer.Name
			}));
			// A correct letter keeps the turn. For the computer or bot that means rolling again
			// straight away; for a human it means showing the turn indicator.
			if ((this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot) && this.m_currentPlayer == this.Player2)
			{
				this.AudioFx.PlayOneShot(this.CorrectLetter);
				base.StartCoroutine(this.m_computerPlayer.RollWheel(this.Wheel));
			}
			else if ((this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot) && this.m_currentPlayer == this.Player1)
			{
				this.toggleTurnIndicator(true);
			}
			else if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.toggleTurnIndicator(true);
			}
			this.CountdownTimer.StartCountdown(kGameplayCountdownFrom);
		}
		else
		{
			this.AudioFx.PlayOneShot(this.WrongLetter);
			if (this.m_currentPlayer == this.Player1)
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_LetterNotFound"), letter, this.Player2.Name));
			}
			else
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_LetterNotFound"), letter, this.Player1.Name));
			}
			this.switchPlayers();
		}
		// Recorded after scoring whatever the outcome, so a later repeat is caught. Both triple
		// flags are used up by this letter even when it missed.
		this.m_enteredLetters.Add(letter);
		this.m_isTripleScore = false;
		this.m_isTripleScoreNetworkPlayer = false;
		if (!this.hasMoreConsonants())
		{
			this.InfoPanel.DisplayMessage(Localization.Get("GamePlay_AllWovelsGuessed"));
		}
	}
	private bool hasMoreConsonants()
	{
		// Compares against the consonant set of the active language, Turkish or else English (as
		// ComputerPlayer picks); an empty result means every consonant has been entered.
		List<string> consonants = SettingsManager.Instance.Language == SettingsManager.LanguageType.TR ? QuestionManager.Instance.Consonants_TR : QuestionManager.Instance.Consonants_EN;
		// Except returns distinct consonants that were not entered, so vowels and duplicates in
		// the entered list do not change the count.
		IEnumerable<string> remainingConsonants = consonants.Except(this.m_enteredLetters);
		return remainingConsonants.Count<string>() != 0;
	}
	/// <summary>
	/// Ends the question only when both players have more than two wrong solving letters, so at
	/// least 3 each. The wheel is locked and the answer revealed after 2 seconds.
	/// </summary>
	private IEnumerator checkForForcedGameOver()
	{
		if (this.Player1.NmbrGuessError > 2 && this.Player2.NmbrGuessError > 2)
		{
			this.m_isForcedFinished = true;
			this.Wheel.AllowSpin = false;
			this.InfoPanel.DisplayMessage(Localization.Get("GamePlay_AnswerNotFoundByPlayers"));
			yield return new WaitForSeconds(2f);
			base.StartCoroutine(this.QuestionPanel.DisplayCorrectAnswer());
			base.StartCoroutine(this.gameOver());
		}
		yield break;
	}
	/// <summary>
	/// A joker cancels the lost turn: one is spent, the buttons come back and the same player spins
	/// again through setWheelState. Without a joker the triple bonus is cancelled and the turn
	/// passes.
	/// </summary>
	private void handle_PAS()
	{
		this.LostTurnParticleFx.Play();
		this.AudioFx.PlayOneShot(this.LostTurn);
		if (this.m_currentPlayer.Joker > 0)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_LoseATurnUseAJoker"), this.m_currentPlayer.Name));
			this.m_currentPlayer.Joker--;
			this.toggleGuessAndUseWovelButtons(true);
			this.setWheelState();
		}
		else
		{
			if (this.m_currentPlayer == this.Player1)
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_LostATurn"), this.Player2.Name));
			}
			else
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_LostATurn"), this.Player1.Name));
			}
			this.m_isTripleScore = false;
			this.m_isTripleScoreNetworkPlayer = false;
			this.switchPlayers();
		}
		// Applied after any switch, so m_currentPlayer is already the next player when the buttons
		// are set for the local seat.
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.toggleGuessAndUseWovelButtons(true);
			}
			else
			{
				this.toggleGuessAndUseWovelButtons(false);
			}
		}
		// In bot games the buttons stay off while the bot is current.
		if (this.m_gameMode == GameMode.OnlineBot && this.m_currentPlayer == this.Player2)
		{
			this.toggleGuessAndUseWovelButtons(false);
		}
	}
	/// <summary>
	/// A joker cancels the IFLAS result the same way. Without one, Score is assigned its own
	/// negation, the triple bonus is cancelled and the turn passes.
	/// </summary>
	private void handle_IFLAS()
	{
		this.BankruptParticleFx.Play();
		this.AudioFx.PlayOneShot(this.Bankrupt);
		if (this.m_currentPlayer.Joker > 0)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_BankrupUsedAJoker"), this.m_currentPlayer.Name));
			this.m_currentPlayer.Joker--;
			this.setWheelState();
		}
		else
		{
			if (this.m_currentPlayer == this.Player1)
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_Bankrupt"), this.Player2.Name));
			}
			else
			{
				this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_Bankrupt"), this.Player1.Name));
			}
			this.m_currentPlayer.Score = -this.m_currentPlayer.Score;
			this.m_isTripleScore = false;
			this.m_isTripleScoreNetworkPlayer = false;
			this.switchPlayers();
		}
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.toggleGuessAndUseWovelButtons(true);
			}
			else
			{
				this.toggleGuessAndUseWovelButtons(false);
			}
		}
	}
	/// <summary>
	/// The spinner gains a joker and spins again. setWheelState makes the computer or bot roll
	/// again at once when it is current.
	/// </summary>
	private void handle_JOKER()
	{
		this.JokerParticleFx.Play();
		this.AudioFx.PlayOneShot(this.Joker);
		this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_Joker"), this.m_currentPlayer.Name));
		this.m_currentPlayer.Joker++;
		this.setWheelState();
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.toggleGuessAndUseWovelButtons(true);
			}
			else
			{
				this.toggleGuessAndUseWovelButtons(false);
			}
		}
		else if (this.m_gameMode == GameMode.OnlineBot && this.m_currentPlayer == this.Player2)
		{
			this.toggleGuessAndUseWovelButtons(false);
		}
		else
		{
			this.toggleGuessAndUseWovelButtons(true);
		}
	}
	/// <summary>
	/// The computer picks from the shared entered-letter list. A local human gets the keyboard with
	/// that same list and a locked wheel until a letter is chosen. In friend matches nothing is
	/// shown on the remote player's turn; their letter arrives as a network event.
	/// </summary>
	private void waitForLettter()
	{
		this.AudioFx.PlayOneShot(this.WaitForLetter);
		this.InfoPanel.DisplayMessage(string.Format(Localization.Get("GamePlay_WaitingForLetter"), this.m_currentPlayer.Name));
		if ((this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot) && this.m_currentPlayer == this.Player2)
		{
			this.m_computerPlayer.GuessLetter(ref this.m_enteredLetters);
		}
		else if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.m_currentKeyboard.gameObject.GetComponent<Keyboard>().EnteredLetters = this.m_enteredLetters;
				this.toggleKeyboard(true);
				this.toggleGuessAndUseWovelButtons(true);
				this.Wheel.AllowSpin = false;
			}
		}
		else
		{
			this.m_currentKeyboard.gameObject.GetComponent<Keyboard>().EnteredLetters = this.m_enteredLetters;
			this.toggleKeyboard(true);
			this.toggleGuessAndUseWovelButtons(true);
			this.Wheel.AllowSpin = false;
		}
	}
	/// <summary>
	/// Clears the wheel flag and swaps the active player, then sets up the new turn for the mode. A
	/// computer or bot turn begins rolling through setWheelState; a friend-match turn unlocks the
	/// wheel only for the local seat.
	/// </summary>
	private void switchPlayers()
	{
		this.m_isWheelSwipped = false;
		if (this.m_currentPlayer == this.Player1)
		{
			this.m_currentPlayer = this.Player2;
			this.Player1.IsActive = false;
			this.Player2.IsActive = true;
		}
		else
		{
			this.m_currentPlayer = this.Player1;
			this.Player1.IsActive = true;
			this.Player2.IsActive = false;
		}
		if ((this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot) && this.m_currentPlayer == this.Player2)
		{
			this.toggleGuessAndUseWovelButtons(false);
			this.setWheelState();
		}
		else if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.Wheel.AllowSpin = true;
				this.toggleTurnIndicator(true);
				// Player2's guess and vowel buttons come back only after Player2 has spun at least
				// once in this match.
				if (this.m_currentPlayer == this.Player2 && this.m_isChallengerSwipedWheel)
				{
					this.toggleGuessAndUseWovelButtons(true);
				}
				if (this.m_currentPlayer == this.Player1)
				{
					this.toggleGuessAndUseWovelButtons(true);
				}
			}
			else
			{
				this.Wheel.AllowSpin = false;
				this.toggleGuessAndUseWovelButtons(false);
				this.toggleTurnIndicator(false);
			}
		}
		else
		{
			// This branch is reached in computer and bot games only when Player1 is current, so
			// the indicator here marks the human's turn.
			if (this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot)
			{
				if (this.m_currentPlayer == this.Player1)
				{
					this.toggleTurnIndicator(true);
				}
			}
			this.Wheel.AllowSpin = true;
			this.toggleGuessAndUseWovelButtons(true);
		}
		// The switch sound comes one second later, and the turn countdown restarts immediately.
		base.StartCoroutine(this.switchPlayerAudioFx());
		this.CountdownTimer.StartCountdown(kGameplayCountdownFrom);
	}
	private IEnumerator switchPlayerAudioFx()
	{
		yield return new WaitForSeconds(1f);
		this.AudioFx.PlayOneShot(this.SwitchPlayer);
		yield break;
	}
	/// <summary>
	/// Decides who may spin next and always restarts the turn countdown. A computer or bot turn
	/// starts its RollWheel coroutine right away.
	/// </summary>
	private void setWheelState()
	{
		if ((this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot) && this.m_currentPlayer == this.Player2)
		{
			this.Wheel.AllowSpin = false;
			this.toggleTurnIndicator(false);
			base.StartCoroutine(this.m_computerPlayer.RollWheel(this.Wheel));
		}
		else if ((this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot) && this.m_currentPlayer == this.Player1)
		{
			this.Wheel.AllowSpin = true;
			this.toggleTurnIndicator(true);
		}
		else if (this.m_gameMode == GameMode.FacebookFriends)
		{
			if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
			{
				this.Wheel.AllowSpin = true;
				this.toggleTurnIndicator(true);
			}
			else
			{
				this.Wheel.AllowSpin = false;
				this.toggleTurnIndicator(false);
			}
		}
		else
		{
			this.Wheel.AllowSpin = true;
		}
		this.CountdownTimer.StartCountdown(kGameplayCountdownFrom);
	}
	/// <summary>
	/// Player1's picture comes from the Facebook id when logged in that way, otherwise from the
	/// stored avatar name. Rank sprites are hidden and the category, question count and names come
	/// from prefs.
	/// </summary>
	private void initOfflineMode()
	{
		if (MainMenuV2.IsFacebookLogin)
		{
			this.Player1.FacebookId = GameSparksLoginManager.facebookId;
		}
		else
		{
			this.Player1.SetAvatar(PlayerPrefs.GetString(PrefKeys.PLAYER1_AVATAR_NAME));
		}
		this.Player1.RankSprite.gameObject.SetActive(false);
		this.Player2.RankSprite.gameObject.SetActive(false);
		QuestionManager.Instance.SelectedCategoryIndex = PlayerPrefs.GetInt(PrefKeys.QUESTION_CATEGORY_INDEX);
		this.CategoryNameLabel.text = QuestionManager.Instance.CategoryName;
		this.m_nmbrOfQuestions = PlayerPrefs.GetInt(PrefKeys.NUMBER_OF_QUESTIONS);
		this.Player1.Name = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
		this.Player2.Name = PlayerPrefs.GetString(PrefKeys.PLAYER2_DISPLAY_NAME);
		// Side-by-side play lets the second player's profile be edited; each player starts with
		// one joker.
		if (this.m_gameMode == GameMode.OfflineMultiPlayer)
		{
			this.m_currentPlayer = this.Player1;
			this.Player1.IsActive = true;
			SettingsManager.Instance.IsAutoMatchAvailable = false;
			this.EditPlayer2Button.gameObject.SetActive(true);
			this.Player1.Joker = 1;
			this.Player2.Joker = 1;
		}
		else if (this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OnlineBot)
		{
			this.Player2.SetAvatar(PlayerPrefs.GetString(PrefKeys.PLAYER2_AVATAR_NAME));
			if (this.m_gameMode == GameMode.OfflineComputer)
			{
				this.Player1.LevelStar.gameObject.SetActive(true);
				// Shows the stored level plus one, so a stored 0 is shown as "1".
				this.Player1.LevelLabel.text = (PlayerPrefs.GetInt(PrefKeys.SIGNED_IN_LEVEL, 0) + 1).ToString();
				this.Player2.Name = Localization.Get("Offline_ComputerName");
			}
			this.m_currentPlayer = this.Player1;
			this.Player1.IsActive = true;
			// The computer opponent is added to this object, and its letter and answer events feed
			// processLetter and the answer reveal.
			this.m_computerPlayer = base.gameObject.AddComponent<ComputerPlayer>();
			this.m_computerPlayer.questionPanel = this.QuestionPanel;
			this.m_computerPlayer.OnComputerGuessedLetter += new ComputerPlayer.ComputerGuessedLetterHandler(this.computerPlayer_OnComputerGuessedLetter);
			this.m_computerPlayer.OnComputerGuessedAnswer += new ComputerPlayer.ComputerGuessedAnswerHandler(this.m_computerPlayer_OnComputerGuessedAnswer);
			this.Player1.Joker = 1;
			this.Player2.Joker = 1;
			this.toggleTurnIndicator(true);
		}
		// Bot games are set up to look like an online match: the local user is Challenged Player1,
		// with chat, network indicators and a friend request. Respin is hidden. The bot's rank is
		// "rank_1" or "rank_2" because Random.Range with ints excludes its upper bound.
		if (this.m_gameMode == GameMode.OnlineBot)
		{
			this.m_challengePlayerMode = ChallengePlayerMode.Challenged;
			PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenged);
			this.Player1.UserId = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_ID);
			this.ChatMessageButton.gameObject.SetActive(true);
			this.MuteChatButton.gameObject.SetActive(true);
			this.BtnUseRespin.gameObject.SetActive(false);
			this.Player1.RankSpriteName = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_RANK_SPRITE_NAME);
			this.Player2.RankSpriteName = "rank_" + UnityEngine.Random.Range(1, 3).ToString();
			this.Player1.EnableNetworkStatus = true;
			this.Player2.EnableNetworkStatus = true;
			this.Player1.ToggleNetworkStatus = true;
			this.Player2.ToggleNetworkStatus = true;
			SettingsManager.Instance.IsAutoMatchAvailable = false;
			this.toggleGuessAndUseWovelButtons(false);
			this.RequestFriend.gameObject.SetActive(true);
			this.toggleTurnIndicator(true);
			this.ToggleChatMute.OnToggleStateChanged += new ToggleButton.OnToggleStateChangedHandler(this.toggleChatMute_OnToggleStateChanged);
		}
		else
		{
			this.toggleGuessAndUseWovelButtons(true);
		}
		// Offline modes also store Challenged so code reading the role from prefs sees a defined
		// value.
		if (this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OfflineMultiPlayer)
		{
			PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenged);
		}
	}
	/// <summary>
	/// The role from prefs decides which seat is local: Challenged fills Player1 from the signed-in
	/// user and Player2 from the challenger, and Challenger does the reverse. Player1 is current at
	/// the start in both cases. Drop timers and respin handling are online-only.
	/// </summary>
	private void initOnlineMode()
	{
		this.m_challengePlayerMode = (ChallengePlayerMode)PlayerPrefs.GetInt(PrefKeys.CHALLENGE_PLAYER_MODE);
		this.m_nmbrOfQuestions = PlayerPrefs.GetInt(PrefKeys.NUMBER_OF_QUESTIONS);
		this.ChatMessageButton.gameObject.SetActive(true);
		this.MuteChatButton.gameObject.SetActive(true);
		this.RequestFriend.gameObject.SetActive(true);
		this.BtnUseRespin.gameObject.SetActive(false);
		string categoryName = PlayerPrefs.GetString(PrefKeys.QUESTION_CATEGORY_NAME);
		this.CategoryNameLabel.text = categoryName;
		this.m_currentPlayer = this.Player1;
		this.Player1.IsActive = true;
		this.Player1_GameDropTimer.OnCountDownExceeded += new CountdownTimer.CountdownExceeded(this.GameDropTimer_HandleOnCountDownExceeded);
		this.Player2_GameDropTimer.OnCountDownExceeded += new CountdownTimer.CountdownExceeded(this.GameDropTimer_HandleOnCountDownExceeded);
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			this.Player1.UserId = PlayerPrefs.GetString(PrefKeys.CHALLANGED_USER_ID);
			this.Player1.RankSpriteName = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_RANK_SPRITE_NAME);
			if (!MainMenuV2.IsFacebookLogin)
			{
				this.Player1.SetAvatar(PlayerPrefs.GetString(PrefKeys.CHALLANGED_AVATAR_NAME));
				this.Player1.Name = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
			}
			else
			{
				this.Player1.FacebookId = PlayerPrefs.GetString(PrefKeys.CHALLANGED_FACEBOOK_ID);
				this.Player1.Name = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME);
			}
			this.Player2.Name = PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME);
			this.Player2.UserId = PlayerPrefs.GetString(PrefKeys.CHALLANGER_USER_ID);
			// An empty challenger Facebook id means the opponent has a chosen avatar instead of a
			// Facebook picture.
			if (PlayerPrefs.GetString(PrefKeys.CHALLANGER_FACEBOOK_ID) == string.Empty)
			{
				DebugPanel.Log("Challenger Avatar Name", PlayerPrefs.GetString(PrefKeys.CHALLANGER_AVATAR_NAME));
				this.Player2.SetAvatar(PlayerPrefs.GetString(PrefKeys.CHALLANGER_AVATAR_NAME));
			}
			else
			{
				DebugPanel.Log("Challenger Facebook Id", PlayerPrefs.GetString(PrefKeys.CHALLANGER_FACEBOOK_ID));
				this.Player2.FacebookId = PlayerPrefs.GetString(PrefKeys.CHALLANGER_FACEBOOK_ID);
			}
			// The opponent's rank arrives later through loginManager_PlayerStatsRecevied.
			GameSparksLoginManager.Instance.OnPlayerStatsReceived += new GameSparksLoginManager.PlayerStatsReceivedHandler(this.loginManager_PlayerStatsRecevied);
			GameSparksLoginManager.Instance.RequestUserStats(PlayerPrefs.GetString(PrefKeys.CHALLANGER_USER_ID));
		}
		else if (this.m_challengePlayerMode == ChallengePlayerMode.Challenger)
		{
			this.Player2.UserId = PlayerPrefs.GetString(PrefKeys.CHALLANGER_USER_ID);
			this.Player2.RankSpriteName = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_RANK_SPRITE_NAME);
			if (!MainMenuV2.IsFacebookLogin)
			{
				this.Player2.SetAvatar(PlayerPrefs.GetString(PrefKeys.CHALLANGER_AVATAR_NAME));
				this.Player2.Name = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME);
			}
			else
			{
				this.Player2.FacebookId = PlayerPrefs.GetString(PrefKeys.CHALLANGER_FACEBOOK_ID);
				this.Player2.Name = PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME);
			}
			this.Player1.Name = PlayerPrefs.GetString(PrefKeys.CHALLANGED_DISPLAY_NAME);
			this.Player1.UserId = PlayerPrefs.GetString(PrefKeys.CHALLANGED_USER_ID);
			if (PlayerPrefs.GetString(PrefKeys.CHALLANGED_FACEBOOK_ID) == string.Empty)
			{
				this.Player1.SetAvatar(PlayerPrefs.GetString(PrefKeys.CHALLANGED_AVATAR_NAME));
			}
			else
			{
				this.Player1.FacebookId = PlayerPrefs.GetString(PrefKeys.CHALLANGED_FACEBOOK_ID);
			}
			GameSparksLoginManager.Instance.OnPlayerStatsReceived += new GameSparksLoginManager.PlayerStatsReceivedHandler(this.loginManager_PlayerStatsRecevied);
			GameSparksLoginManager.Instance.RequestUserStats(PlayerPrefs.GetString(PrefKeys.CHALLANGED_USER_ID));
		}
		this.Player1.EnableNetworkStatus = true;
		this.Player2.EnableNetworkStatus = true;
		this.Player1.Joker = 1;
		this.Player2.Joker = 1;
		// The buy-joker button starts enabled only when the local seat is Player1, that is when
		// the user is Challenged.
		if ((this.m_challengePlayerMode == ChallengePlayerMode.Challenged && this.m_currentPlayer == this.Player1) || (this.m_challengePlayerMode == ChallengePlayerMode.Challenger && this.m_currentPlayer == this.Player2))
		{
			this.BtnGetJoker.isEnabled = true;
		}
		else
		{
			this.BtnGetJoker.isEnabled = false;
		}
		this.toggleGuessAndUseWovelButtons(false);
		// setWheelState works out here, before the NetworkManager exists, whether this device may
		// spin first.
		this.setWheelState();
		// From here on remote moves arrive as these events and run through the same processing
		// methods used for local input. The manager is also given the wheel and question panel.
		this.m_networkManager = base.gameObject.AddComponent<NetworkManager>();
		this.m_networkManager.OnNetworkPlayerGuessedLetter += new NetworkManager.NetworkPlayerGuessedLetterHandler(this.HandleOnNetworkPlayerGuessedLetter);
		this.m_networkManager.OnNetworkPlayerGuessedAnswerLetter += new NetworkManager.NetworkPlayerGuessedAnswerLetterHandler(this.HandleOnNetworkPlayerGuessedAnswerLetter);
		this.m_networkManager.OnNetworkPlayerStartedGuessing += new NetworkManager.NetworkPlayerStartedGuessingHandler(this.HandleOnNetworkPlayerStartedGuessing);
		this.m_networkManager.OnNetworkPlayerTimeout += new NetworkManager.NetworkPlayerTimeoutHandler(this.HandleOnNetworkPlayerTimeout);
		this.m_networkManager.OnNetworkPlayerTerminateGame += new NetworkManager.NetworkPlayerTerminateGameHandler(this.HandleOnNetworkPlayerTerminateGame);
		this.m_networkManager.OnNetworkPlayerExitTimeout += new NetworkManager.NetworkPlayerExitTimeoutHandler(this.HandleOnNetworkPlayerExitTimeout);
		this.m_networkManager.OnNetworkPlayerOffline += new NetworkManager.NetworkPlayerOfflineHandler(this.HandleOnNetworPlayerOffline);
		this.m_networkManager.OnNetworkLost += new NetworkManager.NetworkLostHandler(this.HandleOnNetworkLost);
		this.m_networkManager.OnChatMessageReceived += new NetworkManager.NetworkPlayerChatMessageHandler(this.HandleOnChatMessageReceived);
		this.m_networkManager.OnNetworkPlayerUsedVowel += new NetworkManager.NetworkPlayerUsedVowelHandler(this.HandleOnNetworkPlayerUsedVowel);
		this.m_networkManager.OnNetworkPlayerRequestFriendhip += new NetworkManager.NetworkPlayerRequestFriendshipHandler(this.HandleOnNetworkPlayerRequestFriendship);
		this.m_networkManager.OnNetworkPlayerRequestFriendhipAccepted += new NetworkManager.NetworkPlayerRequestFriendshipAcceptedHandler(this.HandleonNetworkPlayerFriendshipAccepted);
		this.m_networkManager.OnNetworkPlayerGetExtraJoker += new NetworkManager.NetworkPlayerGetExtraJokerHandler(this.HandleOnNetworkPlayerGetExtraJoker);
		this.m_networkManager.OnNetworkPlayerUsedTriplescore += new NetworkManager.NetworkPlayerUseTripleScoreHandler(this.HandleOnNetworkPlayerUsedTripleScore);
		this.m_networkManager.OnNetworkPlayerUsedLuckyGuess += new NetworkManager.NetworkPlayerUseLuckGuessHandler(this.HandleOnNetworkPlayerUsedLuckyGuess);
		this.m_networkManager.Wheel = this.Wheel;
		this.m_networkManager.QuestionPanel = this.QuestionPanel;
		SettingsManager.Instance.IsAutoMatchAvailable = false;
		this.ToggleChatMute.OnToggleStateChanged += new ToggleButton.OnToggleStateChangedHandler(this.toggleChatMute_OnToggleStateChanged);
		DebugPanel.Log("Question", "QUESTION", PlayerPrefs.GetString(PrefKeys.CHALLANGE_BEGIN_QUESTION));
	}
	/// <summary>
	/// Only effects play here; the lucky letter itself arrives as a separate guessed-letter event,
	/// as BtnUseLuckyGuessAction sends both.
	/// </summary>
	private void HandleOnNetworkPlayerUsedLuckyGuess()
	{
		this.LuckyGuessParticleFx.Play();
		this.AudioFx.PlayOneShot(this.Joker);
	}
	private void HandleOnNetworkPlayerUsedTripleScore()
	{
		this.Score3xParticleFx.Play();
		this.AudioFx.PlayOneShot(this.Joker);
		// Makes the remote player's next processed letter worth triple.
		this.m_isTripleScoreNetworkPlayer = true;
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("Multiplayer_UseTripleScore"), this.Player2.Name));
		}
		else
		{
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("Multiplayer_UseTripleScore"), this.Player1.Name));
		}
	}
	/// <summary>
	/// Mirrors BtnGetJokerAction on the other device by crediting the remote seat's joker count.
	/// </summary>
	private void HandleOnNetworkPlayerGetExtraJoker()
	{
		this.JokerParticleFx.Play();
		this.AudioFx.PlayOneShot(this.Joker);
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			this.Player2.Joker++;
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("Multiplayer_GetExtraJoker"), this.Player2.Name));
		}
		else
		{
			this.Player1.Joker++;
			this.InfoPanel.DisplayMessage(string.Format(Localization.Get("Multiplayer_GetExtraJoker"), this.Player1.Name));
		}
	}
	private void HandleonNetworkPlayerFriendshipAccepted()
	{
		MessageBox messageBox = this.instantiateMessageBox();
		messageBox.ToggleSpinner = false;
		messageBox.ShowMessage(this, null, null, Localization.Get("GamePlay_friendship_request_accepted"));
	}
	private void HandleOnNetworkPlayerRequestFriendship(string invitationMessage)
	{
		MessageBox messageBox = this.instantiateMessageBox();
		messageBox.ToggleSpinner = false;
		messageBox.ShowMessage(this, "msgBox_accept_friendship_request", null, invitationMessage);
	}
	/// <summary>
	/// An "on" toggle means chat is visible; "off" mutes it and shows the muted indicator.
	/// </summary>
	private void toggleChatMute_OnToggleStateChanged(bool isOn)
	{
		if (isOn)
		{
			this.ChatMutedIndicatorSprite.gameObject.SetActive(false);
			this.isChatMuted = false;
		}
		else
		{
			this.ChatMutedIndicatorSprite.gameObject.SetActive(true);
			this.isChatMuted = true;
		}
	}
	/// <summary>
	/// The stats requested in initOnlineMode are the opponent's, so the rank goes to the remote
	/// seat.
	/// </summary>
	private void loginManager_PlayerStatsRecevied(GameSparksLoginManager.PlayerStats stats)
	{
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			this.Player2.RankSpriteName = stats.RankSpriteName;
		}
		else if (this.m_challengePlayerMode == ChallengePlayerMode.Challenger)
		{
			this.Player1.RankSpriteName = stats.RankSpriteName;
		}
	}
	/// <summary>
	/// Received chat is always shown under the remote seat's name.
	/// </summary>
	private void HandleOnChatMessageReceived(string messageText)
	{
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			this.updateChatView(GamePlay.ChatMessageFromMode.Player2, messageText);
		}
		else
		{
			this.updateChatView(GamePlay.ChatMessageFromMode.Player1, messageText);
		}
	}
	/// <summary>
	/// Both the confirm and the close callback go to the main menu.
	/// </summary>
	private void HandleOnNetworkLost()
	{
		MessageBox messageBox = this.instantiateMessageBox();
		messageBox.ToggleSpinner = false;
		messageBox.CharacterSpriteId = 1;
		messageBox.ShowMessage(this, "msgBox_networkLost", "msgBox_networkLost", Localization.Get("Multiplayer_Network_Lost"));
	}
	public void msgBox_networkLost()
	{
		Application.LoadLevel("MainMenuRound");
	}
	public void msgBox_accept_friendship_request()
	{
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			NetworkManager.AddFriend(PlayerPrefs.GetString(PrefKeys.CHALLANGER_USER_ID));
		}
		else if (this.m_challengePlayerMode == ChallengePlayerMode.Challenger)
		{
			NetworkManager.AddFriend(PlayerPrefs.GetString(PrefKeys.CHALLANGED_USER_ID));
		}
	}
	/// <summary>
	/// The opponent going offline is handled as the opponent leaving.
	/// </summary>
	private void HandleOnNetworPlayerOffline()
	{
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			this.terminateNetworkGame(this.Player2.UserId);
		}
		else if (this.m_challengePlayerMode == ChallengePlayerMode.Challenger)
		{
			this.terminateNetworkGame(this.Player1.UserId);
		}
	}
	/// <summary>
	/// The question names the opponent; confirming calls messagebox_positiveRequestFriend.
	/// </summary>
	public void BtnRequestFriendship()
	{
		MessageBox messageBox = this.instantiateMessageBox();
		string message = string.Empty;
		if (this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			message = string.Format(Localization.Get("GamePlay_request_friendship"), this.Player2.Name);
		}
		else if (this.m_challengePlayerMode == ChallengePlayerMode.Challenger)
		{
			message = string.Format(Localization.Get("GamePlay_request_friendship"), this.Player1.Name);
		}
		messageBox.ShowMessage(this, "messagebox_positiveRequestFriend", null, message);
	}
	/// <summary>
	/// The four listed modes ask for confirmation first; any other mode goes straight through the
	/// ad to the scene held in loadScene.
	/// </summary>
	public void BtnBackToMenu()
	{
		if (this.m_gameMode == GameMode.FacebookFriends || this.m_gameMode == GameMode.OnlineBot || this.m_gameMode == GameMode.OfflineComputer || this.m_gameMode == GameMode.OfflineMultiPlayer)
		{
			MessageBox messageBox = this.instantiateMessageBox();
			messageBox.CharacterSpriteId = 1;
			messageBox.ShowMessage(this, "messagebox_positive_terminate_game", "messagebox_close_terminate_game", Localization.Get("GamePlay_AskForTermimateGame"));
		}
		else
		{
			this.displayAdMobInter();
		}
	}
	/// <summary>
	/// In solving mode vowels are enabled with the Guess meaning, so every key is an answer letter
	/// checked by guessQuestion. The wheel is locked and the 30-second countdown starts.
	/// </summary>
	public void BtnGuessQuestion()
	{
		if (this.m_gameMode == GameMode.FacebookFriends)
		{
			this.m_networkManager.SendStartGuessingEvent();
		}
		this.Wheel.AllowSpin = false;
		Keyboard keyboardComponent = this.m_currentKeyboard.GetComponent<Keyboard>();
		keyboardComponent.DisplayVowelMode = Keyboard.DisplayVowelEnum.Guess;
		keyboardComponent.EnableVowels = true;
		this.QuestionPanel.WaitForAnswerLetter();
		this.CountdownTimer.StartCountdown(kGuessAnswerCountdownFrom);
	}
	/// <summary>
	/// With no joker the user only gets a message. Otherwise the keyboard switches to UseVowel
	/// mode; the wheel is locked only when no spin has just finished.
	/// </summary>
	public void BtnUseVowels()
	{
		if (this.m_currentPlayer.Joker == 0)
		{
			if (!this.m_isWheelSwipped)
			{
				this.toggleKeyboard(false);
			}
			this.instantiateMessageBox().Message = Localization.Get("GamePlay_CannotUseVowels");
		}
		else
		{
			Keyboard keyboardComponent = this.m_currentKeyboard.GetComponent<Keyboard>();
			keyboardComponent.DisplayVowelMode = Keyboard.DisplayVowelEnum.UseVowel;
			keyboardComponent.EnableVowels = true;
			if (!this.m_isWheelSwipped)
			{
				this.Wheel.AllowSpin = false;
			}
		}
	}
	/// <summary>
	/// Time stays frozen while the profile editor is open; profileEditor_OnEditorClosed sets it
	/// back to 1.
	/// </summary>
	public void BtnEditPlayer2Profile()
	{
		Time.timeScale = 0f;
		GameObject editorObject = NGUITools.AddChild(GameObject.Find("UI Root"), this.EditProfilePrefab);
		ProfileEditor profileEditor = editorObject.GetComponent<ProfileEditor>();
		profileEditor.PlayerName = this.Player2.Name;
		profileEditor.CurrentAvatar = this.Player2.AvatarName;
		profileEditor.OnProfileEditorClosedHandler += new ProfileEditor.OnProfileEditorClosed(this.profileEditor_OnEditorClosed);
	}
	/// <summary>
	/// An empty name keeps the current name. Choosing no avatar clears the picture and deletes the
	/// stored avatar key; otherwise the new avatar is shown and stored.
	/// </summary>
	private void profileEditor_OnEditorClosed(bool noAvatar, string avatarName, string playerName)
	{
		Time.timeScale = 1f;
		if (playerName != string.Empty)
		{
			this.Player2.Name = playerName;
			PlayerPrefs.SetString(PrefKeys.PLAYER2_DISPLAY_NAME, playerName);
		}
		if (noAvatar)
		{
			this.Player2.SetAvatar(string.Empty);
			this.Player2.AvatarSprite.gameObject.SetActive(false);
			PlayerPrefs.DeleteKey(PrefKeys.PLAYER2_AVATAR_NAME);
		}
		else
		{
			this.Player2.AvatarSprite.gameObject.SetActive(true);
			this.Player2.SetAvatar(avatarName);
			PlayerPrefs.SetString(PrefKeys.PLAYER2_AVATAR_NAME, avatarName);
		}
	}
	/// <summary>
	/// Costs 2 gems and credits the local seat: Player2 for a Challenger, Player1 otherwise. For
	/// example, 3 gems drops to 1 and the button is disabled.
	/// </summary>
	public void BtnGetJokerAction()
	{
		if (this.gems >= 2L)
		{
			this.JokerParticleFx.Play();
			this.AudioFx.PlayOneShot(this.Joker);
			if (this.m_gameMode == GameMode.FacebookFriends && this.m_challengePlayerMode == ChallengePlayerMode.Challenged)
			{
				this.Player1.Joker += 1;
			}
			else if (this.m_gameMode == GameMode.FacebookFriends && this.m_challengePlayerMode == ChallengePlayerMode.Challenger)
			{
				this.Player2.Joker++;
			}
			else
			{
				this.Player1.Joker += 1;
			}
			this.gems -= 2L;
			this.GemsLabel.text = this.gems.ToString();
			CurrencyManager.Instance.UpdateGemsBalance(false, 2L);
			if (this.gems < 2L)
			{
				this.BtnGetJoker.isEnabled = false;
			}
			if (this.m_gameMode == GameMode.FacebookFriends)
			{
				this.m_networkManager.SendGetExtraJoker();
			}
		}
	}
	/// <summary>
	/// Costs 1 gem. Setting the current player to Player2 first makes switchPlayers land on
	/// Player1, so Player1 gets a fresh turn with a new countdown.
	/// </summary>
	public void BtnUseRespinAction()
	{
		if (this.gems >= 1L)
		{
			this.RespinParticleFx.Play();
			this.AudioFx.PlayOneShot(this.Joker);
			this.gems -= 1L;
			this.GemsLabel.text = this.gems.ToString();
			CurrencyManager.Instance.UpdateGemsBalance(false, 1L);
			this.toggleKeyboard(false);
			this.m_currentPlayer = this.Player2;
			this.switchPlayers();
		}
	}
	/// <summary>
	/// Costs 2 gems. The panel picks the letter and it is scored as if typed. In friend matches the
	/// opponent is sent both the lucky-guess notice and the letter itself.
	/// </summary>
	public void BtnUseLuckyGuessAction()
	{
		if (this.gems >= 2L)
		{
			this.BtnUseLuckyGuess.isEnabled = false;
			string luckyLetter = this.QuestionPanel.GetLuckyLetter();
			DebugPanel.Log("Lucky Letter", luckyLetter);
			if (this.m_gameMode == GameMode.FacebookFriends)
			{
				this.m_networkManager.SendLuckyGuess();
				this.m_networkManager.SendGuessedLetterEvent(luckyLetter);
			}
			this.LuckyGuessParticleFx.Play();
			this.AudioFx.PlayOneShot(this.Joker);
			this.gems -= 2L;
			this.GemsLabel.text = this.gems.ToString();
			CurrencyManager.Instance.UpdateGemsBalance(false, 2L);
			this.toggleKeyboard(false);
			this.Wheel.AllowSpin = true;
			this.processLetter(luckyLetter);
		}
	}
	/// <summary>
	/// Costs 2 gems and sets m_isTripleScore, which the next letter uses up in processLetter; the
	/// opponent is told in friend matches.
	/// </summary>
	public void BtnUseTripleScoreAction()
	{
		if (this.gems >= 2L)
		{
			this.Score3xParticleFx.Play();
			this.AudioFx.PlayOneShot(this.Joker);
			this.gems -= 2L;
			this.GemsLabel.text = this.gems.ToString();
			CurrencyManager.Instance.UpdateGemsBalance(false, 2L);
			this.m_isTripleScore = true;
			this.BtnUseTripleScore.isEnabled = false;
			if (this.m_gameMode == GameMode.FacebookFriends)
			{
				this.m_networkManager.SendUsedTripleScore();
			}
		}
	}
	/// <summary>
	/// Updates the toggle sprites from the settings, then applies them to the audio sources, the
	/// wheel pin, the question panel and whichever keyboards are active.
	/// </summary>
	private void initSoundSettings()
	{
		if (SettingsManager.Instance.IsSoundOn)
		{
			this.ToggleSound.normalSprite = "btn_music_on";
		}
		else
		{
			this.ToggleSound.normalSprite = "btn_music_off";
		}
		if (SettingsManager.Instance.IsFxOn)
		{
			this.ToggleFx.normalSprite = "btn_soundfx_on";
		}
		else
		{
			this.ToggleFx.normalSprite = "btn_soundfx_off";
		}
		this.toggleSound();
		this.Wheel.Pin.toggleSound();
		this.QuestionPanel.toggleSound();
		if (this.Keyboard_TR.gameObject.activeSelf)
		{
			this.Keyboard_TR.gameObject.GetComponent<Keyboard>().ToggleSoundPlay(SettingsManager.Instance.IsFxOn);
		}
		if (this.Keyboard_EN.gameObject.activeSelf)
		{
			this.Keyboard_EN.gameObject.GetComponent<Keyboard>().ToggleSoundPlay(SettingsManager.Instance.IsFxOn);
		}
	}
	/// <summary>
	/// Flips and saves the setting, then reapplies all sound state through initSoundSettings.
	/// </summary>
	public void BtnToggleMusic()
	{
		SettingsManager.Instance.IsSoundOn = !SettingsManager.Instance.IsSoundOn;
		SettingsManager.Instance.saveSettings();
		this.initSoundSettings();
	}
	public void BtnToggleFx()
	{
		SettingsManager.Instance.IsFxOn = !SettingsManager.Instance.IsFxOn;
		SettingsManager.Instance.saveSettings();
		this.initSoundSettings();
	}
	/// <summary>
	/// toggleKeyboard shows the power-ups along with the keyboard, so they are hidden again after
	/// the solving mode is set up.
	/// </summary>
	public void BtnSolve()
	{
		this.toggleGuessAndUseWovelButtons(false);
		if (!this.m_currentKeyboard.gameObject.activeSelf)
		{
			this.toggleKeyboard(true);
		}
		this.BtnGuessQuestion();
		this.togglePowerUps(false);
	}
	/// <summary>
	/// The same order applies: the keyboard is shown first and the power-ups hidden last, so they
	/// cannot be used while a vowel is being chosen.
	/// </summary>
	public void BtnUseVowel()
	{
		this.Wheel.AllowSpin = false;
		this.toggleGuessAndUseWovelButtons(false);
		this.toggleKeyboard(true);
		this.BtnUseVowels();
		this.togglePowerUps(false);
	}
	/// <summary>
	/// Music is started with Play every time settings are applied while it is on; sound effects are
	/// enabled or disabled by the source's enabled flag.
	/// </summary>
	private void toggleSound()
	{
		if (SettingsManager.Instance.IsSoundOn)
		{
			this.AudioMusic.enabled = true;
			this.AudioMusic.Play();
		}
		else
		{
			this.AudioMusic.enabled = false;
		}
		if (SettingsManager.Instance.IsFxOn)
		{
			this.AudioFx.enabled = true;
		}
		else
		{
			this.AudioFx.enabled = false;
		}
	}
	/// <summary>
	/// Each call adds a new copy of the prefab under "UI Root" and returns the MessageBox component
	/// on its child named "MessageBox".
	/// </summary>
	private MessageBox instantiateMessageBox()
	{
		GameObject messageBoxRoot = NGUITools.AddChild(GameObject.Find("UI Root"), this.MessageBoxPrefab);
		return messageBoxRoot.transform.FindChild("MessageBox").gameObject.GetComponent<MessageBox>();
	}
	/// <summary>
	/// Loads the interstitial at the start of play so it may be ready at the end; its close event
	/// moves on to the scene in loadScene.
	/// </summary>
	private void initAdMobInter()
	{
		this.admobInterAd = new InterstitialAd("ca-app-pub-0000000000000000/0000000000");
		AdRequest request = new AdRequest.Builder().Build();
		this.admobInterAd.LoadAd(request);
		this.admobInterAd.AdClosed += new EventHandler<EventArgs>(this.admob_adClosed);
	}
	private void admob_adClosed(object sender, EventArgs e)
	{
		if (this.loadScene == GamePlay.LoadSceneMode.MenuScene)
		{
			Application.LoadLevel("MainMenuRound");
		}
		else if (this.loadScene == GamePlay.LoadSceneMode.GameoverOnlineScene)
		{
			Application.LoadLevel("GameOver");
		}
		else if (this.loadScene == GamePlay.LoadSceneMode.GameoverOfflineScene)
		{
			Application.LoadLevel("GameOverOffline");
		}
	}
	/// <summary>
	/// Without a loaded ad the scene loads at once. With ads removed the close handler is called
	/// directly. Only when an ad is loaded and ads are not removed is it shown, after setting the
	/// flag OnApplicationPause checks.
	/// </summary>
	private void displayAdMobInter()
	{
		if (!this.admobInterAd.IsLoaded())
		{
			if (this.loadScene == GamePlay.LoadSceneMode.MenuScene)
			{
				Application.LoadLevel("MainMenuRound");
			}
			else if (this.loadScene == GamePlay.LoadSceneMode.GameoverOnlineScene)
			{
				Application.LoadLevel("GameOver");
			}
			else if (this.loadScene == GamePlay.LoadSceneMode.GameoverOfflineScene)
			{
				Application.LoadLevel("GameOverOffline");
			}
		}
		else if (!Intro.AdsRemoved)
		{
			this.isAppPausedByAdMob = true;
			this.admobInterAd.Show();
		}
		else
		{
			this.admob_adClosed(this, null);
		}
	}
	/// <summary>
	/// Opens the system keyboard for chat; FixedUpdate reads the text when it is done.
	/// </summary>
	public void BtnSendMessage()
	{
		this.keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
		this.chatMessageSent = false;
	}
	/// <summary>
	/// Chooses the colour prefix and which player's name starts a chat line.
	/// </summary>
	private enum ChatMessageFromMode
	{
		Player1,
		Player2
	}
	/// <summary>
	/// Scene loaded after the ad: MenuScene loads "MainMenuRound", GameoverOnlineScene loads
	/// "GameOver" and GameoverOfflineScene loads "GameOverOffline".
	/// </summary>
	private enum LoadSceneMode
	{
		MenuScene,
		GameoverOnlineScene,
		GameoverOfflineScene
	}
}
