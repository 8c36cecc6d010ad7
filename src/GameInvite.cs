/*
 * Shows one incoming challenge with the challenger's name, expiry date and Facebook picture.
 * Accepting copies the challenge details into GameSparksChallengeManager and raises
 * OnInviteAccepted. Declining sends a request and, on success, plays the scale tween, after which
 * DestroyAfterTween removes the object.
 */
using UnityEngine;
using System.Collections;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

public class GameInvite : MonoBehaviour 
{
	/// <summary>
	/// Records that show that an invite has just been accepted
	/// Properties: challengeId str, fb id str , displayName str
	/// </summary>
	public delegate void InviteAccepted(string challengeId, string challengerUserId, string challangerFbId, string challengerDisplayName);
	public event InviteAccepted OnInviteAccepted;

	[HideInInspector]
	public string friendDisplayName;
	[HideInInspector]
	public string expiryDate;
	[HideInInspector]
	public string challengeId;
	[HideInInspector]
	public string facebookId;
	[HideInInspector]
	public string challengerId;
		
	public UILabel FriendDisplayNameLabel;
	public UILabel ExpiryDateLabel;	
	public UITexture ProfilePicture;
	
	bool canDestroy = false;
	
	// Use this for initialization
	void Start () 
	{				
		FriendDisplayNameLabel.text = friendDisplayName;			
		// The expiry date goes on a second line beneath the localized heading.
		ExpiryDateLabel.text = Localization.Get("Multiplayer_Play_FacebookFriends_Expiries") + "\n" + expiryDate;

		StartCoroutine(getFacebookProfilePicture());					
	}
	
	IEnumerator getFacebookProfilePicture()
	{
		// Once the request finishes, the downloaded picture replaces the 80 by 80 placeholder
		// texture, but only if facebookId is still set.
		WWW www = new WWW ("http://graph.facebook.com/" + facebookId + "/picture?width=210&height=210");
		yield return www; 
		
		if (facebookId != null) {
			Texture2D texture = new Texture2D(80, 80);
			www.LoadImageIntoTexture (texture);
			
			ProfilePicture.mainTexture = texture;
		}
	}	
	
	/// <summary>
	/// BtnAccept that controls the accept challenge button.
	/// </summary>
	public void AcceptChallange()
	{		
		GameSparksChallengeManager.instance.acceptedChalangeId = challengeId;
		GameSparksChallengeManager.instance.challengerFacebookId = facebookId;
		GameSparksChallengeManager.instance.challengerDisplayName = friendDisplayName;
		GameSparksChallengeManager.instance.challengerId = challengerId;
		
		if (OnInviteAccepted != null) {
			// The arguments follow the delegate order: challenge id, challenger id, Facebook id
			// and display name.
			OnInviteAccepted (challengeId, challengerId, facebookId, friendDisplayName);
		}				
	}
	
	public void DeclineChallenge()
	{						
		new DeclineChallengeRequest ()
			.SetChallengeInstanceId (challengeId)																					
			.Send ((response) => {
			if (response.HasErrors) {
				Debug.Log ("Chalenge request error:" + response.Errors);							
			} else {
				// canDestroy is set only here, so the tween's finish removes the object only after
				// a successful decline.
				canDestroy = true;
				gameObject.GetComponent<TweenScale>().Toggle();
			}		
			
		});
	}

	public void DestroyAfterTween()
	{
		// Without a successful decline this does nothing and leaves the invite in place.
		if (canDestroy) {		
			Destroy(gameObject);						
		}
	}
	
}
