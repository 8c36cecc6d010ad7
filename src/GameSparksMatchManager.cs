/*
 * Runs automatic matchmaking against the GameSparks service and falls back to a local bot game
 * when no opponent is found. Start claims a persistent singleton and, in auto-match mode, sends
 * the first search. StartFindMatchRequest keeps searches from overlapping and calls findMatch,
 * whose response callback either stores both players' roles and the match data in PlayerPrefs or
 * hands off to handleOnFindMatchError. That error path retries or, after a random number of
 * failures, calls startGameOnlineBot, which may import questions first and then re-enter through
 * HandleOnImportQuestions_Bot. Each successful path shows a message box whose closing loads
 * GameScene.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Linq;
using UnityEngine.SceneManagement;

public class GameSparksMatchManager : MonoBehaviour {
    #region Singleton
    /// <summary>
    /// Set only by the first instance's Start, so Instance returns null until that Start has run.
    /// </summary>
    private static GameSparksMatchManager _instance;
    public static GameSparksMatchManager Instance
    {
        get
        {
            return _instance;
        }
    }
    public GoogleAnalyticsV4 googleAnalytics;
    /// <summary>
    /// Name handed to StartFindMatchRequest; retries reuse it, and a bot game writes it back as
    /// PLAYER1_DISPLAY_NAME.
    /// </summary>
    private string player1DisplayName;
    public GameObject MessageBoxPrefab;
    /// <summary>
    /// The one message box this manager keeps a reference to; every new box destroys the previous
    /// one first.
    /// </summary>
    private GameObject GO_MessageBox;

    /// <summary>
    /// Stored XP, sent as the matchmaking skill value.
    /// </summary>
    private int m_playerXp;
    /// <summary>
    /// Number of failed searches allowed in auto-match mode before a bot game starts; drawn once in
    /// Start from 2 to 5, because the int overload of Random.Range excludes its upper bound.
    /// </summary>
    private int m_activateBotCheck;
    /// <summary>
    /// Failed searches since the last bot start; reset to 0 once it reaches m_activateBotCheck.
    /// </summary>
    private int m_activateBotCheckCounter;
    private bool m_checking; //If we currently check for the users
    /// <summary>
    /// Set when the search dialog is closed; a late success is then dropped, and a failure no
    /// longer starts a bot game.
    /// </summary>
    private bool m_checkingCanceled=false;

    #endregion
    void Start()
    {
        // Only the first instance claims the singleton; a later copy is destroyed before it can
        // begin a search.
        if (_instance == null)
        {
            //If I am the first instance, make me the Singleton
            _instance = this;
            // Keeps the manager alive across scene loads so that pending search callbacks and
            // message box handlers still reach it.
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        // Read before any search so findMatch has the skill value; a missing key gives 0.
        m_playerXp = PlayerPrefs.GetInt(PrefKeys.SIGNED_IN_XP);

        //Start check for others until server disconect
        if (SettingsManager.Instance.IsAutoMatchAvailable)  
        {
            m_activateBotCheck=UnityEngine.Random.Range(2,6);
            // The first search carries the stored display name, which a bot game keeps.
            StartFindMatchRequest(PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME));
        }
        
    }
    void OnDestroy()
    {

        Debug.Log("Match Manager destroyed");
    }
    #region FIND_MATCH
    ////*****FIND_MATCH*****/////
    void findMatch(long skill)
    {
        // Sends one FindMatchRequest for the language-specific match code (language code en gives
        // carkiFelekMatch_en), with this player's language, avatar and name as script data.
        // Facebook logins send the signed-in username with useAvatarAndName false, so the
        // receiving side reads the Facebook id instead; other logins send the stored display name
        // with true. The reply is handled asynchronously in the callback below.
        Dictionary<string, object> matchDataDictionary = new Dictionary<string, object>();
        matchDataDictionary["language"] = SettingsManager.Instance.LanguageCode;
        matchDataDictionary["avatarSprite"] = PlayerPrefs.GetString(PrefKeys.PLAYER1_AVATAR_NAME);
        if (MainMenuV2.IsFacebookLogin)
        {
            matchDataDictionary["displayName"] = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME);
            matchDataDictionary["useAvatarAndName"] = false;
        }
        else {
            matchDataDictionary["displayName"] = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
            matchDataDictionary["useAvatarAndName"] = true;
        }
        GSRequestData dataPackage = new GSRequestData(matchDataDictionary);

        new FindMatchRequest()
            .SetMatchShortCode("carkiFelekMatch_" + SettingsManager.Instance.LanguageCode)
            .SetScriptData(dataPackage)
            .SetSkill(skill)
            .Send((response) =>
            {
                // Every error goes to handleOnFindMatchError, which decides between a retry and a
                // bot game.
                if (response.HasErrors)
                {
                    DebugPanel.Log("Find Match Error", response.Errors.JSON);
                    handleOnFindMatchError();
                   
                }
                else
                {
                    // A cancelled search only clears m_checking here, so the user can search
                    // again; no data is stored and no scene is loaded.
                    if (m_checkingCanceled)
                    {
                        m_checking = false;
                        return;
                    }
                    Debug.Log("Find Match Response:" + response.JSONString);
                    GSData scriptData = response.ScriptData;
                    string selectedCategoryName = scriptData.GetString("selectedCategoryName");
                    // Read as nullable; the later .Value needs the server to send nmbrOfQuestions.
                    int? nmbrOfQuestions = scriptData.GetInt("nmbrOfQuestions");
                    string firstQuestion = scriptData.GetString("question");

                    //***CHALLANGED PLAYER(ME) INFO
                    FindMatchResponse._Player challangedPlayer = response.Opponents.First();
                    //From server
                    GSData playerData = challangedPlayer.ScriptData;

                    // The opponent's own flag. It is read with .Value whenever ExternalIds is
                    // present, so it must be in the opponent's script data; when it is false, the
                    // opponent's FB external id is used.
                    bool? useAvatarAndName=playerData.GetBoolean("useAvatarAndName");
                    string challangedPlayerAvatarName = playerData.GetString("avatarSprite");
                    string challangedPlayerDisplayName=playerData.GetString("displayName");

                    string myId=response.PlayerId;
                    string challangedId=challangedPlayer.Id;
                    // The ordering of the two player ids, not who searched first, picks the role:
                    // a positive result makes this player Challenged, and zero or negative makes
                    // it Challenger. Both branches gather the same values and differ only in which
                    // set of PlayerPrefs keys receives this player's data.
                    int compareVal=myId.CompareTo(challangedId);
                    if (compareVal > 0)
                    { 
                        //I am challenged,Own ID greater than builtin opponents ID                  
                        string challengedPlayerDisplayName = GameSparksLoginManager.displayName;
                        // This player's Facebook id, user id and name come from the login manager;
                        // without a Facebook id or a Facebook login, the stored display name
                        // replaces the name.
                        string challangedPlayerFacebookId = GameSparksLoginManager.facebookId;
                        string challangedPlayerUserId = GameSparksLoginManager.userId;
                        if (challangedPlayerFacebookId == String.Empty || !MainMenuV2.IsFacebookLogin) {
                            challengedPlayerDisplayName = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
                        }
                        // The challanger* locals hold the opponent's name, avatar, Facebook id and
                        // user id.
                        string challangerPlayerDisplayName = challangedPlayerDisplayName;
                        string challangerPlayerAvatarName = challangedPlayerAvatarName;                   
                        string challangerPlayerFacebookId=string.Empty;
                        if (challangedPlayer.ExternalIds != null && !useAvatarAndName.Value)
                        {
                            //Player uses Facebook Avatar and Name
                            challangerPlayerFacebookId=challangedPlayer.ExternalIds.GetString("FB");
                        }
                        string challangerPlayerUserId = challangedPlayer.Id;
                       
                        // Challenged keys receive this player's data, with the avatar taken from
                        // PLAYER1_AVATAR_NAME; Challenger keys receive the opponent's.
                        PlayerPrefs.SetString(PrefKeys.CHALLANGED_USER_ID, challangedPlayerUserId);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGED_DISPLAY_NAME, challengedPlayerDisplayName);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGED_AVATAR_NAME, PlayerPrefs.GetString(PrefKeys.PLAYER1_AVATAR_NAME));
                        PlayerPrefs.SetString(PrefKeys.CHALLANGED_FACEBOOK_ID, challangedPlayerFacebookId);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGER_USER_ID, challangerPlayerUserId);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGER_DISPLAY_NAME, challangerPlayerDisplayName);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGER_AVATAR_NAME, challangerPlayerAvatarName);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGER_FACEBOOK_ID, challangerPlayerFacebookId);
                        PlayerPrefs.SetString(PrefKeys.QUESTION_CATEGORY_NAME, selectedCategoryName);
                        PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenged);
                    }else{
                        string challengedPlayerDisplayName = GameSparksLoginManager.displayName;
                        string challangedPlayerFacebookId = GameSparksLoginManager.facebookId;
                        string challangedPlayerUserId = GameSparksLoginManager.userId;
                        if (challangedPlayerFacebookId == String.Empty || !MainMenuV2.IsFacebookLogin) {
                            challengedPlayerDisplayName = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
                        }
                        string challangerPlayerDisplayName = challangedPlayerDisplayName;
                        string challangerPlayerAvatarName = challangedPlayerAvatarName;
                        //EXTERAL ID BELONGS TO OTHER CHALANGED PLAYER//
                        string challangerPlayerFacebookId=string.Empty;
                        if (challangedPlayer.ExternalIds != null && !useAvatarAndName.Value)
                        {
                            challangerPlayerFacebookId=challangedPlayer.ExternalIds.GetString("FB");
                            
                        }
                        string challangerPlayerUserId = challangedPlayer.Id;
                        // Mirror of the branch above: Challenged keys receive the opponent and
                        // Challenger keys receive this player.
                        PlayerPrefs.SetString(PrefKeys.CHALLANGED_USER_ID,challangerPlayerUserId);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGED_DISPLAY_NAME, challangerPlayerDisplayName);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGED_AVATAR_NAME,challangerPlayerAvatarName);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGED_FACEBOOK_ID, challangerPlayerFacebookId);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGER_USER_ID, challangedPlayerUserId);
                        PlayerPrefs.SetString(PrefKeys.CHALLANGER_DISPLAY_NAME,challengedPlayerDisplayName );
                        PlayerPrefs.SetString(PrefKeys.CHALLANGER_AVATAR_NAME, PlayerPrefs.GetString(PrefKeys.PLAYER1_AVATAR_NAME));
                        PlayerPrefs.SetString(PrefKeys.CHALLANGER_FACEBOOK_ID, challangedPlayerFacebookId);
                        PlayerPrefs.SetString(PrefKeys.QUESTION_CATEGORY_NAME, selectedCategoryName);
                        PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenger);
                        
                    }
                    
                 
                    //***END***CHALLANGED PLAYER(ME) INFO
                    string matchId = response.MatchId;
                    // Match data shared by both roles; the game mode is FacebookFriends for random
                    // matches as well, and handleOnFindMatch later sets
                    // IS_MULTIPLAYER_MATCH_RANDOM.
                    PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int)GameMode.FacebookFriends);
                    PlayerPrefs.SetString(PrefKeys.QUESTION_CATEGORY_NAME, selectedCategoryName);
                    PlayerPrefs.SetString(PrefKeys.CHALLANGE_BEGIN_QUESTION, firstQuestion);
                    PlayerPrefs.SetInt(PrefKeys.NUMBER_OF_QUESTIONS, nmbrOfQuestions.Value);
                    PlayerPrefs.SetString(PrefKeys.CHALLANGE_INSTANCE_ID, matchId);
                    PlayerPrefs.SetString(PrefKeys.MATCHED_PLAYER_ID, challangedPlayer.Id);
                    // Flushes every key written in this callback before the match-found box
                    // appears.
                    PlayerPrefs.Save();
                 
                    handleOnFindMatch();
                }
            });
    }
    /// <summary>
    /// Starts a search unless one is already running. In manual mode it shows a spinner box whose
    /// closing marks the search cancelled; in auto-match mode no box appears. Retries from
    /// handleOnFindMatchError re-enter here with the same name.
    /// </summary>
    public void StartFindMatchRequest(string player1Name)
    {
        player1DisplayName = player1Name;
        if (!m_checking)//Use one check at the time
        {
            // Each new search clears an earlier cancel.
            m_checkingCanceled = false;
            if (!SettingsManager.Instance.IsAutoMatchAvailable)
            {
                if (GO_MessageBox != null)
                {
                    DestroyImmediate(GO_MessageBox);
                }
                GO_MessageBox = NGUITools.AddChild(GameObject.Find("UI Root"), MessageBoxPrefab);
                Transform t = GO_MessageBox.transform.Find("MessageBox");
                MessageBox messageBox = t.GetComponent<MessageBox>();
                messageBox.ToggleSpinner = true;
                messageBox.ToggleButtons = false;
                messageBox.Message = Localization.Get("Menu_Searching_For_Match");
                messageBox.OnDialogClosed += messagebox_dialogClosed_cancel;
                messageBox.ToggleCloseButton = false;

            }
            
            PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int)GameMode.FacebookFriends);
            PlayerPrefs.Save();
            findMatch(m_playerXp);
            // Set after the request is sent; cleared again on success, cancel, error and bot
            // start.
            m_checking = true;
        }
    }
    void messagebox_dialogClosed_cancel()
    {
        Debug.Log("Cancelled Checking");
        // Only a flag: the request keeps running, and the callbacks check the flag when the reply
        // arrives.
        m_checkingCanceled = true;
    }
    /// <summary>
    /// In auto-match mode failures are counted. With m_activateBotCheck = 3, the first two errors
    /// retry at once, and the third resets the counter to 0 and starts a bot game if GameSparks is
    /// available and the user has not cancelled. In manual mode a single error removes the spinner
    /// box and goes straight to the bot game under the same conditions.
    /// </summary>
    void handleOnFindMatchError()
    {
        
        // Cleared first so the retry below passes the guard in StartFindMatchRequest.
        m_checking = false;
        if (SettingsManager.Instance.IsAutoMatchAvailable)
        {
            m_activateBotCheckCounter++;
            if (m_activateBotCheckCounter>=m_activateBotCheck)
            {
                m_activateBotCheckCounter = 0;
                if (Intro.IsGSAvailble && !m_checkingCanceled)
                {
                    startGameOnlineBot(false); 
                }
            }else{
                StartFindMatchRequest(player1DisplayName);               
            }
        }
        else{
            if (GO_MessageBox != null)
            {
                DestroyImmediate(GO_MessageBox);
            }
            Debug.Log("Is Checking Cancelled:" + m_checkingCanceled);
            if (Intro.IsGSAvailble && !m_checkingCanceled)
            {
                startGameOnlineBot(false);//START ONLINE BOT
            }
        }

    }

    /// <summary>
    /// Success path: shows the match-found box with 2.0f passed to ShowMessage and loads GameScene
    /// when the box closes.
    /// </summary>
    void handleOnFindMatch()
    {
        m_checking = false;
        MessageBox messageBox = instantiateMessageBox();
        messageBox.ShowMessage(this, Localization.Get("Menu_AutoMatchFound"),2.0f);
        messageBox.OnDialogClosed += messagebox_dialogClosed;
        messageBox.ToggleCloseButton = false;
        //Reset Match Credits
        MainMenuV2.MatchCredits--;
        // One credit per match, never below zero; for example, 0 credits stay at 0.
        if (MainMenuV2.MatchCredits < 0)
        {
            MainMenuV2.MatchCredits = 0;
        }
        PlayerPrefs.SetInt(PrefKeys.MATCH_CREDITS, MainMenuV2.MatchCredits);
        //Set Random battle mode
        PlayerPrefs.SetInt(PrefKeys.IS_MULTIPLAYER_MATCH_RANDOM, 1);

    }
    /// <summary>
    /// Destroys any box created earlier by this manager so only one is shown. It needs a UI Root
    /// object in the scene and a MessageBox child in the prefab.
    /// </summary>
    private MessageBox instantiateMessageBox()
    {
        if (GO_MessageBox != null)
        {
            DestroyImmediate(GO_MessageBox);
        }
        GO_MessageBox = NGUITools.AddChild(GameObject.Find("UI Root"), MessageBoxPrefab);
        Transform t = GO_MessageBox.transform.Find("MessageBox");
        MessageBox messageBox = t.GetComponent<MessageBox>();
        return messageBox;
    }

    /// <summary>
    /// Logs the screen and loads the game scene, with the match data already saved in PlayerPrefs.
    /// </summary>
    void messagebox_dialogClosed()
    {
        googleAnalytics.LogScreen("Network Match");  
        SceneManager.LoadScene("GameScene");
    }
    #endregion
    #region START_BOT_GAME
    //*****BOT_GAME*****//
    private bool checkLocalQuestionDatabase()
    {
        // Resets the local categories before counting them; returns true when at least one exists.
        QuestionManager.Instance.ResetLocalCategories();
        int nmbrCategories = QuestionManager.Instance.GetNmbrCategories();
        if (nmbrCategories > 0)
        {           
            return true;
        }
        return false;
        
    }
    /// <summary>
    /// Starts a match against a generated opponent. The first call, with false, spends one credit;
    /// the re-entry after a question import passes true, so the same game is not charged twice.
    /// With local categories it saves a random category, this player's name, a random avatar from 1
    /// to 12 and a random opponent name, then shows the match-found box; without categories it
    /// imports questions first.
    /// </summary>
    private void startGameOnlineBot(bool isAfterLocalQuestionInit)
    {
        if (!isAfterLocalQuestionInit)
        {
            //Reset Match Credits
            MainMenuV2.MatchCredits--;
            if (MainMenuV2.MatchCredits < 0)
            {
                MainMenuV2.MatchCredits = 0;
            }
        }
       
        PlayerPrefs.SetInt(PrefKeys.MATCH_CREDITS, MainMenuV2.MatchCredits);
        if (checkLocalQuestionDatabase())
        {            
            int categoryIndex = QuestionManager.Instance.GetRandomCategoryIndex();
            PlayerPrefs.SetInt(PrefKeys.QUESTION_CATEGORY_INDEX, categoryIndex);
            PlayerPrefs.SetString(PrefKeys.PLAYER1_DISPLAY_NAME, player1DisplayName);
            // The int overload of Range excludes 13, so avatar names run from 1 to 12.
            string player2AvatarName = UnityEngine.Random.Range(1, 13).ToString();
            PlayerPrefs.SetString(PrefKeys.PLAYER2_AVATAR_NAME, player2AvatarName);
            PlayerPrefs.SetString(PrefKeys.PLAYER2_DISPLAY_NAME, MainMenuV2.GenerateRandomName(false));
            PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int)GameMode.OnlineBot);
            PlayerPrefs.SetInt(PrefKeys.NUMBER_OF_QUESTIONS, -1);//Keep Playing Until One Win
            PlayerPrefs.Save();
            //Resrt  if we start another game
            m_checking = false;
            MessageBox messageBox = instantiateMessageBox();
            messageBox.ShowMessage(this, Localization.Get("Menu_AutoMatchFound"),2.0f);
            messageBox.OnDialogClosed += messagebox_startBotGame;
            messageBox.ToggleCloseButton = false;
        }else{           
           
            // No local categories exist, so questions are imported first. The handler is added
            // after the import call, so it is missed if the import finishes synchronously.
            SettingsManager.Instance.importQuestions();
            SettingsManager.Instance.OnImportQuestions += HandleOnImportQuestions_Bot;
        }
    }
    /// <summary>
    /// Runs when the bot match-found box closes; the bot settings have already been saved.
    /// </summary>
    private void messagebox_startBotGame()
    {
        googleAnalytics.LogScreen("Online Bot");  
        SceneManager.LoadScene("GameScene");
    }
    #endregion

    /// <summary>
    /// A failed import starts nothing; after a good one the categories are checked again in the
    /// second call.
    /// </summary>
    void HandleOnImportQuestions_Bot(bool status){
        // Unsubscribes first so the handler runs once per import attempt, whether or not the
        // import succeeded.
        SettingsManager.Instance.OnImportQuestions -= HandleOnImportQuestions_Bot;
        if (!status)
        {
            return;
        }
        QuestionManager.Instance.ResetLocalCategories();
        // Passing true skips the credit already spent on the first call.
        startGameOnlineBot(true);   
    }
}
