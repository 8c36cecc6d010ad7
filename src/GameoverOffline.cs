/*
 * Shows the result of an offline game and settles its rewards. Start decides win or loss by
 * comparing the two players' XP from ScoreManager and raises the stored level on a win. For a
 * computer game with GameSparks available, it also credits coins, gems for a win, achievement
 * progress and saved stats through the shared managers, whose events fill in the player totals.
 * FixedUpdate then counts the coin label up to the game's coins. The buttons replay, spending a
 * credit, or load other scenes; a rate-us prompt appears on every second game over until the
 * player rates.
 */
using GameSparks.Api.Requests;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;


public class GameoverOffline : MonoBehaviour
{
    public GoogleAnalyticsV4 googleAnalytics;
    public UIButton HeaderButton;
    public GameObject MessageBoxPrefab;

    public UILabel GameXPLabel;
    public UILabel PlayerXPLabel;
    public UILabel GameCoinsLabel;
    public UILabel PlayerCoinsLabel;
    public UILabel GameGemsLabel;
    public UILabel PlayerGemsLabel;

    public UILabel WinOrLooseLabel;
    public UILabel CurrentLevelLabel;
    public Transform NextLevel;
    public UILabel NextLevelLabel;

    public GameObject TransferMatchCreditsPrefab;
    public UILabel MatchCreditsLabel;
    public UI2DSprite MatchCreditsInfinity;

    public ParticleSystem WinFx;
    public AudioSource AudioFx; //Used to play Fx
    public AudioClip WinSoundFx;

    //Button Titles
    public UILabel BtnTitle;

    /// <summary>
    /// Static, so it counts game-over screens across scene loads for the rest of the session.
    /// </summary>
    private static int displayRateUsCounter = 0;
    private InterstitialAd admobInterAd;
    /// <summary>
    /// Game coins taken from Player1Score; the target of the count-up in FixedUpdate.
    /// </summary>
    private long m_gameCoins;
    private long m_currentCoinTickValue;
    private bool m_coinsSetValueTick = false;
    private bool m_isWinner = false;

    private AudioSource audio;

    void Start()
    {
        //rate us

        displayRateUsPopup();
        googleAnalytics.LogScreen("Gameover Offline");
        toggleSound();

        int gameXP = ScoreManager.Instance.Player1XP;

        m_gameCoins = ScoreManager.Instance.Player1Score;//Get Points from singleton
        // One gem per full 5000 coins: 12,300 coins give 2.
        int gameGems = (int)Mathf.Floor(m_gameCoins / 5000f);
        int level = PlayerPrefs.GetInt(PrefKeys.SIGNED_IN_LEVEL, 0);
        // Strictly greater, so a tie counts as a loss.
        if (gameXP > ScoreManager.Instance.Player2XP)
        {//I am win
            m_isWinner = true;
            WinOrLooseLabel.text = Localization.Get("GameOver_WinLooseTitle_Win");
            // Winning raises the stored level: with 4 stored, 5 is saved and the labels show 5 and
            // 6. A loss leaves 4 and hides the next-level display.
            level++;
            PlayerPrefs.SetInt(PrefKeys.SIGNED_IN_LEVEL, level);
            //Play Fx
            WinFx.Play();
            if (SettingsManager.Instance.IsFxOn)
            {
                AudioFx.PlayOneShot(WinSoundFx);
            }
            BtnTitle.text = Localization.Get("Offline_Gameover_NextLevel_win");
        }
        else
        {//I Lost
            WinOrLooseLabel.text = Localization.Get("GameOver_WinLooseTitle_Loose");
            BtnTitle.text = Localization.Get("Offline_Gameover_NextLevel_lost");
            NextLevel.gameObject.SetActive(false);
        }
        CurrentLevelLabel.text = level.ToString();
        NextLevelLabel.text = (level+1).ToString();
        if (PlayerPrefs.GetInt(PrefKeys.GAME_MODE) == (int)GameMode.OfflineComputer && Intro.IsGSAvailble)
        {

            // Subscribed only in this branch; OnDestroy removes them anyway, and removing a
            // handler that was never added changes nothing.
            AchievementManager.Instance.OnAchievementAccomplished += new AchievementManager.AchievementAccomplishedHandler(achievementManager_AchivementAccomplished);
            CurrencyManager.Instance.OnCurrenciesReceived += new CurrencyManager.PlayerCurrenciesReceivedHandler(currencyManager_CurrenciesUpdated);
            GameSparksLoginManager.Instance.OnPlayerStatsReceived += new GameSparksLoginManager.PlayerStatsReceivedHandler(gamesparksLoginManager_PlayerStatsReceived);

            GameXPLabel.text = gameXP.ToString();
            // Coins are credited whether the game was won or lost; gems only to a winner.
            CurrencyManager.Instance.UpdateCoinsBalance(true, m_gameCoins);

            if (m_isWinner)
            {
                CurrencyManager.Instance.UpdateGemsBalance(true, gameGems);
                AchievementManager.Instance.ProgressComputerMatchWin();
                m_isWinner = true;
            }


          
            // Saves the game's XP and coins; on success the leaderboard and the player's stats are
            // refreshed, and the handler subscribed above sets the XP label when stats arrive.
            new LogEventRequest_EVT_SAVE_PLAYER_STATS()
                .Set_xp(gameXP)
                .Set_point(m_gameCoins)
                .Send((response) =>
                 {
                     if (!response.HasErrors)
                     {

                         ScoreManager.Instance.UpdateLeaderboard();
                         GameSparksLoginManager.Instance.RequestUserStats(GameSparksLoginManager.userId);


                     }
                 });

        }
        // Starts the count-up for every outcome and game mode.
        m_coinsSetValueTick = true;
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
    /// <summary>
    /// Adds 100 per fixed step and clamps at the target. For 1,250 coins the label shows 100, 200 …
    /// 1,200, then 1,250 on the 13th step; 0 coins stop on the first step. A winner's gem label
    /// follows the running value, floor(value / 5000), while a loser's stays 0.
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
                int gameGems = (int)Mathf.Floor(m_currentCoinTickValue / 5000f);
                GameGemsLabel.text = gameGems.ToString();
            }else{
                GameGemsLabel.text = "0";
            }
        }
    }
    void OnDestroy()
    {
        // A new delegate for the same method and target removes the existing subscription.
        AchievementManager.Instance.OnAchievementAccomplished -= achievementManager_AchivementAccomplished;
        CurrencyManager.Instance.OnCurrenciesReceived -= new CurrencyManager.PlayerCurrenciesReceivedHandler(currencyManager_CurrenciesUpdated);
        GameSparksLoginManager.Instance.OnPlayerStatsReceived -= new GameSparksLoginManager.PlayerStatsReceivedHandler(gamesparksLoginManager_PlayerStatsReceived);
    }
    void achievementManager_AchivementAccomplished(string achievementMessage)
    {
        MessageBox messageBox = instantiateMessageBox();
        messageBox.Message = achievementMessage;
    }
    /// <summary>
    /// Keeps no reference and destroys no earlier box, so each achievement gets its own box.
    /// </summary>
    private MessageBox instantiateMessageBox()
    {
        GameObject GO_MessageBox = NGUITools.AddChild(GameObject.Find("UI Root"), MessageBoxPrefab);

        Transform t = GO_MessageBox.transform.FindChild("MessageBox");
        MessageBox messageBox = t.gameObject.GetComponent<MessageBox>();

        return messageBox;
    }

    public void BtnReplay()
    {
        // Credits are spent only when credits are not unlimited, and never drop below zero.
        if (!Intro.UnlimtedCredits)
        {
            //Reset Match Credits
            MainMenuV2.MatchCredits--;
            if (MainMenuV2.MatchCredits < 0)
            {
                MainMenuV2.MatchCredits = 0;
            }
            PlayerPrefs.SetInt(PrefKeys.MATCH_CREDITS, MainMenuV2.MatchCredits);
        }
        
        // Written first because startOfflineGame reads the mode back for analytics.
        PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int)GameMode.OfflineComputer);
        startOfflineGame();
    }
    private System.Collections.IEnumerator displayUnityAd()
    {
        // Polls once per frame until an ad is ready, then shows the default placement with an
        // empty result callback.
        while (!Advertisement.IsReady())
        {
            yield return null;
        }


        ShowOptions options = new ShowOptions();
        options.resultCallback = delegate (ShowResult result) { };
        Advertisement.Show(null, options);
    }
    private void startOfflineGame()
    {
        GameMode gameMode = (GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE);
        if (gameMode==GameMode.OfflineComputer) {
            googleAnalytics.LogScreen("Offline Computer");  
        } else if(gameMode==GameMode.OfflineMultiPlayer) {
             googleAnalytics.LogScreen("Offline Friend Match");  
        }    
        // Picks a new random category for each replay and saves it before the scene loads.
        int categoryIndex = QuestionManager.Instance.GetRandomCategoryIndex();
        PlayerPrefs.SetInt(PrefKeys.QUESTION_CATEGORY_INDEX, categoryIndex);
        PlayerPrefs.Save();
        SceneManager.LoadScene("GameScene"); 
    }
    public void BtnBackToMenu()
    {
        SceneManager.LoadScene("MainMenuRound");
    }
    private void toggleSound()
    {
        // The AudioSource on this object plays only when sound is on; otherwise it is disabled.
        audio = GetComponent<AudioSource>();
        if (SettingsManager.Instance.IsSoundOn)
        {
            audio.enabled = true;
            audio.Play();
        }
        else
        {
            audio.enabled = false;
        }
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
    void displayRateUsPopup()
    {
        
        // Skipped entirely once PLAYER_RATED_US is set; otherwise the prompt appears when the
        // counter is even, that is, on every second game over.
        int rateUs = PlayerPrefs.GetInt(PrefKeys.PLAYER_RATED_US);
        if (rateUs==0)
        {
            displayRateUsCounter++;
            if (displayRateUsCounter%2==0)
            {
                string message = Localization.Get("Menu_RateUs");
                // The string matches the name of messagebox_okay_rateUs below.
                instantiateMessageBox().ShowMessage(this, "messagebox_okay_rateUs", null, message);
            }
            
        }
    }
    public void messagebox_okay_rateUs()
    {
        string url = String.Empty;
        url = "https://play.google.com/store/apps/details?id=com.lorlevo.carkifelek.en";
        
        // Marked as rated before the store page opens, so the prompt stops from the next game over
        // on.
        PlayerPrefs.SetInt(PrefKeys.PLAYER_RATED_US, 1);
        Application.OpenURL(url);
    }
}
