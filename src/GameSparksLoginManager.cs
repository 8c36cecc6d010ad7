/*
 * A singleton that connects Facebook login to GameSparks and loads player stats. FacebookLogin
 * walks a chain: initialize the SDK (passing itself as the init callback), log in with read
 * permissions, then exchange the Facebook access token through FacebookConnectRequest, reporting
 * outcomes through events. RequestUserStats chains the stats event into an XP leaderboard lookup
 * for the player, assembles a PlayerStats value and raises OnPlayerStatsReceived.
 * getRankSpriteName and getRank share one set of XP bands. The static userId, facebookId and
 * displayName fields hold session identity that other classes read.
 */
using UnityEngine;
using System.Collections;
using GameSparks.Api.Requests;
using Facebook.Unity;
using System.Collections.Generic;
using System.Linq;
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Facebook.MiniJSON;


public class GameSparksLoginManager
{
   

    /// <summary>
    /// Created once during type initialization; the private constructor leaves Instance as the only
    /// way to reach it.
    /// </summary>
    private static readonly GameSparksLoginManager _instance = new GameSparksLoginManager();

    [HideInInspector]
    public static string userId = string.Empty;
    [HideInInspector]
    public static string facebookId = string.Empty;
    [HideInInspector]
    public static string displayName = string.Empty;
   

    public delegate void FacebookLoggedInHandler();
    public delegate void FacebookLoggedOutHandler();
    public delegate void FacebookLoginErrorHandler(string errMessage);
    public delegate void FacebookUserInfoReceivedHandler(string displayName, string userId, string fbId);
    public delegate void PlayerStatsReceivedHandler(PlayerStats stats);

    /// <summary>
    /// PlayerStats is a value type. In RequestUserStats the local is captured by the nested lambda,
    /// so the leaderboard callback fills the same variable it later passes to the event.
    /// </summary>
    public struct PlayerStats
    {
        public long Experience;
        public long Points;
        public long Win;
        public long Loose;
        public long LeaderboardLine;
        public string RankSpriteName;
        public int Rank;
    }

    public event FacebookUserInfoReceivedHandler OnFacebookUserInfoReceived;

	// Private Constructor
	private GameSparksLoginManager () {
        init();
    }

    public static GameSparksLoginManager Instance {
		get {
			return _instance;
		}
	}

	private void init() {

    }

	/// <summary>
	/// The readonly static field is assigned during type initialization and never reassigned, so
	/// this returns true whenever it can be read.
	/// </summary>
	public static bool isActive { get { return _instance != null; } }

    public event FacebookLoggedInHandler OnFacebookLoggedIn;
    public void FacebookLogin()
    {
        if (!FB.IsInitialized)
        {
            // FacebookLogin itself is the init-complete callback, so after initialization the
            // method runs again and moves on to the login branch.
            FB.Init(FacebookLogin);
        }
        else if(!FB.IsLoggedIn)
        {
            // Requests public_profile, user_friends and user_birthday, then passes the result to
            // GameSparkLogin.
            FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends", "user_birthday" }, delegate(ILoginResult result)
            {
                GameSparkLogin(result);
            });
        }
        else
        {
            requestGameSparksFBConnect();
        }
    }

    /// <summary>
    /// Ignores the result's contents and checks only FB.IsLoggedIn. If the login was cancelled or
    /// failed, nothing further happens and no error event fires.
    /// </summary>
    public void GameSparkLogin(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            requestGameSparksFBConnect();
        }
    }

    public event FacebookLoginErrorHandler OnFacebookLoginError;
    private void requestGameSparksFBConnect(){
        Debug.Log("Game Sparks: Request FacebookConnect");
        // The current Facebook access token is sent, and SetDoNotLinkToCurrentPlayer(false) links
        // the Facebook account to the current GameSparks player.
        string fbToken = AccessToken.CurrentAccessToken.TokenString;
        new FacebookConnectRequest().SetAccessToken(fbToken).SetDoNotLinkToCurrentPlayer(false).Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.Log("Error connecting with facebook:");
                string error = response.Errors.JSON;
                Debug.Log("FBConnectError:" + error);
                // Subscribers receive an empty string; the error JSON only goes to the log.
                if (OnFacebookLoginError != null)
                    OnFacebookLoginError.Invoke(string.Empty);
            }
            else
            {

                Debug.Log("GameSparks Facebook Login Successfull");
                if (OnFacebookLoggedIn != null)
                    OnFacebookLoggedIn.Invoke();
            }
        });
    }


    public event FacebookLoggedOutHandler OnFacebookLoggedOut;
    public void RequestFBLogOut()
    {
        FB.LogOut();
        // Only facebookId and displayName are cleared; userId keeps its value after logout.
        facebookId = string.Empty;
        displayName = string.Empty;
        if (OnFacebookLoggedOut != null)
            OnFacebookLoggedOut.Invoke();
    }

    public event PlayerStatsReceivedHandler OnPlayerStatsReceived;
    /// <summary>
    /// The parameter shadows the static userId and is used only for the leaderboard lookup. The
    /// stats event request itself sends no player argument.
    /// </summary>
    public void RequestUserStats(string userId)
    {
        new LogEventRequest_GET_PLAYER_STATS()
            .Send((response) =>
                {
                    if (response.HasErrors)
                    {
                        Debug.LogException(new System.Exception("Game Sparks Error: Error Requesting User Stats"));
                    }
                    else
                    {
                        // All further work is gated on a subscriber: with none, the XP preference
                        // is not saved and the leaderboard is not queried.
                        if (OnPlayerStatsReceived != null)
                        {
                            GSData scriptData = response.ScriptData.GetGSData("stats");
                            // xp and point must be present, since Value throws on a missing entry.
                            // Missing win or lost counts default to 0.
                            int xp = scriptData.GetInt("xp").Value;
                            int points = scriptData.GetInt("point").Value;
                            int win = !scriptData.GetInt("win").HasValue ? 0 : scriptData.GetInt("win").Value;
                            int loose = !scriptData.GetInt("lost").HasValue ? 0 : scriptData.GetInt("lost").Value;
                           
                            PlayerStats playerStats = new PlayerStats();
                            playerStats.Experience = xp;
                            playerStats.Points = points;
                            playerStats.Win = win;
                            playerStats.Loose = loose;

                            PlayerPrefs.SetInt(PrefKeys.SIGNED_IN_XP, xp);

                            // Load XPLeaderboard List
                            List<string> leaderboard = new List<string>();
                            // The leaderboard name is built from the language code; for example, a
                            // code of en gives XP_Leaderboard_en, which is also the key read back
                            // below.
                            leaderboard.Add("XP_Leaderboard_" + SettingsManager.Instance.LanguageCode);
                            
                            new LeaderboardsEntriesRequest().SetPlayer(userId).SetLeaderboards(leaderboard).Send((response2) =>
                            {
                                try
                                {
                                    // The raw JSON is parsed with MiniJSON, and the resulting
                                    // dictionary is keyed by leaderboard name.
                                    IDictionary data = Json.Deserialize(response2.JSONString) as IDictionary;
                                    
                                    DebugPanel.Log("Leaderboard Entry", response2.JSONString);
                                    List<object> xpLeaderboard = data["XP_Leaderboard_"+SettingsManager.Instance.LanguageCode] as List<object>;
                                    IDictionary first = xpLeaderboard.FirstOrDefault() as IDictionary;

                                    if (first != null)
                                    {
                                        object rank = first["rank"];
                                        // MiniJSON parses JSON integers as long, so the boxed rank
                                        // unboxes directly to long.
                                        playerStats.LeaderboardLine = (long)rank;                                       
                                    }
                                    else
                                    {
                                        playerStats.LeaderboardLine = 0;
                                    }
                                }
                                catch (Exception)
                                {
                                    playerStats.LeaderboardLine = 0;
                                }
                                finally
                                {
                                    // The finally block ensures rank data is filled and the event
                                    // fires exactly once for each leaderboard response, whether
                                    // parsing succeeded or not.
                                    playerStats.RankSpriteName = getRankSpriteName(xp);
                                    playerStats.Rank = getRank(xp);
                                    OnPlayerStatsReceived(playerStats);
                                }                               
                            });            
                        }
                    }
                });
    }

    /// <summary>
    /// Maps XP to a sprite name by upper-inclusive bands. For example, 1500 gives rank_1, 1501
    /// gives rank_2, 3000 gives rank_3 and 12000 gives rank_7, while negative XP falls through to
    /// an empty string.
    /// </summary>
    public string  getRankSpriteName(long xp){
        string name = "rank";

        if ( xp >= 0 && xp <= 1500)
        {           
            return name + "_1";
        }
        else if ( xp > 1500 && xp <= 2500)
        {
            return name + "_2";
        }
        else if (xp > 2500 && xp <= 3500)
        {
            return name + "_3";
        }
        else if (xp > 3500 && xp <= 5000)
        {
            return name + "_4";
        }
        else if (xp > 5000 && xp <= 7000)
        {
            return name + "_5";
        }
        else if (xp > 7000 && xp <= 10000)
        {
            return name + "_6";
        }
        else if (xp > 10000)
        {
            return name + "_7";
        }
        
        return string.Empty;
    }

    /// <summary>
    /// Uses the same bands as getRankSpriteName, so the number always matches the sprite suffix.
    /// For example, 5000 gives 4 and 5001 gives 5, while negative XP returns 0.
    /// </summary>
    public int getRank(long xp)
    {
        if (xp >= 0 && xp <= 1500)
        {
            return 1;
        }
        else if (xp > 1500 && xp <= 2500)
        {
            return 2;
        }
        else if (xp > 2500 && xp <= 3500)
        {
            return 3;
        }
        else if (xp > 3500 && xp <= 5000)
        {
            return 4;
        }
        else if (xp > 5000 && xp <= 7000)
        {
            return 5;
        }
        else if (xp > 7000 && xp <= 10000)
        {
            return 6;
        }
        else if (xp > 10000)
        {
            return 7;
        }

        return 0;
    }



}
