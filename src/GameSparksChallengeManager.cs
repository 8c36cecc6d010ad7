/*
 * Drives the friend-challenge lobby on top of the GameSparks SDK: it lists the player's received
 * and issued challenges as rows in two NGUI grids, creates new challenges, and runs the handshake
 * that turns an accepted challenge into a started match. The accepting side calls
 * onInviteAccepted, which starts pingLoop; the loop sends an alive event every 3 seconds and
 * watches for the challenger's start or cancel decision, which arrives as a script message. The
 * challenger's side sees OnChallengerEnteredRoom and answers through one of the two msgbox_
 * handlers. Once a ChallengeStartedMessage arrives, match data is written to PlayerPrefs and
 * GameScene is loaded. State passes between these steps through private fields and PlayerPrefs, so
 * the steps must run in this order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

public class GameSparksChallengeManager : MonoBehaviour
{
	public GoogleAnalyticsV4 googleAnalytics; 
	/// <summary>
	/// Static handle to the live manager, assigned in Start, so it is only valid after this
	/// component's Start has run.
	/// </summary>
	public static GameSparksChallengeManager instance;
	public GameObject MessageBoxPrefab;
	public RunManagerMode runingMode; 
	[HideInInspector]
	public string acceptedChalangeId = null;
	[HideInInspector]
	public string challengerId = null;
	[HideInInspector]
	public string challengerDisplayName = null;
	[HideInInspector]
	public string challengerFacebookId = null;
	[HideInInspector]
	public string challengerAvatarId = null;
	[HideInInspector]
	public bool acceptedIsAvatarActive = false; 
	
	/// <summary>
	/// Counts the 3-second ping rounds that ended with no decision from the challenger; reaching
	/// MaxPingErrorCount ends the wait.
	/// </summary>
	private int m_consequentPingErrorCount = 0;
	/// <summary>
	/// 20 rounds of 3 seconds each gives 60 seconds, which is how long the accept countdown runs.
	/// </summary>
	private const int MaxPingErrorCount  = 20;
	
	/// <summary>
	/// The three m_accepting fields are set in onInviteAccepted and read later by pingLoop,
	/// sendWaitForAfterAcceptChallenge and requestAcceptChallenge, so they describe only the most
	/// recently accepted invite.
	/// </summary>
	private string m_acceptingChallengerId;
	private string m_acceptingChallengerName;
	private string m_acceptingChallengeId;
	
	public UIGrid ReceivedChallengesGrid;
	public UIGrid IssuedChallengesGrid;
	[HideInInspector]
	public List<GameObject> ReceivedChallenges = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> IssuedChallenges = new List<GameObject>();
	public GameObject FriendEntryPrefab;
	public GameSparksFriendManager GSFriendManager;
	
	public UIButton HeaderBarSprite;
	public UISprite IssuedBarSprite;
	public UISprite ReceivedBarSprite;
	/// <summary>
	/// Raised from the list request's callback with the number of issued rows just built, so
	/// listeners see the count only once the server has answered.
	/// </summary>
	public delegate void IssuedMatchesListReceivedHandler(int count);
	public event IssuedMatchesListReceivedHandler OnIssuedMatchesListReceived;
	
	/// <summary>
	/// Same as the issued event, but for received challenges.
	/// </summary>
	public delegate void ReceivedMatchesListReceivedHandler(int count);
	public event ReceivedMatchesListReceivedHandler OnReceivedMatchesListReceived;
	
	private bool m_isAlive;
	/// <summary>
	/// Set to true whenever a challenger message arrives; pingLoop checks it after each wait.
	/// </summary>
	private bool m_pingReplied = true;
	private bool m_didChallengerStartedGame = false;
	/// <summary>
	/// Challenged player's id from the last OnChallengerEnteredRoom call; both msgbox_ handlers
	/// send it as otherPlayerId.
	/// </summary>
	private string m_challengedPlayerId;
	/// <summary>
	/// The challenger's last decision as read from MSG_CHALLENGER_GAMESTART_ACTION; pingLoop acts
	/// on it once it leaves Unknown.
	/// </summary>
	private ChallengerStartGameAction m_ChallengerStartGameAction;
	
	private ManagerMode m_managerMode;

	private enum ChallengerStartGameAction
	{
		Unknown,
		Started,
		Canceled
	}
	
	void Start ()
	{
		instance = this;
		
		GameSparksMessageListener.Instance.OnGameInviteRecieved += OnGameInviteReceived;
		GameSparksMessageListener.Instance.OnChallengeWithdrawnReceived += OnChallengeWithdrawn;
		GameSparksMessageListener.Instance.OnChallengeDeclinedReceived += OnChallengeDeclined;
		
		GameSparksMessageListener.Instance.OnChallengerEnteredRoom += OnChallengerEnteredRoom;
		ScriptMessage.Listener += onGameSparksMessageReceived_ChallangeManager;
		ChallengeStartedMessage.Listener += OnChallengeStarted_ChallengeManger;

		// An online bot game always runs this client as the challenger, whatever mode was stored
		// before.
		GameMode gameMode = (GameMode)PlayerPrefs.GetInt(PrefKeys.GAME_MODE);		
		if (gameMode == GameMode.OnlineBot) 
		{	
			PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenger);
		}
		
		// AcceptedLoad replays the challenger prompt from values stored in PlayerPrefs, then is
		// set back to Idle at once so the prompt appears only on this one load.
		m_managerMode = (ManagerMode)PlayerPrefs.GetInt(PrefKeys.FACEBOOK_CHALLENGE_LOAD_MODE, (int)ManagerMode.Idle);
		if (m_managerMode == ManagerMode.AcceptedLoad) 
		{
			string challengedId = PlayerPrefs.GetString(PrefKeys.FACEBOOK_CHALLENGE_ACCEPTED_CHALLENGED_ID);
			string challengerName = PlayerPrefs.GetString(PrefKeys.FACEBOOK_CHALLENGE_ACCEPTED_CHALLENGER_NAME);
			
			OnChallengerEnteredRoom(challengedId,challengerName);
			
			PlayerPrefs.SetInt(PrefKeys.FACEBOOK_CHALLENGE_LOAD_MODE, (int)ManagerMode.Idle);
		}
		// Both lists are refreshed on entry; in Game run mode these calls return without sending
		// anything.
		toggleSound();
		GetReceivedChallenges();
		GetIssuedChallenges();
	}
	
	/// <summary>
	/// Destroys every row object before clearing the lists, so no row is left in the scene without
	/// a list entry; Reposition then lays out the emptied grids.
	/// </summary>
	public void ClearGridItems()
	{		
		// destroy received challenges
		foreach (GameObject challenge in ReceivedChallenges)
		{
			Destroy(challenge);			
		}
		ReceivedChallenges.Clear();
		ReceivedChallengesGrid.Reposition();
		
		// destroy issued challenges
		foreach (GameObject challenge in IssuedChallenges)
		{
			Destroy (challenge);
		}
		IssuedChallenges.Clear();
		IssuedChallengesGrid.Reposition();		
	}

	/// <summary>
	/// Challenger side of the handshake: it records who accepted and shows a confirm box whose two
	/// buttons are wired to the public msgbox_ handlers below by method name.
	/// </summary>
	void OnChallengerEnteredRoom(string challengedUserId, string challengerPlayerName)
	{
		m_pingReplied = true;
		m_challengedPlayerId = challengedUserId;
		string strMessageBoxMessage = string.Format(Localization.Get("Multiplayer_Confirm_Challenger_Start_Game"), challengerPlayerName);
		MessageBox messageBox = instantiateMessageBox();
		messageBox.ShowMessage(this, "msgbox_challengerStartedGame", "msgbox_challengerDeclinedGame", strMessageBoxMessage);
	}
	
	/// <summary>
	/// Tells the accepting player that the game starts (actionType 1, which the other client maps
	/// to Started) and marks this client as the challenger before the ChallengeStartedMessage
	/// arrives.
	/// </summary>
	public void msgbox_challengerStartedGame()
	{		
		PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenger);
		var request= new LogEventRequest_EVT_CHALLENGER_START_GAME_ACTION()
			.Set_otherPlayerId(m_challengedPlayerId)
			.Set_actionType(1);
		request.Send((response )=> 
		{
			if (response.HasErrors)
			{
				Debug.Log("Error sending challnege start request");
			}
		});

		// Clearing the listener's waiting id here and in the decline handler lets a new waiting
		// notice be handled later.
		GameSparksMessageListener.Instance.LastRecivedWaitingAccpetedChallengedUserId = string.Empty;
	}
	
	public void msgbox_challengerDeclinedGame()
	{
		GameSparksMessageListener.Instance.LastRecivedWaitingAccpetedChallengedUserId = string.Empty;
		// actionType 0 is the value the other client maps to Canceled.
		var request= new LogEventRequest_EVT_CHALLENGER_START_GAME_ACTION()
			.Set_otherPlayerId(m_challengedPlayerId)
			.Set_actionType(0);
		request.Send((response )=> 
		{
			if (response.HasErrors)
			{
				Debug.Log("Error sending challnege start request");
			}
		});
	}

	//called after the event CHALLENGE_STARTED
	void OnChallengeStarted_ChallengeManger(ChallengeStartedMessage message)
	{		
		// Copies everything the game scene needs from the challenge and its script data; the
		// script-data keys match the ones sent by requestAcceptChallenge.
		string challengeInstanceId = message.Challenge.ChallengeId;
		var scriptData = message.Challenge.ScriptData;
		
		//challenge related data
		string usedCategoryName = scriptData.GetString("selectedCategoryName");
		// GetInt returns a nullable int; the cast at the PlayerPrefs write needs this key to be
		// present.
		int? numberOfQuestions = scriptData.GetInt("nmbrOfQuestions");
		string challangeCategoryBeginQuestion = scriptData.GetString("question");
		
		//challenger user data
		string challengerUserID = message.Challenge.Challenger.Id;
		string challengerDiaplayName = scriptData.GetString("challengerDisplayName");
		string challangerAvatarName = scriptData.GetString("challengerAvatarName");
		string challengerFBId = message.Challenge.Challenger.ExternalIds.GetString("FB");
		// When the challenger has a linked FB id, the account name from the challenge replaces the
		// display name given in the script data.
		if(challengerFBId != null && challengerFBId != String.Empty)
		{					
			challengerDiaplayName = message.Challenge.Challenger.Name;
		}
		
		//challenged user data (there is only one challenged user anyway)		
		string challangedUserId = string.Empty;
		string challangedFBId = string.Empty;
		
		string challengedDisplayName = scriptData.GetString("challengedDisplayName");
		string challengedAvatarName = scriptData.GetString("challengedAvatarName");
		
		// The loop keeps the values of the last challenged player it visits, so with one
		// challenged player that player's id, FB id and name are the ones stored.
		IEnumerator<ChallengeStartedMessage._Challenge._PlayerDetail> enumerator = message.Challenge.Challenged.GetEnumerator();
		while (enumerator.MoveNext())
		{
			challangedUserId = enumerator.Current.Id;
			challangedFBId = enumerator.Current.ExternalIds.GetString("FB");
			
			if(challangedFBId != null && challangedFBId != String.Empty)
			{
				challengedDisplayName = enumerator.Current.Name;
			}
		}

		
		PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int)GameMode.FacebookFriends);
		PlayerPrefs.SetString(PrefKeys.QUESTION_CATEGORY_NAME, usedCategoryName);
		PlayerPrefs.SetString(PrefKeys.CHALLANGE_BEGIN_QUESTION, challangeCategoryBeginQuestion);				
		PlayerPrefs.SetInt(PrefKeys.NUMBER_OF_QUESTIONS, (int)numberOfQuestions);						
		PlayerPrefs.SetString(PrefKeys.CHALLANGE_INSTANCE_ID,challengeInstanceId);		
		
		//challenged user data (there is only one challenged user anyway)
		PlayerPrefs.SetString(PrefKeys.CHALLANGED_USER_ID, challangedUserId);
		PlayerPrefs.SetString(PrefKeys.CHALLANGED_FACEBOOK_ID, challangedFBId);
		PlayerPrefs.SetString(PrefKeys.CHALLANGED_DISPLAY_NAME, challengedDisplayName);
		PlayerPrefs.SetString(PrefKeys.CHALLANGED_AVATAR_NAME, challengedAvatarName);
		
		//challenger user data
		PlayerPrefs.SetString(PrefKeys.CHALLANGER_USER_ID, challengerUserID);
		PlayerPrefs.SetString(PrefKeys.CHALLANGER_FACEBOOK_ID, challengerFBId);
		PlayerPrefs.SetString(PrefKeys.CHALLANGER_DISPLAY_NAME, challengerDiaplayName);
		PlayerPrefs.SetString(PrefKeys.CHALLANGER_AVATAR_NAME, challangerAvatarName);
		
		
		// The opponent id depends on which side this client is: a challenged client matches
		// against the challenger, and otherwise it matches against the challenged player. Both
		// sides then show the other player's name while GameScene loads.
		ChallengePlayerMode challengePlayerMode = (ChallengePlayerMode)PlayerPrefs.GetInt(PrefKeys.CHALLENGE_PLAYER_MODE);
		if (challengePlayerMode == ChallengePlayerMode.Challenged)
		{
			PlayerPrefs.SetString(PrefKeys.MATCHED_PLAYER_ID, challengerUserID);
			StartCoroutine(startChallenge(challengerDiaplayName));
		}
		else
		{
			PlayerPrefs.SetString(PrefKeys.MATCHED_PLAYER_ID, challangedUserId);
			StartCoroutine(startChallenge(challengedDisplayName));
		}
		
		// Saves all the keys above to disk before the scene change that startChallenge triggers
		// after its delay.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Shows a spinner box with no buttons and no close button, waits 2 seconds, then loads the
	/// game scene marked as a non-random match.
	/// </summary>
	private IEnumerator startChallenge(string otherUserDisplayName)
	{
		MessageBox messageBox = instantiateMessageBox();
		messageBox.ToggleSpinner = true;
		messageBox.ToggleButtons = false;
		messageBox.Message = string.Format(Localization.Get("Multiplayer_Game_Starting"), otherUserDisplayName);
		messageBox.ToggleCloseButton = false;
		
		yield return new WaitForSeconds(2f);
		if (googleAnalytics != null)
			googleAnalytics.LogScreen("Network Facebook");
		
		PlayerPrefs.SetInt(PrefKeys.IS_MULTIPLAYER_MATCH_RANDOM, 0);
		Application.LoadLevel("GameScene");
	}

	/// <summary>
	/// The listeners are static or live on a shared singleton, so each handler is removed here;
	/// otherwise their delegates would keep calling into this destroyed object.
	/// </summary>
	void OnDestroy()
	{
		GameSparksMessageListener.Instance.OnGameInviteRecieved -= OnGameInviteReceived;
		GameSparksMessageListener.Instance.OnChallengeWithdrawnReceived -= OnChallengeWithdrawn;
		GameSparksMessageListener.Instance.OnChallengeDeclinedReceived -= OnChallengeDeclined;
		GameSparksMessageListener.Instance.OnChallengerEnteredRoom -= OnChallengerEnteredRoom;
		ScriptMessage.Listener -= onGameSparksMessageReceived_ChallangeManager;
		ChallengeStartedMessage.Listener -= OnChallengeStarted_ChallengeManger;
	}
	
	/// <summary>
	/// A decline touches only the issued list, while new invites and withdrawals touch only the
	/// received list, so each event refreshes just its own list.
	/// </summary>
	void OnChallengeDeclined()
	{		
		GetIssuedChallenges();
	}
	
	void OnGameInviteReceived()
	{
		GetReceivedChallenges();
	}
	
	void OnChallengeWithdrawn()
	{
		GetReceivedChallenges();
	}
	
	void onGameSparksMessageReceived_ChallangeManager(ScriptMessage message)
	{
		// Only this message code is handled; other codes are ignored. An actionType other than 0
		// or 1 marks the ping as replied but leaves the decision unchanged.
		if (message.ExtCode=="MSG_CHALLENGER_GAMESTART_ACTION")
		{
			m_pingReplied = true;
			// .Value requires the actionType key to be present in the message data.
			int gs_actionType = message.Data.GetInt("actionType").Value;
			
			if (gs_actionType == 0)
			{
				m_ChallengerStartGameAction = ChallengerStartGameAction.Canceled;
			}
			else if(gs_actionType == 1)
			{
				m_ChallengerStartGameAction = ChallengerStartGameAction.Started;
			}			
		}		
	}

/***********************************************/
/******           PUBLIC METHODS          ******/
/***********************************************/

/*****  Challenge Lists Related Methods ********/

	// request challenges received and list them in the Challenges Received Panel
	public int GetReceivedChallenges()
	{
		// In Game run mode no grid is refreshed and 0 is returned.
		if (runingMode == RunManagerMode.Game)
			return 0;

		// destroy game objects
		foreach (GameObject challenge in ReceivedChallenges)
		{
			Destroy (challenge);
		}
		ReceivedChallenges.Clear();
		ReceivedChallengesGrid.Reposition();
		
		// At most 30 received challenges are requested. Rows are built in the response callback,
		// so the count returned at the end is read before they are added.
		new ListChallengeRequest()
			.SetShortCode("carkiFelek")
				.SetState("RECEIVED")
				.SetEntryCount(30)
				.Send((response) => {
					if (!response.HasErrors)
					{
						// iterate challenge response
						int avatarSectionIndex = 0;
						// avatarInfos in the response script data runs parallel to
						// ChallengeInstances: the third challenge, for example, reads
						// avatarInfos[2] through avatarSectionIndex.
						foreach(var challenge in response.ChallengeInstances)
						{
							Debug.Log("RECEIVED CHALLANGES:"+challenge.JSONString);
							List<GSData> avatarInfos = response.ScriptData.GetGSDataList("avatarInfos");
							GSData avatarInfo = avatarInfos.ElementAt<GSData>(avatarSectionIndex);
							bool? hasOtherPlayerAvatarInfo = avatarInfo.GetBoolean("hasOtherPlayerAvatarInfo");
							bool? isOnline = avatarInfo.GetBoolean("isOnline");
							
							
							string challengerDisplayName = string.Empty;
							string challengerCurrentAvatarName = string.Empty;
							
							// Each avatarInfo must carry hasOtherPlayerAvatarInfo and isOnline,
							// since the cast here and isOnline.Value below need them.
							if ((bool)hasOtherPlayerAvatarInfo)
							{
								challengerDisplayName = avatarInfo.GetString("otherPlayerDisplayName");
								challengerCurrentAvatarName = avatarInfo.GetString("otherPlayerAvatarName");
							}
							
							avatarSectionIndex++;				
							
							GameObject challengeFriendEntry = NGUITools.AddChild(ReceivedChallengesGrid.gameObject, FriendEntryPrefab);
							FriendEntry friendEntry = challengeFriendEntry.GetComponent<FriendEntry>();
							friendEntry.acceptMode = FriendEntry.AcceptMode.ACCEPT_INVITE;
							friendEntry.cancelMode = FriendEntry.CancelMode.CANCEL_INVITE;
							
							// Players with avatar info are shown with the display and avatar names
							// from script data; the rest are shown by FB id and account name.
							if ((bool)hasOtherPlayerAvatarInfo)
							{
								friendEntry.IsWheelOnlineFriend= true;
								friendEntry.displayName = challengerDisplayName;
								friendEntry.avatarName = challengerCurrentAvatarName;
							}
							else
							{
								friendEntry.IsWheelOnlineFriend = false;
								friendEntry.facebookId = challenge.Challenger.ExternalIds.GetString("FB");
								friendEntry.displayName = challenge.Challenger.Name;
							}
							friendEntry.challengeId = challenge.ChallengeId;
							friendEntry.id = challenge.Challenger.Id;
							friendEntry.BackgroundColor = FriendEntry.BackgroundColorMode.Purple;
							friendEntry.isOnline = isOnline.Value;
							friendEntry.googleAnalytics = googleAnalytics;
							
							// add challengeId to corresponding row
							Debug.Log("Adding ISSUED Challange");
							ReceivedChallenges.Add(challengeFriendEntry);
							
							friendEntry.ToggleInvite = false;
							friendEntry.ToggleAccept = true;
							// Only received rows are wired to onInviteAccepted; accepting one
							// starts the ping handshake.
							friendEntry.OnInviteAccepted += onInviteAccepted;
							ReceivedChallengesGrid.Reposition();						
						}
						
						// invoke event BadgeManager updates
						if (OnReceivedMatchesListReceived != null)
						{
							// The count here includes every row added in this callback.
							OnReceivedMatchesListReceived(ReceivedChallenges.Count);
						}
					}
					else
					{
						Debug.Log("Request Challenges Error" + response.Errors.JSON);
					}
				});     
		
		return ReceivedChallenges.Count;
	}
	
	// retrieve challenges issued and list them in the Sent Challenges Panel
	public int GetIssuedChallenges()
	{
		if (runingMode == RunManagerMode.Game)
			return 0;

		// destroy gameobjects 
		foreach (GameObject challenge in IssuedChallenges)
		{
			Destroy (challenge);
		}
		IssuedChallenges.Clear();
		IssuedChallengesGrid.Reposition();
		
		// Same request as the received list, but for the ISSUED state, with at most 30 entries.
		new ListChallengeRequest()
			.SetShortCode("carkiFelek")
				.SetState("ISSUED")
				.SetEntryCount(30)
				.Send((response) => {
					if (!response.HasErrors)
					{
						// iterate challenge response
						int avatarSectionIndex = 0;
						foreach(var challenge in response.ChallengeInstances)
						{	
							Debug.Log("ISSUED CHALLANGES:"+challenge.JSONString);
							List<GSData> avatarInfos = response.ScriptData.GetGSDataList("avatarInfos");
							GSData avatarInfo = avatarInfos.ElementAt<GSData>(avatarSectionIndex);
							bool? hasOtherPlayerAvatarInfo = avatarInfo.GetBoolean("hasOtherPlayerAvatarInfo");
							bool? isOnline = avatarInfo.GetBoolean("isOnline");
							
							
							string challengerDisplayName = string.Empty;
							string challengerCurrentAvatarName = string.Empty;
							
							if ((bool)hasOtherPlayerAvatarInfo)
							{
								challengerDisplayName = avatarInfo.GetString("otherPlayerDisplayName");
								challengerCurrentAvatarName = avatarInfo.GetString("otherPlayerAvatarName");
							}
							
							avatarSectionIndex++;
								
							GameObject challengeFriendEntry = NGUITools.AddChild(IssuedChallengesGrid.gameObject, FriendEntryPrefab);
							FriendEntry friendEntry = challengeFriendEntry.GetComponent<FriendEntry>();
							// Issued rows show the opponent, taken as the first challenged player,
							// rather than the challenger as received rows do.
							var challengeDetail = challenge.Challenged.First();
							if ((bool)hasOtherPlayerAvatarInfo)
							{
								friendEntry.IsWheelOnlineFriend= true;
								friendEntry.displayName = challengerDisplayName;
								friendEntry.avatarName = challengerCurrentAvatarName;
							}
							else
							{
								friendEntry.IsWheelOnlineFriend = false;
								friendEntry.facebookId = challengeDetail.ExternalIds.GetString("FB");
								friendEntry.displayName = challengeDetail.Name;
							}
							friendEntry.challengeId = challenge.ChallengeId;
							friendEntry.id = challengeDetail.Id;
							friendEntry.BackgroundColor = FriendEntry.BackgroundColorMode.Red;
							friendEntry.isOnline = isOnline.Value;
							friendEntry.googleAnalytics = googleAnalytics;
							
							// add challengeId to corresponding row
							IssuedChallenges.Add(challengeFriendEntry);
							
							// Issued rows hide both invite and accept and offer only a withdraw
							// action.
							friendEntry.ToggleInvite = false;
							friendEntry.ToggleAccept = false;
							
							friendEntry.cancelMode = FriendEntry.CancelMode.WITHDRAW_INVITE;
							IssuedChallengesGrid.Reposition();
						}
						
						// invoke event BadgeManager updates
						if (OnIssuedMatchesListReceived != null)
						{
							OnIssuedMatchesListReceived(IssuedChallenges.Count);
						}
					}
					else
					{
						Debug.Log("Request Challenge List Error:" + response.Errors.JSON);
					}
				});
		
		return IssuedChallenges.Count;
	}
	
	/// <summary>
	/// The accepting side runs as Challenged, and challengerUserId is the player to ping. The
	/// counter and the challenger's last decision reset so a new wait gets the full 60 seconds.
	/// </summary>
	void onInviteAccepted(string challengeId, string challengedName, string challengerUserId, string challangerFbId, string challengerDisplayName)
	{
		m_acceptingChallengerId = challengerUserId;
		m_acceptingChallengerName = challengerDisplayName;
		m_acceptingChallengeId = challengeId;
		m_consequentPingErrorCount = 0;
		m_ChallengerStartGameAction = ChallengerStartGameAction.Unknown;

		// The box shows a 60-second countdown, which matches the 20 ping rounds of 3 seconds in
		// pingLoop.
		MessageBox messageBox = instantiateMessageBox();
		messageBox.ToggleSpinner = true;
		messageBox.ToggleButtons = false;
		messageBox.ToggleTimer = true;
		messageBox.CoundownTimer.CountdownFromSeconds = 60f;
		messageBox.Message = string.Format(Localization.Get("Multiplayer_Play_FacebookFriends_Ping"), challengerDisplayName);

		StartCoroutine(pingLoop());
		
		// Marks this client as the challenged side before any start message, so OnChallengeStarted
		// picks the challenger as the opponent.
		PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenged);
		
		// Notifies the challenger that an accepted player is waiting, sending this player's
		// signed-in name and language.
		sendWaitForAfterAcceptChallenge(challengedName);
	}	
	
	void sendWaitForAfterAcceptChallenge(string challengedName)
	{
		string strMessageText = string.Format(Localization.Get("Multiplayer_Accept_Challenge_Text"), challengedName);
		var logEventRequest = new LogEventRequest_EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE()
			.Set_otherPlayerId(m_acceptingChallengerId)
			.Set_message(strMessageText)
			.Set_language(SettingsManager.Instance.LanguageCode)
			.Set_challengerPlayerName(PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME));
		logEventRequest.Send((response) =>
		{					
			if (response.HasErrors)
			{
				Debug.LogError("Error sending wait for after accept chalenge event");
			}
		});		
	}
	
	void sendAcceptChallenge()
	{
		// The subscription is added before ResetCloudCategories is called, so a reset that
		// finishes at once still reaches the handler.
		if (!QuestionManager.Instance.IsCloudCategoriesInitialized)
		{
			QuestionManager.Instance.OnCloudCategoriesReset += questionManagerCloudCategoriesReset;
			QuestionManager.Instance.ResetCloudCategories();
		}
		else
		{
			// A random cloud category is chosen here for the accepted challenge.
			string rndCloudCategoryName = QuestionManager.Instance.GetRandomCloudCategoryName();
			requestAcceptChallenge(rndCloudCategoryName);
		}
	}
	
	
	void questionManagerCloudCategoriesReset()
	{
		// Runs once the categories are ready and goes on exactly as the initialized branch does.
		string rndCloudCategoryName = QuestionManager.Instance.GetRandomCloudCategoryName();
		requestAcceptChallenge(rndCloudCategoryName);
	}
	
	void requestAcceptChallenge(string rndCloudCategoryName)
	{
		var data = new Dictionary<string, object>();
		data.Add ("language", SettingsManager.Instance.LanguageCode);
		data.Add ("selectedCategoryName", rndCloudCategoryName);
		// One question is requested; these keys are read back as selectedCategoryName and
		// nmbrOfQuestions in OnChallengeStarted.
		data.Add ("nmbrOfQuestions", 1);

		var scriptData = new GSRequestData(data);

		new AcceptChallengeRequest()
			.SetChallengeInstanceId(m_acceptingChallengeId)
			.SetScriptData(scriptData)
				.Send((response) => 
				      {
			if (response.HasErrors)
			{
				Debug.Log("Chalenge request error:"+response.Errors);
			}
			else
			{
				// On success, the challenged mode is set again and the challenger is added as a
				// friend.
				PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenged);
				NetworkManager.AddFriend(m_acceptingChallengerId);
			}
		});
	}
	
/***********************************************/
/******          PRIVATE METHODS          ******/
/***********************************************/

	
	IEnumerator pingLoop()
	{
		// Each round sends an alive event to the challenger, waits 3 seconds, then decides whether
		// to keep waiting, give up, accept or report a cancel; every branch except a further wait
		// leaves the loop.
		while (true)
		{	
			(new LogEventRequest_EVT_ALIVE())
			.Set_otherPlayerId(m_acceptingChallengerId)
			.Send((response )=> 
			{
				
			});
			
			yield return new WaitForSeconds(3);
			
			// A round with no reply counts toward the limit. With MaxPingErrorCount at 20, the
			// not-responded box appears after round 20, about 60 seconds in.
			if (!m_pingReplied)
			{
				m_consequentPingErrorCount++;
				if (m_consequentPingErrorCount == MaxPingErrorCount)
				{
					MessageBox messageBox = instantiateMessageBox();
					messageBox.ToggleSpinner = false;
					messageBox.ToggleButtons = true;
					messageBox.Message = string.Format(Localization.Get("Multiplayer_Play_FacebookFriends_NotResponded"), m_acceptingChallengerName);
					break;
				}
			}
			else
			{
				// A reply without a decision also counts toward the same limit, so the total wait
				// stays capped at 20 rounds.
				if (m_ChallengerStartGameAction == ChallengerStartGameAction.Unknown)
				{
					m_consequentPingErrorCount++;
					if (m_consequentPingErrorCount == MaxPingErrorCount)
					{
						MessageBox messageBox = instantiateMessageBox();
						messageBox.ToggleSpinner = false;
						messageBox.ToggleButtons = true;
						messageBox.Message = string.Format(Localization.Get("Multiplayer_Play_FacebookFriends_NotResponded"), m_acceptingChallengerName);
						break;
					}
				}
				else if (m_ChallengerStartGameAction == ChallengerStartGameAction.Started)
				{
					// The actual AcceptChallengeRequest is sent only after the challenger has
					// chosen to start.
					sendAcceptChallenge();					
					break;
				}
				else
				{
					// A cancel shows an information box with no callbacks and stops the timer.
					string strMessageBoxMessage = string.Format(Localization.Get("Multiplayer_Challenger_Canceled_Game"), m_acceptingChallengerName);
					MessageBox messageBox = instantiateMessageBox();
					messageBox.ToggleSpinner = false;
					messageBox.ToggleTimer = false;
					messageBox.ShowMessage (this, null, null, strMessageBoxMessage);
					break;
				}
			}
		}
		
		StopCoroutine(pingLoop());
	}
	
// send challenge request after selecting a friend
	public void ChallengeUser(List<string> userIds, string otherPlayerName)
	{	
		// The invite text carries this player's signed-in name in the current language.
		string messageText = string.Format(Localization.Get("Multiplayer_Invite_Text"), PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME));
		
		var data = new Dictionary<string, object>();
		data.Add ("language", SettingsManager.Instance.LanguageCode);
		data.Add ("messageText", messageText);
		
		var scriptData = new GSRequestData(data);

		// Challenges end and expire four hours after creation when the language is TR, and two
		// hours after creation otherwise; end and expiry are set to the same moment.
		DateTime expireTime=DateTime.Now; 
		if (SettingsManager.Instance.Language == SettingsManager.LanguageType.TR)
		   expireTime = expireTime.AddHours(4);
		else 
		   expireTime = expireTime.AddHours(2);
					  
		(new CreateChallengeRequest())
				.SetChallengeShortCode("carkiFelek")
				.SetUsersToChallenge(userIds)
				.SetEndTime(expireTime)
				.SetExpiryTime(expireTime)
				.SetScriptData(scriptData)
				.Send((response) => {
			
				// On success, a confirmation box names the invited player and the issued list is
				// reloaded so the new challenge appears.
				if (response.HasErrors)
				{
					Debug.LogError("Error Creating Challenge:" + response.Errors.JSON);
				}
				else
				{
					String strMessageBoxMessage = string.Format(Localization.Get("Multiplayer_Challenger_ChallengeIssued"), otherPlayerName);
					MessageBox messageBox = instantiateMessageBox();
					messageBox.Message = strMessageBoxMessage;
					GetIssuedChallenges();
				}
		});
	}	
	
	/// <summary>
	/// Refreshes only the received list.
	/// </summary>
	public void BtnRefreshChallengesList()
	{
		GetReceivedChallenges();
	}
	
	public void BtnBackToMenu()
	{	
		Application.LoadLevel("MainMenuRound");
	}	
	
	void toggleSound()
	{
		// Turns the main camera's audio on or off to match the FX setting when the scene starts.
		AudioSource audioSource = Camera.main.GetComponent<AudioSource>();			
		if (SettingsManager.Instance.IsFxOn)
		{
			audioSource.enabled = true;
		}
		else
		{
			audioSource.enabled = false;
		}
	}
	
	private MessageBox instantiateMessageBox()
	{
		// Each call adds a new box under the object named "UI Root" and returns the MessageBox
		// component found on its child named "MessageBox".
		GameObject messageBox = NGUITools.AddChild(GameObject.Find("UI Root"), MessageBoxPrefab);
		MessageBox messageBoxScript = messageBox.transform.FindChild("MessageBox").gameObject.GetComponent<MessageBox>();
		return messageBoxScript;
	}
}
