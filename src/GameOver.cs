/*
 * Runs the results screen shown after a two-player network match. Start calls updateView, which
 * reads the outcome from ScoreManager and PlayerPrefs, credits coins, and on a win also gems. It
 * progresses achievements, sets the win/lose title and the winner and loser names, and sends the
 * player's XP and points to GameSparks. FixedUpdate then counts the coin and gem labels up to the
 * awarded amounts, while manager events refresh the player's totals. Start subscribes three
 * manager events, which OnDestroy removes, and the remaining methods handle buttons, message boxes
 * and ads.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
{
    public GoogleAnalyticsV4 googleAnalytics;

    public UILabel GameXPLabel;
    public UILabel PlayerXPLabel;
    public UILabel GameCoinsLabel;
    public UILabel PlayerCoinsLabel;
    public UILabel GameGemsLabel;
    public UILabel PlayerGemsLabel;
    public UILabel WinLooseTitleLabel;
    public UILabel CurrentLevelLabel;
    public Transform BtnFBShare;
    public UIButton HeaderButton;

    public UILabel MatchCreditsLabel;
    public UI2DSprite MatchCreditsInfinity;

    public GameObject TransferMatchCreditsPrefab;
    public GameObject MessageBoxPrefab;

    public ParticleSystem WinFx;
    public AudioSource AudioFx;
    public AudioClip WinSoundFx;

    /// <summary>
    /// Static, so the count outlives scene reloads for the life of the process; it counts how often
    /// this screen opened while the player had not rated.
    /// </summary>
    private static int displayRateUsCounter = 0;


    private InterstitialAd admobInterAd;
    private String winner;
    private String looser;

    /// <summary>
    /// Coins won in this match and the target of the label count-up; it stays 0 when updateView
    /// takes none of its branches.
    /// </summary>
    private long m_gameCoins;
    /// <summary>
    /// The value the coin label currently shows, raised by 100 per fixed step until it reaches
    /// m_gameCoins.
    /// </summary>
    private long m_currentCoinTickValue;
    /// <summary>
    /// Set at the end of updateView and cleared by FixedUpdate once the count-up reaches its
    /// target.
    /// </summary>
    private bool m_coinsSetValueTick;
    /// <summary>
    /// Set only in the win branches of updateView; while it is false the gem label stays at "0"
    /// during the count-up.
    /// </summary>
    private bool m_isWinner;
    private bool m_isRandomMatch;

    void Start()
    {
        // Only a stored 1 counts as a random match, and a missing key reads as 0, so it counts as
        // not random.
        m_isRandomMatch = PlayerPrefs.GetInt(PrefKeys.IS_MULTIPLAYER_MATCH_RANDOM) == 1 ? true : false;

        MatchCreditsLabel.text = MainMenuV2.MatchCredits.ToString();
        // With unlimited credits the number is swapped for the infinity sprite; updateView repeats
        // the swap after adding a credit.
        if (Intro.UnlimtedCredits)
        {
            MatchCreditsLabel.gameObject.SetActive(false);
            MatchCreditsInfinity.gameObject.SetActive(true);
        }
        
        // Starts the ad coroutine on every visit to this screen; it waits until an ad is ready.
        StartCoroutine(displayUnityAd());
        displayRateUsPopup();

        googleAnalytics.LogScreen("Gameover Network");

        // These three handlers are subscribed here, the achievement one before updateView
        // progresses achievements. OnDestroy removes all three.
        AchievementManager.Instance.OnAchievementAccomplished += achievement_OnAchievementAccomplished;
        updateView();
        toggleSound();
        // Sharing needs an active Facebook session, so the share button is hidden without one.
        if (!Facebook.Unity.FB.IsLoggedIn)
            BtnFBShare.gameObject.SetActive(false);

        CurrencyManager.Instance.OnCurrenciesReceived += currencyManager_CurrenciesUpdated;
        GameSparksLoginManager.Instance.OnPlayerStatsReceived += gamesparksLoginManager_PlayerStatsReceived;
    }



    /// <summary>
    /// Prompts on every second visit while the rated flag is 0: the first visit raises the counter
    /// to 1 and shows nothing, the second raises it to 2 and shows the box.
    /// </summary>
    private void displayRateUsPopup()
    {
        int ratedUs = PlayerPrefs.GetInt(PrefKeys.PLAYER_RATED_US);
        if (ratedUs == 0)
        {
            displayRateUsCounter++;
            if (displayRateUsCounter % 2 == 0)
            {
                string description = Localization.Get("Menu_RateUs");
                instantiateMessageBox().ShowMessage(this, "messagebox_okay_rateUs", null, description);
            }
        }
    }

    /// <summary>
    /// Called through the name string passed to ShowMessage, so renaming it breaks the popup's okay
    /// button. Storing 1 stops further prompts, because displayRateUsPopup only prompts while the
    /// flag is 0.
    /// </summary>
    public void messagebox_okay_rateUs()
    {
        string Url;
        Url = "https://play.google.com/store/apps/details?id=com.lorlevo.carkifelek.en";

        PlayerPrefs.SetInt(PrefKeys.PLAYER_RATED_US, 1);
        Application.OpenURL(Url);
    }

    void OnDestroy()
    {
        AchievementManager.Instance.OnAchievementAccomplished -= achievement_OnAchievementAccomplished;
        CurrencyManager.Instance.OnCurrenciesReceived -= currencyManager_CurrenciesUpdated;
        GameSparksLoginManager.Instance.OnPlayerStatsReceived -= gamesparksLoginManager_PlayerStatsReceived;
    }

    /// <summary>
    /// Every accomplished achievement opens its own message box showing that achievement's text.
    /// </summary>
    void achievement_OnAchievementAccomplished(string achievementMessage)
    {
        MessageBox message = instantiateMessageBox();
        message.Message = achievementMessage;
    }



    /// <summary>
    /// Builds the share post from the winner and looser names that updateView set, with the winner
    /// passed twice to the format string. If updateView assigned neither name, both are null here.
    /// </summary>
    public void BtnFacebookPos()
    {
        string title = Localization.Get("Facebook_Share_Title");
        string caption = Localization.Get("Facebook_Post_Caption");
        string description = String.Format(Localization.Get("Facebook_Post_Description"), winner, looser, winner);

        DebugPanel.Log("FB Share Text", description);

        string fbImageUrl = string.Empty;
        // Turkish players get one share image and all other languages get the other.
        if (SettingsManager.Instance.Language == SettingsManager.LanguageType.TR)
            fbImageUrl = "http://i.imgur.com/6DK5wuG.jpg"; 
        else
            fbImageUrl = "http://i.imgur.com/jbkkTKm.jpg";

        Facebook.Unity.FB.FeedShare(
          string.Empty,
          new Uri("http://www.lorlevo.com"),
          title,
          caption,
          description,
          new Uri(fbImageUrl),
          string.Empty,
          HandleResult
          );
    } 

    /// <summary>
    /// Checked in order error, then cancel, then success, so a result with an error is never logged
    /// as a success. A result with no error, no cancel and an empty raw result logs nothing.
    /// </summary>
    protected void HandleResult(Facebook.Unity.IResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            DebugPanel.Log("FBFeed", result.Error);
        }
        else if (result.Cancelled)
        {
            DebugPanel.Log("FBFeed Cancel", result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            DebugPanel.Log("FBFeed Success", result.RawResult);
        }
    }

    void initAdMobInter()
    {
        admobInterAd = new InterstitialAd("ca-app-pub-0000000000000000/0000000000");
        AdRequest request = new AdRequest.Builder().Build();
        admobInterAd.LoadAd(request);
    }

    System.Collections.IEnumerator displayAdMobInter()
    {
        while (!admobInterAd.IsLoaded())
        {
            yield return null;
        }

        admobInterAd.Show();
    }

    /// <summary>
    /// Polls once per frame until the Unity Ads SDK reports ready, then shows the default placement
    /// (null). The empty callback means the ad's outcome is ignored.
    /// </summary>
    System.Collections.IEnumerator displayUnityAd()
    {
        while (!Advertisement.IsReady())
        {
            yield return null;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = result => { };
        Advertisement.Show(null, options);
    }

    void gamesparksLoginManager_PlayerStatsReceived(GameSparksLoginManager.PlayerStats stats)
    {
        PlayerXPLabel.text = stats.Experience.ToString();
    }

    void currencyManager_CurrenciesUpdated(long coins, long gems)
    {
        PlayerCoinsLabel.text = coins.ToString();
        PlayerGemsLabel.text = gems.ToString();
    }

    void achievementManager_AchivementAccomplished(string achievementMessage)
    {
        MessageBox message = instantiateMessageBox();
        message.CharacterSpriteId = 4;
        message.ToggleButtons = false;
        message.Message = achievementMessage;
    }

    /// <summary>
    /// The local player is Player1 in Challenged mode and Player2 in Challenger mode. Each mode is
    /// skipped entirely when the local player terminated the game, and any other mode also skips
    /// both branches. In those cases no coins are shown, though the count-up flag is still set at
    /// the end.
    /// </summary>
    private void updateView()
    {
        ChallengePlayerMode challengeMode = (ChallengePlayerMode)PlayerPrefs.GetInt(PrefKeys.CHALLENGE_PLAYER_MODE);

        Debug.Log("Challenge Mode:" + challengeMode);
        if (challengeMode == ChallengePlayerMode.Challenged)
        {
            if (!ScoreManager.Instance.Player1TerminatedGame)
            {
                int challengedXP = ScoreManager.Instance.Player1XP;
                m_gameCoins = ScoreManager.Instance.Player1Score;
                // One gem per full 5000 coins, for example 12,345 coins gives floor(2.469) = 2
                // gems.
                int challengedGems = (int)Mathf.Floor(m_gameCoins / 5000f);
                int playerLastLevel = PlayerPrefs.GetInt(PrefKeys.SIGNED_IN_LEVEL, 0);

                GameXPLabel.text = challengedXP.ToString();

                // Coins are credited before the outcome is decided, so losers keep their match
                // coins too.
                CurrencyManager.Instance.UpdateCoinsBalance(true, m_gameCoins);
                AchievementManager.Instance.ProgressNetworkMatchPlay();

                // An opponent who terminated counts as a loss for them regardless of XP. A random
                // match then gives back a match credit, but ProgressNetworkMatchWin is not called
                // in this branch.
                if (ScoreManager.Instance.Player2TerminatedGame)
                {
                    WinLooseTitleLabel.text = Localization.Get("GameOver_WinLooseTitle_Win");
                    winner = PlayerPrefs.GetString(PrefKeys.CHALLANGED_DISPLAY_NAME);
                    looser = PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME);

                    CurrencyManager.Instance.UpdateGemsBalance(true, challengedGems);
                    m_isWinner = true;

                    WinFx.Play();

                    if (SettingsManager.Instance.IsFxOn)
                        AudioFx.PlayOneShot(WinSoundFx);

                    if (m_isRandomMatch)
                    {
                        MainMenuV2.MatchCredits++;
                        MatchCreditsLabel.text = MainMenuV2.MatchCredits.ToString();

                        if (Intro.UnlimtedCredits)
                        {
                            MatchCreditsLabel.gameObject.SetActive(false);
                            MatchCreditsInfinity.gameObject.SetActive(true);

                        }
                    }
                }
                else if (ScoreManager.Instance.Player1XP > ScoreManager.Instance.Player2XP)
                {
                    WinLooseTitleLabel.text = Localization.Get("GameOver_WinLooseTitle_Win");
                    winner = PlayerPrefs.GetString(PrefKeys.CHALLANGED_DISPLAY_NAME);
                    looser = PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME);

                    AchievementManager.Instance.ProgressNetworkMatchWin();
                    CurrencyManager.Instance.UpdateGemsBalance(true, challengedGems);
                    m_isWinner = true;

                    WinFx.Play();

                    if (SettingsManager.Instance.IsFxOn)
                        AudioFx.PlayOneShot(WinSoundFx);
                }
                else
                {
                    WinLooseTitleLabel.text = Localization.Get("GameOver_WinLooseTitle_Loose");
                    looser = PlayerPrefs.GetString(PrefKeys.CHALLANGED_DISPLAY_NAME);
                    winner = PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME);
                }

                // Saves this match's XP and coins to GameSparks. The callback only logs an error
                // and still refreshes the leaderboard and requests the user's stats.
                new GameSparks.Api.Requests.LogEventRequest_EVT_SAVE_PLAYER_STATS()
                  .Set_xp(challengedXP)
                  .Set_point(m_gameCoins)
                  .Send((response) =>
                  {

                      if (response.HasErrors)
                      {
                          Debug.Log("Game Sparks Error - Could not save user stats");
                      }
                      ScoreManager.Instance.UpdateLeaderboard();
                      GameSparksLoginManager.Instance.RequestUserStats(GameSparksLoginManager.userId);
                  });
            }
        }
        else if (challengeMode == ChallengePlayerMode.Challenger && !ScoreManager.Instance.Player2TerminatedGame)
        {
            // Same flow as the Challenged branch, with the roles of Player1 and Player2 swapped.
            int challengerXP = ScoreManager.Instance.Player2XP;
            m_gameCoins = ScoreManager.Instance.Player2Score;
            int challengerGems = (int)Mathf.Floor(m_gameCoins / 5000f);
            int playerLastLevel = PlayerPrefs.GetInt(PrefKeys.SIGNED_IN_LEVEL, 0);

            GameXPLabel.text = challengerXP.ToString();

            CurrencyManager.Instance.UpdateCoinsBalance(true, m_gameCoins);
            AchievementManager.Instance.ProgressNetworkMatchPlay();

            if (ScoreManager.Instance.Player1TerminatedGame)
            {
                WinLooseTitleLabel.text = Localization.Get("GameOver_WinLooseTitle_Win");
                winner = PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME);
                looser = PlayerPrefs.GetString(PrefKeys.CHALLANGED_DISPLAY_NAME);

                CurrencyManager.Instance.UpdateGemsBalance(true, challengerGems);
                m_isWinner = true;

                WinFx.Play();

                if (SettingsManager.Instance.IsFxOn)
                    AudioFx.PlayOneShot(WinSoundFx);

                if (m_isRandomMatch)
                {
                    MainMenuV2.MatchCredits++;
                    MatchCreditsLabel.text = MainMenuV2.MatchCredits.ToString();

                    if (Intro.UnlimtedCredits)
                    {
                        MatchCreditsLabel.gameObject.SetActive(false);
                        MatchCreditsInfinity.gameObject.SetActive(true);

                    }
                }
            }
            else if (ScoreManager.Instance.Player2XP > ScoreManager.Instance.Player1XP)
            {
                WinLooseTitleLabel.text = Localization.Get("GameOver_WinLooseTitle_Win");
                winner = PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME);
                looser = PlayerPrefs.GetString(PrefKeys.CHALLANGED_DISPLAY_NAME);

                AchievementManager.Instance.ProgressNetworkMatchWin();
                CurrencyManager.Instance.UpdateGemsBalance(true, challengerGems);
                m_isWinner = true;

                WinFx.Play();

                if (SettingsManager.Instance.IsFxOn)
                    AudioFx.PlayOneShot(WinSoundFx);
            }
            else
            {
                WinLooseTitleLabel.text = Localization.Get("GameOver_WinLooseTitle_Loose");
                looser = PlayerPrefs.GetString(PrefKeys.CHALLANGER_DISPLAY_NAME);
                winner = PlayerPrefs.GetString(PrefKeys.CHALLANGED_DISPLAY_NAME);
            }

            new GameSparks.Api.Requests.LogEventRequest_EVT_SAVE_PLAYER_STATS()
              .Set_xp(challengerXP)
              .Set_point(m_gameCoins)
              .Send((response) =>
              {

                  if (response.HasErrors)
                  {
                      Debug.Log("Game Sparks Error - Could not save user stats");
                  }
                  ScoreManager.Instance.UpdateLeaderboard();
                  GameSparksLoginManager.Instance.RequestUserStats(GameSparksLoginManager.userId);
              });
        }

        // Starts the coin count-up in FixedUpdate whichever branch ran.
        m_coinsSetValueTick = true;
    }

    /// <summary>
    /// Counts up at a fixed rate. For 12,345 coins, step 123 shows 12,300; step 124 reaches 12,400,
    /// which is clamped to 12,345 and stops the count-up.
    /// </summary>
    void FixedUpdate()
    {
        if (m_coinsSetValueTick)
        {
            m_currentCoinTickValue += 100;
            if (m_currentCoinTickValue >= m_gameCoins)
            {
                m_currentCoinTickValue = m_gameCoins;
                m_coinsSetValueTick = false;
            }

            GameCoinsLabel.text = m_currentCoinTickValue.ToString();

            if (m_isWinner)
            {
                // Gems follow the ticking coin value, so the label ends at the same floor(coins /
                // 5000) that was awarded.
                int GemsWin = (int)Mathf.Floor(m_currentCoinTickValue / 5000f);
                GameGemsLabel.text = GemsWin.ToString();
            }
            else
                GameGemsLabel.text = "0";
        }
    }

    public void BtnBackToMenu()
    {
        SceneManager.LoadScene("MainMenuRound");
    }

    /// <summary>
    /// Needs an AudioSource on this same object; when sound is on it is enabled and restarted,
    /// otherwise it is disabled.
    /// </summary>
    private void toggleSound()
    {
        AudioSource audio = GetComponent<AudioSource>();
        if (SettingsManager.Instance.IsSoundOn)
        {
            audio.enabled = true;
            audio.Play();
        }
        else
            audio.enabled = false;
    }

    /// <summary>
    /// Matchmaking uses the signed-in username and hands this screen's analytics tracker to the
    /// match manager. If GameSparks is unavailable, a message box is shown instead.
    /// </summary>
    public void BtnPlayOnline()
    {
        if (Intro.IsGSAvailble)
        {
            GameSparksMatchManager.Instance.StartFindMatchRequest(PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME));

            GameSparksMatchManager.Instance.googleAnalytics = googleAnalytics;
        }
        else
        {
            MessageBox message = instantiateMessageBox();
            message.Message = Localization.Get("Menu_GS_Not_Availble");
        }
    }


    /// <summary>
    /// Unlimited credits always pass. Only a count of exactly zero opens the transfer dialog and
    /// returns false; any other count returns true.
    /// </summary>
    public bool IsMatchCreditsAvailable()
    {
        if (Intro.UnlimtedCredits)
            return true;

        if (MainMenuV2.MatchCredits == 0)
        {
            GameObject transferMatchCreditsObject = NGUITools.AddChild(GameObject.Find("UI Root"), TransferMatchCreditsPrefab);
            TransferMatchCredits transferCredits = transferMatchCreditsObject.GetComponent<TransferMatchCredits>();
            // When the dialog reports a transfer, the credits label is refreshed from PlayerPrefs.
            transferCredits.OnMatchCreditsTransfered += transferCredits_OnCreditsTransfered;
            return false;
        }

        return true;
    }

    void transferCredits_OnCreditsTransfered()
    {
        // Reads the stored pref value rather than MainMenuV2.MatchCredits.
        MatchCreditsLabel.text = PlayerPrefs.GetInt(PrefKeys.MATCH_CREDITS).ToString();
    }

    public void BtnAchievements()
    {
        SceneManager.LoadScene("Achievements");
    }

    public void BtnShop()
    {
        SceneManager.LoadScene("Shop");
    }

    public void BtnStore()
    {
        SceneManager.LoadScene("Store");
    }

    /// <summary>
    /// Each call adds a new copy of the prefab under the object named "UI Root". It returns the
    /// MessageBox component found on the copy's child named "MessageBox".
    /// </summary>
    private MessageBox instantiateMessageBox()
    {
        GameObject messageBoxObject = NGUITools.AddChild(GameObject.Find("UI Root"), MessageBoxPrefab);
        MessageBox message = messageBoxObject.transform.FindChild("MessageBox").gameObject.GetComponent<MessageBox>(); ;
        return message;
    }
}
