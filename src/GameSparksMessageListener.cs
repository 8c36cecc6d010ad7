/*
 * Listens for GameSparks challenge messages and turns them into events and popups. The first
 * instance registers the handlers once and survives scene loads; a later instance does neither.
 * The English and Turkish variants of each script message run the same code. An accepted-challenge
 * message raises OnChallengerEnteredRoom, shows a popup once per challenged id, and after four
 * seconds opens the FacebookChallange scene unless that scene or GameScene is already loaded.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using System.Collections;
using UnityEngine.SceneManagement;


public class GameSparksMessageListener : MonoBehaviour
{
    public delegate void GameInviteReceived();
    public delegate void ChallengeWithdrawnReceived();
    public delegate void ChallengeDeclinedReceived();
    public delegate void ChallengerEnteredRoom(string challengedUserId, string challengerPlayerName);

    public event GameInviteReceived OnGameInviteRecieved;
    public event ChallengeWithdrawnReceived OnChallengeWithdrawnReceived;
    public event ChallengeDeclinedReceived OnChallengeDeclinedReceived;
    public event ChallengerEnteredRoom OnChallengerEnteredRoom;

    public static GameSparksMessageListener Instance = null;
    public GameObject InvitationPopupPrefab;

    /// <summary>
    /// Challenged id from the last accepted-challenge message, so repeated messages for the same id
    /// skip the popup.
    /// </summary>
    public string LastRecivedWaitingAccpetedChallengedUserId;
    void Start()
    {
        if (Instance == null)
        {
            //If I am the first instance, make me the Singleton
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
            //Register for message listeners                      
            ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN.Listener += onPushChallengeInivteReceived_EN;
            ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR.Listener += onPushChallengeInivteReceived_TR;
            ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR.Listener += onWaitForAccpetChallengeReceived_TR;
            ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN.Listener += onWaitForAccpetChallengeReceived_EN;
            ChallengeWithdrawnMessage.Listener += onChallengeWithdrawn_MessageListener;
            ChallengeDeclinedMessage.Listener += onChallengeDeclined_MessageListener;
        }
    }
    /// <summary>
    /// Reads the same three fields as the EN handler; the coroutine does the rest.
    /// </summary>
    void onWaitForAccpetChallengeReceived_TR(ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR message)
    {
        string messageText = message.Data.GetString("messageText");
        string challengedUserId = message.Data.GetString("challengedPlayerId");
        string challengerPlayerName = message.Data.GetString("challengerPlayerName");
        
        StartCoroutine(handleWaitForChallengeAccepted(messageText, challengedUserId, challengerPlayerName));
    }
    void onWaitForAccpetChallengeReceived_EN(ScriptMessage_MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN message)
    {
        string messageText = message.Data.GetString("messageText");
        string challengedUserId = message.Data.GetString("challengedPlayerId");
        string challengerPlayerName = message.Data.GetString("challengerPlayerName");
     
        StartCoroutine(handleWaitForChallengeAccepted(messageText, challengedUserId, challengerPlayerName));
    }
    /// <summary>
    /// Invites raise OnGameInviteRecieved before the popup, which is shown with its buttons
    /// enabled.
    /// </summary>
    void onPushChallengeInivteReceived_EN(ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_EN message)
    {
        string messageText = message.Data.GetString("messageText");
        if (OnGameInviteRecieved != null)
        {
            OnGameInviteRecieved();
        }
        displayPopup(messageText, true);

    }
    void onPushChallengeInivteReceived_TR(ScriptMessage_MSG_PUSH_CHALLANGE_INVITE_TR message)
    {
        string messageText = message.Data.GetString("messageText");
        if (OnGameInviteRecieved != null)
        {
            OnGameInviteRecieved();
        }
        displayPopup(messageText, true);

    }
    /// <summary>
    /// Declines and withdrawals show a popup without buttons and then raise their event.
    /// </summary>
    void onChallengeDeclined_MessageListener(ChallengeDeclinedMessage message)
    {
        
        displayPopup(message.Message, false);
        if (OnChallengeDeclinedReceived != null)
        {
            OnChallengeDeclinedReceived();
        }
    }
    void onChallengeWithdrawn_MessageListener(ChallengeWithdrawnMessage message)
    {       
        displayPopup(message.Message, false);
        if (OnChallengeWithdrawnReceived != null)
        {
            OnChallengeWithdrawnReceived();
        }
    }
    
    /// <summary>
    /// Raises the event on every message, repeats included; only the popup is limited to a new id.
    /// </summary>
    IEnumerator handleWaitForChallengeAccepted(string messageText, string challengedUserId, string challengerPlayerName)
    {
        if (OnChallengerEnteredRoom != null)
        {
            OnChallengerEnteredRoom(challengedUserId, challengerPlayerName);
        }
        //Display only once
        if (challengedUserId != LastRecivedWaitingAccpetedChallengedUserId)
        {
            displayPopup(messageText, false);
        }
        LastRecivedWaitingAccpetedChallengedUserId = challengedUserId;
        // The scene check runs after the wait, so it uses whatever scene is loaded by then; moving
        // into GameScene during the delay prevents the load.
        yield return new WaitForSeconds(4.0f);

        string _currentSceneName = Application.loadedLevelName;
        if (_currentSceneName != "FacebookChallange" && _currentSceneName != "GameScene")
        {
            
            // The FacebookChallange scene receives the load mode, the challenged id and the
            // challenger name through PlayerPrefs.
            PlayerPrefs.SetInt(PrefKeys.FACEBOOK_CHALLENGE_LOAD_MODE, (int)ManagerMode.AcceptedLoad);//Waiting Mode
            PlayerPrefs.SetString(PrefKeys.FACEBOOK_CHALLENGE_ACCEPTED_CHALLENGED_ID, challengedUserId);
            PlayerPrefs.SetString(PrefKeys.FACEBOOK_CHALLENGE_ACCEPTED_CHALLENGER_NAME, challengerPlayerName);
            Application.LoadLevel("FacebookChallange");
        }
    }
    /// <summary>
    /// Does nothing when no UI Root object exists, so messages that arrive in such a scene show no
    /// popup.
    /// </summary>
    void displayPopup(string messageText, bool toggleButtons)
    {
        GameObject rootUI = GameObject.Find("UI Root");
        if (rootUI != null)
        {
            GameObject invitePopup = NGUITools.AddChild(rootUI, InvitationPopupPrefab);
            MessagePopup messagePopup = invitePopup.GetComponent<MessagePopup>();
            messagePopup.ToggleButtons = toggleButtons;
            invitePopup.GetComponent<MessagePopup>().MessageText = messageText;
        }
    }
    //TEST
    IEnumerator test()
    {
        // Shows a fixed popup with buttons after two seconds.
        yield return new WaitForSeconds(2.0f);
        displayPopup("Test Poupup Message", true);

    }
  

}
