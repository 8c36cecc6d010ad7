/*
 * Runs the startup screen. It localizes the loading label, hooks the GameSparks availability and
 * authentication callbacks, starts loading an AdMob interstitial, and polls every three seconds
 * until the backend is available. Once the backend is available, it checks the server's required
 * Android version and pushes the stored display name and avatar to the player record.
 * displayAdMobInter leaves for the main menu, either directly or through the ad's close handler.
 * An outdated build instead gets a message box whose buttons open the store or quit.
 */
using UnityEngine;
using System;
using System.Collections;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

using GoogleMobileAds.Api;

public class Intro : MonoBehaviour {

	public GoogleAnalyticsV4 googleAnalytics;

	public UILabel LoadingLabel;

	/// <summary>
	/// Static, so the purchase flags read in Start stay readable through the class after this scene
	/// is left.
	/// </summary>
	public static bool UnlimtedCredits = false;
	public static bool AdsRemoved = false;

	public UISprite Logo;



	public GameObject MessageBoxPrefab;

	private int _checkCount = 0;
	private const int MaxCheck = 5;


	public static bool IsGSAvailble;

	private static int IOS_VERSION = 7;
	/// <summary>
	/// Build number compared with the server's ANDROID version.
	/// </summary>
	private static int ANDROID_VERSION = 13;

	private string storeURL = string.Empty;

	private InterstitialAd admobInterAd;



	/// <summary>
	/// Adds the message box prefab under the scene's UI Root and returns the MessageBox on its
	/// child named MessageBox; both objects must exist under those names.
	/// </summary>
	private MessageBox instantiateMessageBox()
	{
		GameObject msgbox = NGUITools.AddChild(GameObject.Find("UI Root"), MessageBoxPrefab);
		MessageBox msgboxComponent = msgbox.transform.FindChild("MessageBox").gameObject.GetComponent<MessageBox>();

		return msgboxComponent;
	}


	// Use this for initialization
	void Start () {

		// Set Loading Label
		if(SettingsManager.Instance.Language == SettingsManager.LanguageType.TR)
		{
			LoadingLabel.text = "YÜKLENİYOR...";
		}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.EN)
		{
			LoadingLabel.text = "LOADING...";
		}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.DE)
		{
			LoadingLabel.text = "Laden...";
		}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.FR)
		{
			LoadingLabel.text = "chargement...";
		}

		//Register GSSDK availability

		GS.GameSparksAvailable = 
			(isAvailable)=>{
			// Logs on every call, but only a true value goes on to device authentication.
			DebugPanel.Log("GS", "GS is ready");
			IsGSAvailble = isAvailable;
			if(!isAvailable){
				return;
			}

			// when ready, request 
			new DeviceAuthenticationRequest().Send((response) => {
				
				if (response.HasErrors) {
					Debug.Log("Device Authentication Error:" + response.Errors.JSON);
				}else{
					// A first-time device account is credited 20 gems.
					bool isNewPlayer = response.NewPlayer.Value;
					if(isNewPlayer){
						CurrencyManager.Instance.UpdateGemsBalance(true, 20);
					}
				}
				
			});

		};


		GS.GameSparksAuthenticated = 
			(playerId)=>{
			Debug.Log("GS Authenticated for user:" + playerId);

			PlayerPrefs.SetString(PrefKeys.SIGNED_IN_ID, playerId);
			GameSparksLoginManager.userId = playerId;
		};

		initAdMobInter ();
		StartCoroutine (checkGSAvailability());
		
		googleAnalytics.LogScreen ("Intro");

		// Purchases are stored as 0/1 ints, and a missing key reads as 0, which is false.
		UnlimtedCredits = Convert.ToBoolean(PlayerPrefs.GetInt(PrefKeys.STORE_PURCHASED_UNLIMITED_CREDITS,0));
		AdsRemoved = Convert.ToBoolean(PlayerPrefs.GetInt(PrefKeys.STORE_PURCHASED_REMOVE_ADS,0));

	}


	/// <summary>
	/// Reschedules itself every 3 seconds until IsGSAvailble is true, then runs the version check
	/// and the player info update.
	/// </summary>
	IEnumerator checkGSAvailability(){
		yield return new WaitForSeconds(3);

		// _checkCount counts finished polls, so this branch runs on the sixth poll, about 18
		// seconds in.
		if(!IsGSAvailble && _checkCount == MaxCheck){
		
			displayAdMobInter();
		

			// No Internet Connection
			
		}

		_checkCount++;

		if(IsGSAvailble){
			checkForcedVersion();
			updatePlayerInfo();
		}else{
			StartCoroutine(checkGSAvailability());
		}
	}



	/// <summary>
	/// The version check needs an authenticated session; if authentication fails here, startup
	/// goes on without it.
	/// </summary>
	private void checkForcedVersion(){
		// Check Version

		if(!GS.Authenticated){
			new DeviceAuthenticationRequest().Send( (response) =>
			{
				if(!response.HasErrors){
					requestCheckVersionService();
				}else{
					displayAdMobInter();
				}
			});
		}else{
			requestCheckVersionService();
		}
	}

	/// <summary>
	/// Reads ScriptData.ANDROID.version and storeURL_world from the event response; when the
	/// response has no script data, the check is skipped.
	/// </summary>
	private void requestCheckVersionService(){
		new LogEventRequest_EVT_VERSION_CHECK().Send((response) => {

			GSData scriptData = response.ScriptData;
			if(scriptData == null){
				displayAdMobInter();
				return;
			}

			GSData androidInfo = scriptData.GetGSData("ANDROID");
			
			string version = androidInfo.GetString("version");
			string stURL = androidInfo.GetString("storeURL_world");
			
			
			// Example: with ANDROID_VERSION 13, a server version of 14 shows the update prompt,
			// while 13 or lower moves on to the ad and the main menu.
			if(ANDROID_VERSION < int.Parse(version)){
				
				storeURL = stURL;
				// The box calls msgbox_accept or msgbox_cancel on this component by name, and both
				// of them quit the app.
				instantiateMessageBox().ShowMessage(this,"msgbox_accept","msgbox_cancel",Localization.Get("VersionCheck_Update"));
				
			}else{
				
				displayAdMobInter();
				
			}
			
		});
	}

	/// <summary>
	/// A missing display name gets a generated one that is saved for later launches; a missing
	/// avatar becomes no_picture for this request only.
	/// </summary>
	private void updatePlayerInfo(){
		// Update Player Info
		string displayName = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
		
		if(displayName == string.Empty){
			displayName = MainMenuV2.GenerateRandomName(true);
			PlayerPrefs.SetString(PrefKeys.PLAYER1_DISPLAY_NAME, displayName);
		}
		
		string avatarName = PlayerPrefs.GetString(PrefKeys.PLAYER1_AVATAR_NAME);
		
		if(string.IsNullOrEmpty(avatarName)){
			avatarName = "no_picture";
		}
		
		RequestPlayerInfoUpdate(displayName,avatarName);
	}



	/// <summary>
	/// Static, so it needs no Intro instance; it sends name and avatar as GSData under path META,
	/// and errors are only logged.
	/// </summary>
	public static void RequestPlayerInfoUpdate(string displayName, string avatarName)
	{
		
		
		GSData infoData = new GSData(new System.Collections.Generic.Dictionary<string, object>() {{"displayName",displayName},{"avatarName",avatarName}});
		
		new LogEventRequest_EVT_UPDATE_PLAYER_INFO().Set_PATH("META").Set_VAL(infoData).Send((response)=>{
			
			if(response.HasErrors){
				Debug.Log("Error Update Player Info:" + response.Errors.JSON);
			}
			
			
		});
		
		
		
	}

	public void msgbox_accept(){
		Application.OpenURL(storeURL);
		Application.Quit();
	}

	public void msgbox_cancel(){
		Application.Quit();
	}


	private void initAdMobInter(){
		
		admobInterAd = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
		
		AdRequest request = new AdRequest.Builder().Build();
		admobInterAd.LoadAd(request);

		admobInterAd.AdClosed += new System.EventHandler<System.EventArgs>(admob_adClosed);
	}

	private void admob_adClosed(object sender,System.EventArgs e){
		Application.LoadLevel ("MainMenuRound");
	}

	/// <summary>
	/// With no ad loaded it goes straight to MainMenuRound; with ads removed it calls the close
	/// handler itself.
	/// </summary>
	private void displayAdMobInter(){

		if(!admobInterAd.IsLoaded()){

			Application.LoadLevel ("MainMenuRound");
		
		}else{
			
			if(!AdsRemoved){
				admobInterAd.Show();
			}else{
				admob_adClosed(this,null);
			}
			
		}
		

	}


}
