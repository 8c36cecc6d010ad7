/*
 * Represents one row in a friend or challenge list. On Start it shows an online dot and either an
 * avatar sprite or a Facebook picture. Its buttons act according to acceptMode and cancelMode.
 * Challenge actions fill GameSparksChallengeManager and raise OnInviteAccepted. Decline and
 * withdraw play a scale tween whose finish reloads both challenge lists, and a confirmed removal
 * raises OnFriendRemoved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class FriendEntry : MonoBehaviour 
{
	public enum CancelMode
	{
		CANCEL_INVITE,
		WITHDRAW_INVITE,
		REMOVE_FRIEND
	}

	public enum AcceptMode
	{
		ISSUE_INVITE,
		ACCEPT_INVITE
	}

	public enum BackgroundColorMode
	{
		Green,
		Red,
		Purple
	}

	/// <summary>
	/// Records that show that an invite has just been accepted
	/// Properties: challengeId str, challengedName str, fb id str , displayName str
	/// </summary>
	public delegate void InviteAccepted(string challengeId,string challengedName,string challengerUserId, string challangerFbId, string challengerDisplayName);
	/// <summary>
	/// Raised from acceptChallange with these arguments in order: challenge id, signed-in user
	/// name, challenger id, Facebook id, display name.
	/// </summary>
	public event InviteAccepted OnInviteAccepted;

	public delegate void FriendRemovedHandler(FriendEntry sender);
	/// <summary>
	/// Raised only after the server confirms a removal, and passes this entry.
	/// </summary>
	public event FriendRemovedHandler OnFriendRemoved;
	
	[HideInInspector]
	public GoogleAnalyticsV4 googleAnalytics;
	
	public CancelMode cancelMode;
	public AcceptMode acceptMode;

	public UIButton BtnInvite;
	public UIButton BtnAccept;
	public UIButton BtnCancel;

	public TweenScale scaleTween;

	public UISprite BackgroundSprite;
	public UISprite AvatarSprite;

	public GameObject ShopingAssetsPrefab;
	public GameObject MessageboxPrefab;
	
	[HideInInspector]
	public string challengeId;
	[HideInInspector]
	public string displayName;
	[HideInInspector]
	public string id;
	[HideInInspector]
	public string facebookId;
	[HideInInspector]
	public bool isOnline;
	
	public BackgroundColorMode BackgroundColor
	{ 
		get { return m_backgroundColorMode; }
		set { m_backgroundColorMode = value; } 
	}

	public bool ToggleInvite
	{ 
		set { BtnInvite.gameObject.SetActive(value);} 
	}

	public bool ToggleAccept
	{ 
		set { BtnAccept.gameObject.SetActive(value);} 
	}

	public bool ToggleCancel
	{ 
		set { BtnCancel.gameObject.SetActive(value);} 
	}

	private BackgroundColorMode 	m_backgroundColorMode;
	
	public UILabel DisplayNameLabel;
	public UITexture ProfilePicture;
	public UITexture StatusTexture;
	
	public bool 					IsWheelOnlineFriend;
	public string					avatarName;

	// Use this for initialization
	void Start () 
	{		
		updateFriend ();		
	}
	
	public void BtnWealth()
	{
	}

	/// <summary>
	/// set the avatar if it is a wheel online friend,
	/// otherwise set the facebook profile picture.
	/// </summary>
	void updateFriend()
	{		
		// Online friends get a green dot, others a gray one. A wheel online friend always uses the
		// avatar. Otherwise a known Facebook id loads the profile picture, and with neither the
		// avatar is used.
		StatusTexture.color = isOnline ? Color.green : Color.gray;
		
		if (IsWheelOnlineFriend) 
		{
			useAvatar ();
		}
		else if (facebookId != null) 
		{
			if (displayName != null) 
			{
				// Only the first word of the name is shown, so "Ann Lee" becomes "Ann".
				string[] names = displayName.Split (' ');
				string firstName = names [0];
				DisplayNameLabel.text = firstName;
			} 
			else 
			{
				DisplayNameLabel.text = string.Empty;
			}
	
			ProfilePicture.gameObject.SetActive(true);
			AvatarSprite.gameObject.SetActive(false);
			
			StartCoroutine(getFacebookProfilePicture());
		}
		else
		{
			useAvatar ();
		}
	}

	void useAvatar()
	{
		DisplayNameLabel.text = displayName;

		AvatarSprite.gameObject.SetActive(true);			
		ProfilePicture.gameObject.SetActive(false);	
		
		// An empty avatar name falls back to the no_picture sprite, while a null name is left
		// unchanged.
		if(avatarName == string.Empty)
		{
			avatarName = "no_picture";
		}

		AvatarSprite.spriteName = avatarName;		
	}
	
	IEnumerator getFacebookProfilePicture()
	{
		// Waits for the picture download and then loads it into a new texture.
		// LoadImageIntoTexture resizes the 80 by 80 placeholder to the size of the image.
		WWW www = new WWW ("http://graph.facebook.com/" + facebookId + "/picture?width=452&height=440");
		yield return www; 
		
		if (facebookId != null) 
		{
			Texture2D texture = new Texture2D(80, 80);
			www.LoadImageIntoTexture (texture);
			ProfilePicture.mainTexture = texture;
		}
	}
	
	/// <summary>
	/// BtnAccept that controls the issue and accept challenge button.
	/// </summary>
	public void IssueOrAcceptChallenge()
	{		
		// Both branches log through googleAnalytics, which is hidden in the inspector and has to
		// be assigned by whoever creates the entry.
		if (acceptMode == AcceptMode.ISSUE_INVITE) {
			challengeUser ();			
			googleAnalytics.LogEvent ("Facebook Challenge", "Challenge", "Issue", 0);
		} 
		else if (acceptMode == AcceptMode.ACCEPT_INVITE) {
			acceptChallange ();			
			googleAnalytics.LogEvent ("Facebook Challenge", "Challenge", "Accept", 0);
		}		
	}
	
	void challengeUser()
	{		
		// The manager takes a list of user ids, and here the list holds only this friend's id.
		List<string> friendIds = new List<string> ();
		friendIds.Add (id);
			
		GameSparksChallengeManager.instance.ChallengeUser (friendIds, displayName);
	}
	
	void acceptChallange()
	{			
		// The manager fields are filled before the event fires, so OnInviteAccepted handlers can
		// already read the challenger's details from the manager.
		GameSparksChallengeManager.instance.acceptedIsAvatarActive = IsWheelOnlineFriend;	
		GameSparksChallengeManager.instance.acceptedChalangeId = challengeId;					
		GameSparksChallengeManager.instance.challengerFacebookId = facebookId;
		GameSparksChallengeManager.instance.challengerDisplayName = displayName;
		GameSparksChallengeManager.instance.challengerId = id;
		GameSparksChallengeManager.instance.challengerAvatarId = avatarName;

		string signedInUserName = PlayerPrefs.GetString (PrefKeys.SIGNED_IN_USERNAME);

		if (OnInviteAccepted != null) {
			OnInviteAccepted (challengeId, signedInUserName, id, facebookId, displayName);
		}
	}

	public void CancelOrWithdrawChallenge()
	{
		// Decline and withdraw go straight to the server. Removal first opens a confirmation box,
		// which is given this entry, the method name removeFriend and the display name inserted
		// into the localized text.
		if (cancelMode == CancelMode.CANCEL_INVITE) {
			declineChallenge ();
		} else if (cancelMode == CancelMode.WITHDRAW_INVITE) {
			withdrawChallenge ();			
		} else if (cancelMode == CancelMode.REMOVE_FRIEND) {
						
			GameObject messageboxNGUI = NGUITools.AddChild (GameObject.Find ("UI Root"), MessageboxPrefab);		
			MessageBox messageBox = messageboxNGUI.transform.FindChild("MessageBox").gameObject.GetComponent<MessageBox>();		
			string message = string.Format (Localization.Get("WheelOnlineFriends_ConfirmRemove"), displayName);
			messageBox.ShowMessage(this,"removeFriend",null,message);
		}
	}

	void declineChallenge()
	{						
		// The localized text is filled with the signed-in user name. On success the scale tween is
		// enabled, and when it finishes the challenge lists are reloaded.
		string message = string.Format (Localization.Get("Multiplayer_Withdraw_Challenge_Text"), PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME));
		new DeclineChallengeRequest ()
			.SetChallengeInstanceId (challengeId)
			.SetMessage(message)			
			.Send ((response) => {
						if (response.HasErrors) {
							Debug.Log ("Chalenge request error:" + response.Errors);
						} else {
							scaleTween.enabled = true;

						}		
						
			});
	}

	void withdrawChallenge()
	{			
		// Sends the same message text as declining, and only the request type differs.
		string message = string.Format (Localization.Get("Multiplayer_Withdraw_Challenge_Text"), PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME));
		new WithdrawChallengeRequest ()
			.SetChallengeInstanceId (challengeId)
			.SetMessage (message)
			.Send ((response) => {
				if (response.HasErrors) {					
					Debug.LogError ("Error withdrawing challenge");
				} else {
					scaleTween.enabled = true;					
				}

			});

	}
	
	void removeFriend()
	{
		// Sends a custom GameSparks event with this friend's id. On error it only logs, and the
		// entry stays in place.
		new LogEventRequest_EVT_REMOVE_WHEELONLINE_FRIEND().Set_otherPlayerId(id).Send((response) => {
			
			if(response.HasErrors) {
				
				Debug.Log("Error Remove Friend Request:" + response.Errors.JSON);
			} 
			else 
			{
				Debug.Log("Friend removed from list");
				
				if (OnFriendRemoved != null) {
					OnFriendRemoved(this);
				}
			}   
		});
	}

	public void BtnDisplayShopingAssets()
	{
		// Opens the shop overlay under UI Root and asks it for the assets belonging to this
		// friend's id.
		GameObject shopingAssetsGUI = NGUITools.AddChild (GameObject.Find ("UI Root"), ShopingAssetsPrefab);
		ShopingAssets shopingAssets = shopingAssetsGUI.GetComponent<ShopingAssets> ();		
		shopingAssets.GetShopAssets(id);
	}

	/// <summary>
	/// Asks the manager again for both the received and the issued challenge lists.
	/// </summary>
	public void onScaleTweenFinished()
	{
		// update the challenge lists
		
		GameSparksChallengeManager.instance.GetReceivedChallenges ();
		GameSparksChallengeManager.instance.GetIssuedChallenges ();
	}
}
