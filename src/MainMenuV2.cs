/*
 * Runs the main menu screen. Start loads saved state from PlayerPrefs (level, match credits,
 * display name, avatar), shows a banner ad, applies sound and language settings, and subscribes to
 * login, stats and currency events on singleton managers; OnDestroy removes those subscriptions.
 * Online and friend play reset cloud categories and load the challenge scene once QuestionManager
 * reports the reset. Offline play spends a match credit, stores a GAME_MODE and goes through
 * startOfflineGame, importing questions first if none exist locally. PlayerPrefs carries the
 * chosen mode, names and category into the game scene, and the static IsFacebookLogin flag carries
 * login state across menu reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using Facebook.Unity;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine.UI;
using TouchScript.Gestures;
using UnityEngine.Advertisements;

public class MainMenuV2 : MonoBehaviour {
	public GoogleAnalyticsV4 googleAnalytics;
	public UILabel DisplayNameLabel;
	public UITexture ProfilePicture;
	public Transform InvitationsContainer;
	public UILabel NmbrInvitaionsLabel;
	public UIButton ToggleFx;
	public UILabel PlayerExperience;
	public UILabel PlayerStatsRank;
	public UISprite RankSprite;
	public GameObject EditProfilePrefab;
	public GameObject ShopingAssetsPrefab;
	public UISprite AvatarSprite;
	public GameObject MessageBoxPrefab;
	public UIButton BtnPlayWithFacebookFriends;
	public UIButton BtnPlayWithOthers;
	public UIButton BtnPlaySideBySide;
	public UIButton BtnPlayWithComputer;
	public UIButton BtnLoginFacebook;
	public UIButton EditProfileButton;
	public UILabel CoinsLabel;
	public UILabel GemsLabel;
	public UIButton LanguageButton;
	public GameObject LanguageSelectorPrefab;
	public UILabel MatchCreditsLabel;
	public UI2DSprite MatchCreditsInfinity;
	/// <summary>
	/// Static, so it keeps its value across scene loads. Each change in this class writes it back
	/// to PrefKeys.MATCH_CREDITS.
	/// </summary>
	public static int MatchCredits;
	public GameObject TransferMatchCreditsPrefab;
	public UILabel LevelLabel;
	public GameObject HelpPrefab;
	private GameObject go_languageSelector;
	private string m_userId;
	private string m_FBId;
	private GameObject go_ShopingAssets;
	private int m_rank;
	/// <summary>
	/// Static so that RemoveBannerAds can reach the current banner without an instance.
	/// </summary>
	public static BannerView bannerView;
	/// <summary>
	/// Static, so when the menu reloads Start can still see a login made on an earlier visit.
	/// </summary>
	public static bool IsFacebookLogin = false;
	private const string AD_UNIT_ID = "YOUR_ADMOB_BANNER_UNIT_ID";
	/// <summary>
	/// Gem cost of one match credit, checked against CurrencyManager.Instance.Gems in
	/// BtnBuyMatchCredits.
	/// </summary>
	private const long MATCH_CREDITS_GEM_PRICE = 2;

	/// <summary>
	/// Stored as an int under MULTIPLAYER_LIST_MODE before the FacebookChallange scene loads. Only
	/// Friends and RecentUsers are written here.
	/// </summary>
	public enum MultiplayerListMode{
		Friends,
		RecentUsers,
		ReceivedMatches
	}

	/// <summary>
	/// Adds the prefab under "UI Root" and returns the MessageBox component from its child named
	/// "MessageBox". Callers then set Message or call ShowMessage.
	/// </summary>
	private MessageBox instantiateMessageBox(){
		GameObject go_messageBox = NGUITools.AddChild(GameObject.Find("UI Root"),MessageBoxPrefab);
		MessageBox messageBox = go_messageBox.transform.FindChild("MessageBox").gameObject.GetComponent<MessageBox>();
		return messageBox;
	}

	private void Start(){
		//Display level label
		LevelLabel.text = PlayerPrefs.GetInt(PrefKeys.SIGNED_IN_LEVEL).ToString();
		//Set match credits label
		MatchCredits = PlayerPrefs.GetInt(PrefKeys.MATCH_CREDITS,5);
		MatchCreditsLabel.text = MatchCredits.ToString();
		// With unlimited credits the count is still loaded, but its label is swapped for the
		// infinity sprite.
		if(Intro.UnlimtedCredits){
			MatchCreditsLabel.gameObject.SetActive(false);
			MatchCreditsInfinity.gameObject.SetActive(true);
		}
		//Display banner add
		displayAdMobBanner();
		//Init settings
		initSettings();
		//Make sure we are playing music if settings are correct
		toggleSound();
		//Update local Settings
		SettingsManager.Instance.loadSettings();
		//Set localized sprites
		updateLocaleSpesificSprites();

		//If the user signed in with FAcebook successfullt, change Display Name label and out .
		if(IsFacebookLogin){
			updateLoggedInFacebookUser();
		}
		// m_userId is set only when updateLoggedInFacebookUser ran above; otherwise it is still
		// null here.
		if(Intro.IsGSAvailble){
			GameSparksLoginManager.Instance.RequestUserStats(m_userId);
			checkInivites();
		}

		// OnDestroy removes each of these handlers. A delegate built from the same method and
		// target compares equal, so the -= there matches the += here.
		m_gameSparksLoginManager = GameSparksLoginManager.Instance;
		m_gameSparksLoginManager.OnFacebookLoggedIn += new GameSparksLoginManager.FacebookLoggedInHandler(gameSparksLogin_OnFacebookLoggedIn);
		m_gameSparksLoginManager.OnFacebookLoginError += new GameSparksLoginManager.FacebookLoginErrorHandler(gameSparksLogin_OnFacebookLoginError);
		m_gameSparksLoginManager.OnPlayerStatsReceived += new GameSparksLoginManager.PlayerStatsReceivedHandler(HandleOnPlayerStatsReceived);
		m_gameSparksLoginManager.OnFacebookLoggedOut += new GameSparksLoginManager.FacebookLoggedOutHandler(HandleOnFacebookLoggedOut);

		//Get display name
		string displayName = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
		// An empty name means no name has been stored yet. A random name is generated, saved, and
		// sent to GameSparks when it is available.
		if(displayName == string.Empty){
			//Name is not assigned, generate a new name
			string tempName = GenerateRandomName(true);
			PlayerPrefs.SetString(PrefKeys.PLAYER1_DISPLAY_NAME,tempName);
			DisplayNameLabel.text = tempName;
		}else{
			// A Facebook user sees the signed-in name, but PLAYER1_DISPLAY_NAME is left as is,
			// because HandleOnFacebookLoggedOut restores the label from it.
			if(IsFacebookLogin){
				DisplayNameLabel.text = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME);
			}else{
				DisplayNameLabel.text = displayName;
				PlayerPrefs.SetString(PrefKeys.SIGNED_IN_USERNAME,displayName);
			}
		}
		//Get Avatar
		string avatarName = PlayerPrefs.GetString(PrefKeys.PLAYER1_AVATAR_NAME);
		// The avatar sprite is shown only for a local profile. Facebook users get ProfilePicture
		// from updateUserPicture instead.
		if(!IsFacebookLogin){
			AvatarSprite.gameObject.SetActive(true);
			AvatarSprite.spriteName = avatarName;
		}else{
			AvatarSprite.gameObject.SetActive(false);
		}

		//Refresh and display currency balance
		CurrencyManager.Instance.OnCurrenciesReceived += new CurrencyManager.PlayerCurrenciesReceivedHandler(coinManager_OnCurrenciesReceived);
		CurrencyManager.Instance.RequestAccountCurrencies();
		//Load the player's shoping items, which sets them up on the first run
		ShopManager.Instance.RequestPlayerShopItems(GameSparksLoginManager.userId);

		// FIRST_TIME_RUN defaults to 1, which opens the help overlay. help_OnHelpClosed clears the
		// flag so the overlay does not open again from here.
		int firstTimeRun = PlayerPrefs.GetInt(PrefKeys.FIRST_TIME_RUN,1);
		if(firstTimeRun == 1){
			GameObject  obj_help =NGUITools.AddChild(GameObject.Find("UI Root"),HelpPrefab);
			Help help = obj_help.GetComponent<Help>();
			help.OnHelpClosed += new Help.HelpClosedHandler(help_OnHelpClosed);
		}
	}

	/// <summary>
	/// Clears the first-run flag, detaches itself, and opens the profile editor so a new player can
	/// set a name and avatar.
	/// </summary>
	private void help_OnHelpClosed(Help help){
		PlayerPrefs.SetInt(PrefKeys.FIRST_TIME_RUN,0);
		help.OnHelpClosed -= new Help.HelpClosedHandler(help_OnHelpClosed);
		BtnEditProfile();
	}

	private void coinManager_OnCurrenciesReceived(long coins, long gems){
		CoinsLabel.text = coins.ToString();
		GemsLabel.text = gems.ToString();
	}

	private void OnLanguageSeledted_handler(SettingsManager.LanguageType lang){
		LanguageButton.normalSprite = SettingsManager.Instance.LanguageCode;
		updateLocaleSpesificSprites();
		DestroyImmediate(go_languageSelector);
	}

	/// <summary>
	/// Both QuestionManager handlers are removed even if only one, or neither, was added. Removing
	/// a delegate that is not subscribed does nothing in C#.
	/// </summary>
	private void OnDestroy(){
		m_gameSparksLoginManager.OnFacebookLoggedIn -= new GameSparksLoginManager.FacebookLoggedInHandler(gameSparksLogin_OnFacebookLoggedIn);
		m_gameSparksLoginManager.OnFacebookLoginError -= new GameSparksLoginManager.FacebookLoginErrorHandler(gameSparksLogin_OnFacebookLoginError);
		m_gameSparksLoginManager.OnPlayerStatsReceived -= new GameSparksLoginManager.PlayerStatsReceivedHandler(HandleOnPlayerStatsReceived);
		m_gameSparksLoginManager.OnFacebookLoggedOut -= new GameSparksLoginManager.FacebookLoggedOutHandler(HandleOnFacebookLoggedOut);
		CurrencyManager.Instance.OnCurrenciesReceived -= new CurrencyManager.PlayerCurrenciesReceivedHandler(coinManager_OnCurrenciesReceived);
		QuestionManager.Instance.OnCloudCategoriesReset -= new QuestionManager.CloudCategoriesResetHandler(questionManager_CloudCategoriesResetFriends);
		QuestionManager.Instance.OnCloudCategoriesReset -= new QuestionManager.CloudCategoriesResetHandler(questionManager_CloudCategoriesResetRecentPlayers);
	}

	/// <summary>
	/// Builds a localized "PREFIX-NNNN" name from the last four characters of the current time in
	/// seconds. For example, a value ending in ...45678 gives "PLAYER-5678" in English. For a
	/// language other than EN, TR, DE or FR the name stays empty.
	/// </summary>
	public static String GenerateRandomName(bool updateGameSparks){

		string playerName = string.Empty;
		string rand_suffix = Facebook.Unity.Utilities.TotalSeconds(DateTime.Now).ToString();
		rand_suffix = rand_suffix.Substring(rand_suffix.Length - 4);
		if(SettingsManager.Instance.Language == SettingsManager.LanguageType.EN){
			playerName = "PLAYER-"+rand_suffix;
		}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.TR){
			playerName = "OYUNCU-"+rand_suffix;
		}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.DE){
			playerName = "SPIELER-"+rand_suffix;
		}else if(SettingsManager.Instance.Language == SettingsManager.LanguageType.FR){
			playerName = "JOUEUR-"+rand_suffix;
		}
		//Only save to gamesparks if we are cureently logged in,otherwise update will ne done after login
		if(Intro.IsGSAvailble && updateGameSparks){
			// The response callback is empty, so a failed update is not reported.
			new ChangeUserDetailsRequest().SetDisplayName(playerName).Send((response) => {});
		}
		return playerName;
	}

	//Menu Button Actions
	//////////////////////////////////////
	private void onAutoMatchToggled(bool isOn){
		SettingsManager.Instance.IsAutoMatchAvailable = isOn;
		if(isOn){
			//Start matchmaking
			GameSparksMatchManager.Instance.StartFindMatchRequest(DisplayNameLabel.text);
			GameSparksMatchManager.Instance.googleAnalytics = googleAnalytics;
		}
	}

	public void BtnSelectLanguage(){
		//Display langauge Selector
		if(go_languageSelector == null){
			go_languageSelector = NGUITools.AddChild(GameObject.Find("UI Root"),LanguageSelectorPrefab);
			LanguageSelector languageSelector = go_languageSelector.GetComponent<LanguageSelector>();
			languageSelector.OnLanguageSelected += new LanguageSelector.OnLanguageSelectedHandler(OnLanguageSeledted_handler);
		}
	}

	/// <summary>
	/// Copies login data from GameSparksLoginManager's static fields. m_FBId must be set before the
	/// coroutine starts because the picture URL is built from it.
	/// </summary>
	private void updateLoggedInFacebookUser(){
		DisplayNameLabel.text = GameSparksLoginManager.displayName;
		EditProfileButton.gameObject.SetActive(false);
		m_userId = GameSparksLoginManager.userId;
		m_FBId = GameSparksLoginManager.facebookId;
		StartCoroutine(updateUserPicture());
	}

	/// <summary>
	/// Lists up to 30 received challenges with this short code and shows their count as a badge.
	/// The container is hidden when there are none. On an error response nothing changes.
	/// </summary>
	private void checkInivites(){

		new GameSparks.Api.Requests.ListChallengeRequest()
			.SetShortCode("carkiFelek")
			.SetState("RECEIVED")
			.SetEntryCount(30)
			.Send((response) => {
				if (!response.HasErrors) {
					if(response.ChallengeInstances.Count() > 0){
						Debug.Log("Challenge Response Received");
						InvitationsContainer.gameObject.SetActive(true);
						NmbrInvitaionsLabel.text = response.ChallengeInstances.Count().ToString();
					}else{
						if(InvitationsContainer != null){
							InvitationsContainer.gameObject.SetActive(false);
						}
					}
				}
			});
	}

	private void HandleOnPlayerStatsReceived(GameSparksLoginManager.PlayerStats stats){
		PlayerExperience.text = stats.Experience.ToString();
		PlayerStatsRank.text = stats.LeaderboardLine.ToString();
		RankSprite.gameObject.SetActive(true);
		RankSprite.spriteName = stats.RankSpriteName;

		//Track it by achievement
		int oldRank = AchievementManager.Instance.PlayerRank;
		m_rank = stats.Rank;
		AchievementManager.Instance.PlayerRank = m_rank;
		// An oldRank of 0 means no rank was stored before, so the first stats only record the
		// rank. Progress is reported only when the rank number rises, for example 3 to 5 reports
		// 5, while 5 to 3 reports nothing.
		if(oldRank != 0 && m_rank > oldRank){
			AchievementManager.Instance.ProgressRank(m_rank);
		}
		PlayerPrefs.SetString(PrefKeys.SIGNED_IN_RANK_SPRITE_NAME,stats.RankSpriteName);

		//Used for profile info UI
		playerStats = stats;
	}

	//Callbacks
	//////////////////////////////////////////////////////////
	private void gameSparksLogin_OnFacebookLoggedIn(){
		try{
			QuestionManager.Instance.ResetCloudCategories();
			RequestUserInfo();
			//Set flag
			IsFacebookLogin = true;
			EditProfileButton.gameObject.SetActive(false);
			BtnLoginFacebook.gameObject.SetActive(false);

			// The two strings match the method name checkInivites on this component, so renaming
			// that method means updating them.
			instantiateMessageBox().ShowMessage(this,"checkInivites","checkInivites",Localization.Get("Menu_Facebook_Login_Success"));
			initPushNotifiications();
			googleAnalytics.LogEvent("Facebook Login", "Login", "Status", 1);
		}catch(Exception e){
			Debug.LogError("Error Processing Facebook Success:"+e.StackTrace);
		}
	}

	/// <summary>
	/// Stores the account's name, user id and "FB" external id on GameSparksLoginManager's static
	/// fields, requests stats for that user, then updates the menu through
	/// onFacebookUserInfoReceived. Errors are logged only.
	/// </summary>
	public void RequestUserInfo(){
		new GameSparks.Api.Requests.AccountDetailsRequest()
			.Send((response) => {
				if (response.HasErrors) {
					Debug.LogException(new Exception("Game Sparks Error: Error Requesting User Info"));
				} else {
					GameSparksLoginManager.displayName = response.DisplayName;
					GameSparksLoginManager.userId = response.UserId;
					GameSparksLoginManager.facebookId = response.ExternalIds.GetString("FB");
					m_gameSparksLoginManager.RequestUserStats(response.UserId);
					onFacebookUserInfoReceived(response.DisplayName,response.UserId,response.ExternalIds.GetString("FB"));
				}
			});
	}

	/// <summary>
	/// Restores the local profile view: the saved local name, the edit button and the login button
	/// come back, and the picture and rank sprite are hidden.
	/// </summary>
	private void HandleOnFacebookLoggedOut(){
		IsFacebookLogin = false;
		DisplayNameLabel.text = PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME);
		EditProfileButton.gameObject.SetActive(true);
		ProfilePicture.gameObject.SetActive(false);
		RankSprite.gameObject.SetActive(false);
		BtnLoginFacebook.gameObject.SetActive(true);
		BtnLoginFacebook.normalSprite = Localization.Get("img_btn_fb_login");;
	}
	/// <summary>
	/// Shows the localized error text followed by the message from the login manager, and logs a
	/// status of 0 to analytics.
	/// </summary>
	private void gameSparksLogin_OnFacebookLoginError(string errMessage){
		instantiateMessageBox().Message = Localization.Get("Menu_Facebook_LoginError")+errMessage;
		googleAnalytics.LogEvent("Facebook Login", "Login", "Status", 0);
	}
	private void onFacebookUserInfoReceived(string displayName,string userId,string fbId){
		Debug.Log("Display Name:"+displayName); 
		Debug.Log("User Id:"+userId);
		Debug.Log("Facebook Id:"+fbId);

		try{
			Debug.Log("Step-1:");
			// Only the first word is kept, so "First Last" becomes "First". An empty name splits
			// to one empty entry, so index 0 is always present.
			string[] splittedDisplayname = displayName.Split(' ');
			Debug.Log("Step-2:");
			displayName = splittedDisplayname[0];
			Debug.Log("Step-3:");
			PlayerPrefs.SetString(PrefKeys.SIGNED_IN_USERNAME,displayName);
			Debug.Log("Step-4:");
			DisplayNameLabel.text = displayName;
			Debug.Log("Step-5:");
			m_userId = userId;
			m_FBId = fbId;
			Debug.Log("Step-6:");
			StartCoroutine(updateUserPicture());
			Debug.Log("Step-7:");
			if(AvatarSprite.gameObject.activeSelf){
				Debug.Log("Step-8:");
				AvatarSprite.gameObject.SetActive(false);
			}
		}catch(Exception e){
			Debug.LogError("Error Processing Facebook User Info:"+e.StackTrace);
		}
	}

	/// <summary>
	/// Downloads the Facebook profile picture and shows it in ProfilePicture. LoadImageIntoTexture
	/// resizes the texture to the downloaded image, so 118x132 is only its starting size.
	/// </summary>
	IEnumerator updateUserPicture(){
		WWW www = new WWW("https://graph.facebook.com/"+m_FBId+"/picture?width=895&height=695");
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			Debug.Log (www.error);
		}
		Texture2D tempPic = new Texture2D (118, 132);
		www.LoadImageIntoTexture (tempPic);
		ProfilePicture.gameObject.SetActive (true);
		ProfilePicture.mainTexture = tempPic;
		BtnLoginFacebook.gameObject.SetActive(false);
	}
	/// <summary>
	/// Sets up GCM with the sender ids. The registered callback sends the device's registration id
	/// to GameSparks through registerPush.
	/// </summary>
	private void initPushNotifiications(){
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
		GCM.Initialize ();

		string[] senderIds = new string[]
		{
			"YOUR_GCM_SENDER_ID"
		};

		GCM.Register (senderIds);

		// registration id received for the device
		GCM.SetRegisteredCallback((string registrationId) => {
			Debug.Log("Registered!!! " + registrationId);
			DebugPanel.Log("GCM","Registered");
			registerPush(GCM.GetRegistrationId());
		});
	}

	/// <summary>
	/// Sends the push id to GameSparks. A failure is only written to DebugPanel.
	/// </summary>
	private void registerPush(string registerationId){
		if(registerationId != null){
			DebugPanel.Log("Device Id",registerationId);
		}
		new GameSparks.Api.Requests.PushRegistrationRequest()
			.SetPushId(registerationId)
			.Send((response) => {
				if(response.HasErrors){
					DebugPanel.Log("Push register","Error");
				}
			});
	}

	public void BtnPlayFacebook(){
		// Removing before adding keeps exactly one subscription, however many times the button is
		// pressed.
		QuestionManager.Instance.OnCloudCategoriesReset -= new QuestionManager.CloudCategoriesResetHandler(questionManager_CloudCategoriesResetFriends);
		QuestionManager.Instance.OnCloudCategoriesReset += new QuestionManager.CloudCategoriesResetHandler(questionManager_CloudCategoriesResetFriends);
		QuestionManager.Instance.ResetCloudCategories();
	}
	/// <summary>
	/// Works like BtnPlayFacebook but needs GameSparks; without it a localized message box is shown
	/// instead.
	/// </summary>
	public void BtnPlayOnline(){
		if(Intro.IsGSAvailble){
			QuestionManager.Instance.OnCloudCategoriesReset -= new QuestionManager.CloudCategoriesResetHandler(questionManager_CloudCategoriesResetRecentPlayers);
			QuestionManager.Instance.OnCloudCategoriesReset += new QuestionManager.CloudCategoriesResetHandler(questionManager_CloudCategoriesResetRecentPlayers);
			QuestionManager.Instance.ResetCloudCategories();
		}else{
			MessageBox messageBox = instantiateMessageBox();
			messageBox.Message  = Localization.Get("Menu_GS_Not_Availble");
		}
	}
	/// <summary>
	/// When the category reset finishes, the list mode is stored for the FacebookChallange scene to
	/// read, and that scene is loaded.
	/// </summary>
	private void questionManager_CloudCategoriesResetFriends(){
		PlayerPrefs.SetInt(PrefKeys.MULTIPLAYER_LIST_MODE,(int)MainMenuV2.MultiplayerListMode.Friends);
		SceneManager.LoadScene("FacebookChallange");
	}
	private void questionManager_CloudCategoriesResetRecentPlayers(){
		PlayerPrefs.SetInt(PrefKeys.MULTIPLAYER_LIST_MODE,(int)MainMenuV2.MultiplayerListMode.RecentUsers);
		SceneManager.LoadScene("FacebookChallange");
	}

	/// <summary>
	/// Returns false only when the count is exactly 0, and then opens the transfer dialog. A new
	/// transfer handler is added each time the dialog opens.
	/// </summary>
	public bool IsMatchCreditsAvailable(){
		if(Intro.UnlimtedCredits){
			return true;
		}
		if(MatchCredits == 0){
			GameObject go_transferMatchCredits = NGUITools.AddChild(GameObject.Find("UI Root"),TransferMatchCreditsPrefab);
			TransferMatchCredits transferCredits = go_transferMatchCredits.GetComponent<TransferMatchCredits>();
			transferCredits.OnMatchCreditsTransfered += new TransferMatchCredits.MatchCreditsTRansferedHandler(transferCredits_OnCreditsTransfered);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Refreshes currencies and reads the label value back from PlayerPrefs, not from the static
	/// field.
	/// </summary>
	private void transferCredits_OnCreditsTransfered(){
		CurrencyManager.Instance.RequestAccountCurrencies(); 
		MatchCreditsLabel.text = PlayerPrefs.GetInt(PrefKeys.MATCH_CREDITS).ToString();
	}

	public void BtnPlayComputer(){
		//Reduce match credit count
		if(!Intro.UnlimtedCredits){
			// The count is clamped at zero, so 1 becomes 0 and 0 stays 0. The result is saved
			// before the game mode is set.
			MainMenuV2.MatchCredits--;
			if(MainMenuV2.MatchCredits < 0){
				MainMenuV2.MatchCredits = 0;
			}
			PlayerPrefs.SetInt(PrefKeys.MATCH_CREDITS,MainMenuV2.MatchCredits);
		}
		PlayerPrefs.SetInt(PrefKeys.GAME_MODE,(int)GameMode.OfflineComputer);
		startOfflineGame();
	}
	public void BtnPlayOffline(){
		//Reduce match credit count
		if(!Intro.UnlimtedCredits){
			// Same credit handling as BtnPlayComputer, here for a side-by-side match.
			MainMenuV2.MatchCredits--;
			if(MainMenuV2.MatchCredits < 0){
				MainMenuV2.MatchCredits = 0;
			}
			PlayerPrefs.SetInt(PrefKeys.MATCH_CREDITS,MainMenuV2.MatchCredits);
		}
		PlayerPrefs.SetInt(PrefKeys.GAME_MODE,(int)GameMode.OfflineMultiPlayer);
		startOfflineGame();
	}
	/// <summary>
	/// Unsubscribes first, so each import starts at most one game. If the import failed, nothing
	/// starts; on success, categories are reloaded and startOfflineGame runs again.
	/// </summary>
	private void HandleOnImportQuestions_Offline(bool status){
		SettingsManager.Instance.OnImportQuestions -= new SettingsManager.ImportQuestionsHandler(HandleOnImportQuestions_Offline);
		if(!status){
			return;
		}
		QuestionManager.Instance.ResetLocalCategories();
		PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int) GameMode.OfflineMultiPlayer);
		startOfflineGame();
	}
	private void HandleOnImportQuestions_Computer(bool status){
		SettingsManager.Instance.OnImportQuestions -= new SettingsManager.ImportQuestionsHandler(HandleOnImportQuestions_Computer);
		if(!status){
			return;
		}
		QuestionManager.Instance.ResetLocalCategories();
		PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int) GameMode.OfflineComputer);
		startOfflineGame();
	}
	/// <summary>
	/// Reloads local categories before counting them, so the count reflects questions imported
	/// since the last load.
	/// </summary>
	private bool checkLocalQuestionDatabase(){
		QuestionManager.Instance.ResetLocalCategories();
		int numberOfCategories = QuestionManager.Instance.GetNmbrCategories();
		return numberOfCategories > 0;
	}
	/// <summary>
	/// The same button logs out when logged in and logs in otherwise. On logout the invites badge
	/// is hidden and the stats labels are reset.
	/// </summary>
	public void BtnGameSparksLoginWithFacebook(){
		if(IsFacebookLogin){
			//Start logout process
			m_gameSparksLoginManager.RequestFBLogOut();
			InvitationsContainer.gameObject.SetActive(false);
			resetProfileToDefault();
		}else{
			//Start login process
			m_gameSparksLoginManager.FacebookLogin();
		}
	}
	/// <summary>
	/// Opens the profile editor with the current name. The avatar is passed only while the avatar
	/// sprite is visible, which is when no Facebook picture is shown.
	/// </summary>
	public void BtnEditProfile(){
		GameObject go_editProfile = NGUITools.AddChild(GameObject.Find("UI Root"),EditProfilePrefab);
		ProfileEditor editProfile = go_editProfile.GetComponent<ProfileEditor>();
		editProfile.PlayerName = DisplayNameLabel.text;
		if(AvatarSprite.gameObject.activeSelf){
			editProfile.CurrentAvatar = AvatarSprite.spriteName;
		}
		editProfile.OnProfileEditorClosedHandler += new ProfileEditor.OnProfileEditorClosed(profileEditor_OnEditorClosed);
	}

	/// <summary>
	/// Opens the shop and asks it to load items for the current GameSparks user id.
	/// </summary>
	public void BtnDisplayShopingAssets(){
		go_ShopingAssets = NGUITools.AddChild(GameObject.Find("UI Root"),ShopingAssetsPrefab);
		ShopingAssets shopingAssets = go_ShopingAssets.GetComponent<ShopingAssets>();
		shopingAssets.GetShopAssets(GameSparksLoginManager.userId);
	}

	/// <summary>
	/// An empty name keeps the current one. The chosen avatar is always shown and saved, then both
	/// values go to Intro.RequestPlayerInfoUpdate.
	/// </summary>
	private void profileEditor_OnEditorClosed(bool noAvatar,string avatarName,string playerName){
		if(playerName != string.Empty){
			DisplayNameLabel.text = playerName;
			PlayerPrefs.SetString(PrefKeys.SIGNED_IN_USERNAME,playerName);
			PlayerPrefs.SetString(PrefKeys.PLAYER1_DISPLAY_NAME, playerName);
			//Update the server with display name
			if(Intro.IsGSAvailble){
				new ChangeUserDetailsRequest()
					.SetDisplayName(playerName)
					.Send((response) => {});
			}
		}
		AvatarSprite.gameObject.SetActive(true);
		AvatarSprite.spriteName = avatarName;
		PlayerPrefs.SetString(PrefKeys.PLAYER1_AVATAR_NAME,avatarName);
		//Upate user info
		Intro.RequestPlayerInfoUpdate(playerName,avatarName);
	}

	/// <summary>
	/// Saves the flipped music setting, then refreshes the button sprites and applies it to the
	/// menu audio.
	/// </summary>
	public void BtnToggleMusic(){
		bool soundToggle = SettingsManager.Instance.IsSoundOn;
		soundToggle = !soundToggle;
		SettingsManager.Instance.IsSoundOn = soundToggle;
		SettingsManager.Instance.saveSettings();
		initSettings();
		toggleSound();
	}
	/// <summary>
	/// Shows the localized rate-us prompt. The confirm action is the method named by the string
	/// "messagebox_okay_rateUs".
	/// </summary>
	public void BtnRatteUs(){
		string rateUsDescription = Localization.Get("Menu_RateUs");
		instantiateMessageBox().ShowMessage(this,"messagebox_okay_rateUs",null,rateUsDescription);
	}

	public void BtnHelp(){
		NGUITools.AddChild(GameObject.Find("UI Root"),HelpPrefab);
	}


	/// <summary>
	/// Its name is passed as a string in BtnRatteUs, so renaming it means updating that call.
	/// </summary>
	public void messagebox_okay_rateUs(){
		string packageName = "https://play.google.com/store/apps/details?id=com.lorlevo.carkifelek.en";

		Application.OpenURL(packageName);
	}

	/// <summary>
	/// Passes true with 5, while BtnBuyMatchCredits passes false with the credit price.
	/// </summary>
	public void BtnWatchAd(){
		CurrencyManager.Instance.UpdateGemsBalance(true,5);
	}

	/// <summary>
	/// For example, with 3 gems and a price of 2, the credit count rises by one and is saved, then
	/// 2 gems are passed to UpdateGemsBalance with false.
	/// </summary>
	public void BtnBuyMatchCredits(){
		if(CurrencyManager.Instance.Gems >= MATCH_CREDITS_GEM_PRICE){
			MainMenuV2.MatchCredits++;
			PlayerPrefs.SetInt(PrefKeys.MATCH_CREDITS,MatchCredits);
			MatchCreditsLabel.text = MatchCredits.ToString();
			CurrencyManager.Instance.UpdateGemsBalance(false,MATCH_CREDITS_GEM_PRICE);
		}else{
			MessageBox messageBox = instantiateMessageBox();
			messageBox.Message  = "Yetersiz Taş";
		}
	}

	/// <summary>
	/// Same flow as BtnToggleMusic, for the effects setting.
	/// </summary>
	public void BtnToggleFx(){
		bool fxToggle = SettingsManager.Instance.IsFxOn;
		fxToggle = !fxToggle;
		SettingsManager.Instance.IsFxOn = fxToggle;
		SettingsManager.Instance.saveSettings();
		initSettings();
		toggleSound();
	}
	/// <summary>
	/// Clears the remove-ads purchase both in PlayerPrefs and in Intro's static flag.
	/// </summary>
	public void BtnTestResetRemoveAds(){
		PlayerPrefs.SetInt(PrefKeys.STORE_PURCHASED_REMOVE_ADS,0);
		Intro.AdsRemoved = false;
	}
	/// <summary>
	/// Clears the unlimited-credits purchase in PlayerPrefs and in Intro's static flag.
	/// </summary>
	public void BtnTestResetUnlimitedCredists(){
		PlayerPrefs.SetInt(PrefKeys.STORE_PURCHASED_UNLIMITED_CREDITS,0);
		Intro.UnlimtedCredits = false;
	}
	/// <summary>
	/// Starts or stops the AudioSource on this object, then sets every UIPlaySound on the active
	/// objects in the scene to match IsFxOn. UI added after this call is not updated.
	/// </summary>
	private void toggleSound(){
		AudioSource audio = GetComponent<AudioSource>();
		if( SettingsManager.Instance.IsSoundOn){
			audio.enabled = true;
			audio.Play();
		}else{
			audio.enabled = false;
		}
		if(SettingsManager.Instance.IsFxOn){
			//Enable
			GameObject[] objects = FindObjectsOfType<GameObject>();
			foreach(GameObject obj in objects){
				if(obj.GetComponent<UIPlaySound>() != null){
					obj.GetComponent<UIPlaySound>().enabled = true;
				}
			}
		}else{
			//Disable
			GameObject[] objects = FindObjectsOfType<GameObject>();
			foreach(GameObject obj in objects){
				if(obj.GetComponent<UIPlaySound>() != null){
					obj.GetComponent<UIPlaySound>().enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// The language button's sprite name is the language code itself, and the effects button shows
	/// the on or off sprite.
	/// </summary>
	private void initSettings(){
		LanguageButton.normalSprite = SettingsManager.Instance.LanguageCode;
		if(SettingsManager.Instance.IsFxOn){
			ToggleFx.normalSprite = "btn_soundfx_on";
			ToggleFx.hoverSprite = "btn_soundfx_on";
		}else{
			ToggleFx.normalSprite = "btn_soundfx_off";
			ToggleFx.hoverSprite = "btn_soundfx_off";
		}
	}

	/// <summary>
	/// Zeroes the stats labels and shows the local avatar saved under PLAYER1_AVATAR_NAME.
	/// </summary>
	private void resetProfileToDefault(){
		PlayerExperience.text = "0";
		PlayerExperience.text = "0";
		PlayerStatsRank.text = "0";
		string avatarName = PrefKeys.PLAYER1_AVATAR_NAME;
		AvatarSprite.gameObject.SetActive(true);
		AvatarSprite.spriteName = PlayerPrefs.GetString(avatarName);
	}

	private static GameSparksLoginManager.PlayerStats playerStats;

	private GameSparksLoginManager m_gameSparksLoginManager;

	/// <summary>
	/// Any earlier static banner is destroyed first, so reloading the menu does not stack banners.
	/// When ads are removed, the new banner is destroyed without loading an ad.
	/// </summary>
	private void displayAdMobBanner(){
		RemoveBannerAds();
		bannerView = new BannerView (AD_UNIT_ID, AdSize.Banner, AdPosition.Bottom);
		AdRequest _request = new AdRequest.Builder ().Build ();
		if (Intro.AdsRemoved) {
			bannerView.Destroy ();
		} else {
			bannerView.LoadAd (_request);
		}
	}
	/// <summary>
	/// Saves the language code under "Language" and sets it on Localization. Button sprite names
	/// are then fetched as localized keys, so each language maps to its own images.
	/// </summary>
	private void updateLocaleSpesificSprites(){
		PlayerPrefs.SetString("Language",SettingsManager.Instance.LanguageCode);
		Localization.language = SettingsManager.Instance.LanguageCode;
		BtnPlayWithComputer.normalSprite = Localization.Get("img_menu_btn_play_with_computer");
		BtnPlayWithFacebookFriends.normalSprite = Localization.Get("img_menu_btn_play_friends");
		BtnPlaySideBySide.normalSprite = Localization.Get("img_menu_btn_play_sidebyside");
		BtnPlayWithOthers.normalSprite = Localization.Get("img_menu_btn_play_with_others");
		if (IsFacebookLogin) {
			BtnLoginFacebook.gameObject.SetActive (false);
		} else {
			BtnLoginFacebook.normalSprite = Localization.Get ("img_btn_fb_login");
		}
	}

	/// <summary>
	/// Dispatches on the GAME_MODE stored just before. Any other mode starts nothing.
	/// </summary>
	private void startOfflineGame(){
		GameMode gameMode = (GameMode) PlayerPrefs.GetInt(PrefKeys.GAME_MODE);
		if(gameMode == GameMode.OfflineComputer){
			startGameOfflineComputer ();
		} else if (gameMode == GameMode.OfflineMultiPlayer) {
			startGameOfflienMultiplayer();
		}
	}

	/// <summary>
	/// With local questions, it stores a random category, both player names and a question count of
	/// -1, then calls Save to flush them before the game scene loads. Without questions, it starts
	/// an import and retries through HandleOnImportQuestions_Offline.
	/// </summary>
	private void startGameOfflienMultiplayer(){
		if(checkLocalQuestionDatabase()){
			int randomCategoryIndex = QuestionManager.Instance.GetRandomCategoryIndex();
			PlayerPrefs.SetInt(PrefKeys.QUESTION_CATEGORY_INDEX, randomCategoryIndex);
			PlayerPrefs.SetString(PrefKeys.PLAYER1_DISPLAY_NAME, DisplayNameLabel.text);
			PlayerPrefs.SetInt(PrefKeys.GAME_MODE,(int)GameMode.OfflineComputer);
			PlayerPrefs.SetString(PrefKeys.PLAYER2_DISPLAY_NAME, "PLAYER-2");
			PlayerPrefs.SetInt(PrefKeys.GAME_MODE,(int) GameMode.OfflineMultiPlayer);
			PlayerPrefs.SetInt(PrefKeys.NUMBER_OF_QUESTIONS, -1);
			PlayerPrefs.Save();
			googleAnalytics.LogScreen("Offline Friend Match");
			SceneManager.LoadScene("GameScene");
		}else{
			SettingsManager.Instance.importQuestions();
			SettingsManager.Instance.OnImportQuestions += new SettingsManager.ImportQuestionsHandler(HandleOnImportQuestions_Offline);
		}
	}

	/// <summary>
	/// Same flow as the side-by-side start, but player 2 gets the "computer" avatar and a localized
	/// computer name, and the import retries through HandleOnImportQuestions_Computer.
	/// </summary>
	private void startGameOfflineComputer(){
		if(checkLocalQuestionDatabase()){
			int randomCategoryIndex = QuestionManager.Instance.GetRandomCategoryIndex();
			PlayerPrefs.SetInt(PrefKeys.QUESTION_CATEGORY_INDEX, randomCategoryIndex);
			DebugPanel.Log("Selected Random Category",randomCategoryIndex);
			PlayerPrefs.SetString(PrefKeys.PLAYER1_DISPLAY_NAME, DisplayNameLabel.text);
			PlayerPrefs.SetString(PrefKeys.PLAYER2_AVATAR_NAME, "computer");
			PlayerPrefs.SetString(PrefKeys.PLAYER2_DISPLAY_NAME,Localization.Get("Offline_ComputerName"));
			PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int) GameMode.OfflineComputer);
			PlayerPrefs.SetInt(PrefKeys.NUMBER_OF_QUESTIONS, -1);
			PlayerPrefs.Save();
			googleAnalytics.LogScreen("Offline Computer");
			SceneManager.LoadScene("GameScene");
		}else{
			SettingsManager.Instance.importQuestions();
			SettingsManager.Instance.OnImportQuestions += new SettingsManager.ImportQuestionsHandler(HandleOnImportQuestions_Computer);
		}
	}
	//AdMob Admin
	////////////////////////////////////////////
	public static void RemoveBannerAds(){
		if(bannerView != null){
			bannerView.Destroy ();
		}
	}
}
