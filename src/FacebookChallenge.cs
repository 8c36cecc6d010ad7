/*
 * Drives the multiplayer challenge screen. Awake loads the saved list mode into a static field,
 * and Start uses it to show the share button or the random-player button. The button handlers
 * start random matchmaking or check the match credits.
 */
using UnityEngine;

using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

public class FacebookChallenge : MonoBehaviour 
{
	public GameObject 			TransferMatchCreditsPrefab;
	public Transform			FacebookShareButton;
	public Transform			RandomPlayerButton;

	public static MainMenuV2.MultiplayerListMode ListMode;

	void Awake()
	{
		ListMode = (MainMenuV2.MultiplayerListMode)PlayerPrefs.GetInt (PrefKeys.MULTIPLAYER_LIST_MODE);
	}

	// Use this for initialization
	void Start () 
	{
		// Received matches hide the random-player button, and the share button appears only after
		// a Facebook login. Modes other than these two leave both buttons as they are.
		if (ListMode == MainMenuV2.MultiplayerListMode.ReceivedMatches) 
		{
			if(MainMenuV2.IsFacebookLogin)
			   FacebookShareButton.gameObject.SetActive(true);
			
			RandomPlayerButton.gameObject.SetActive (false);
		} 
		else 
		{
			if(ListMode == MainMenuV2.MultiplayerListMode.RecentUsers)
			{
				FacebookShareButton.gameObject.SetActive(false);
				RandomPlayerButton.gameObject.SetActive (true);
			}
		}
	}
	
	public void BtnRandomMatch()
	{		
		GameSparksMatchManager.Instance.StartFindMatchRequest (PlayerPrefs.GetString (PrefKeys.SIGNED_IN_USERNAME));
		GameSparksMatchManager.Instance.googleAnalytics = GoogleAnalyticsV4.instance;
	}

	public bool IsMatchCreditsAvailable()
	{	
		if (Intro.UnlimtedCredits) 
			return true;
		
		// Only a count of exactly zero blocks the match and opens the credit transfer window under
		// UI Root.
		if (MainMenuV2.MatchCredits == 0) {
			NGUITools.AddChild (GameObject.Find ("UI Root"), TransferMatchCreditsPrefab);			
			return false;
		}
		
		return true;
	}
		
}
