/*
 * Builds the intro and main menu scenes in code. BuildIntro creates the backend component,
 * analytics, message listener and match manager as root objects outside the UI, then the Intro
 * script under the UI root. BuildMainMenuRound hangs buttons under a MainMenuV2 root. The four
 * play buttons check for a match credit first. The leaderboard, shop, store and achievements
 * buttons load their scenes directly, and the rest call named MainMenuV2 methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene: the loading screen, the backend's connection, and the objects that stay alive
/// across scenes (analytics, the backend message listener, the match manager).
/// </summary>
public static partial class Views
{
	static void BuildIntro()
	{
		Transform ui = View.UIRoot();
		View.Node<GameSparksUnity>("GameSparks", null);
		// Only the analytics object is marked here to survive scene loads. The call takes the
		// GameObject, so the whole object persists, not just the component.
		Object.DontDestroyOnLoad(View.Node<GoogleAnalyticsV4>("GAv4", null).gameObject);
		View.Script<GameSparksMessageListener>("GameSparksMessageListener", null);
		View.Script<GameSparksMatchManager>("GameSparksMatchManager", null);
		View.Script<Intro>("Intro", ui);
	}

	static void BuildMainMenuRound()
	{
		Transform ui = View.UIRoot();
		MainMenuV2 menu = View.Node<MainMenuV2>("MainMenu", ui);
		menu.gameObject.AddComponent<AudioSource>();
		// Each play method is bound now to this menu instance, and it runs only while
		// IsMatchCreditsAvailable returns true.
		menu.BtnPlayWithComputer = playButton("BtnPlayWithComputer", menu, menu.BtnPlayComputer);
		menu.BtnPlaySideBySide = playButton("BtnPlaySideBySide", menu, menu.BtnPlayOffline);
		menu.BtnPlayWithFacebookFriends = playButton("BtnPlayWithFacebookFriends", menu, menu.BtnPlayFacebook);
		menu.BtnPlayWithOthers = playButton("BtnPlayWithOthers", menu, menu.BtnPlayOnline);
		menu.BtnLoginFacebook = View.Button("BtnLoginFacebook", menu.transform, menu, "BtnGameSparksLoginWithFacebook");
		menu.EditProfileButton = View.Button("EditProfileButton", menu.transform, menu, "BtnEditProfile");
		// The Facebook picture shows while logged in, when the login button is hidden; clicking it logs out.
		menu.ProfilePicture = View.Node<UITexture>("ProfilePicture", menu.transform);
		// The picture calls the same BtnGameSparksLoginWithFacebook as the login button, and it
		// starts hidden.
		menu.ProfilePicture.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(menu, "BtnGameSparksLoginWithFacebook"));
		menu.ProfilePicture.gameObject.SetActive(false);
		menu.InvitationsContainer = View.Node("InvitationsContainer", menu.transform).transform;
		menu.NmbrInvitaionsLabel = View.Label("NmbrInvitaionsLabel", menu.InvitationsContainer, "");
		menu.InvitationsContainer.gameObject.SetActive(false);
		menu.LanguageButton = View.Button("LanguageButton", menu.transform, menu, "BtnSelectLanguage");
		menu.ToggleFx = View.Button("ToggleFx", menu.transform, menu, "BtnToggleFx");
		UIButton music = View.Button("ToggleMusic", menu.transform, menu, "BtnToggleMusic");
		ToggleButton musicToggle = music.gameObject.AddComponent<ToggleButton>();
		// The music state is read from SettingsManager once, when the scene is built. The normal
		// sprite is set to match, so with sound off the button starts as btn_music_off.
		musicToggle.DefaultOn = SettingsManager.Instance.IsSoundOn;
		musicToggle.OnSpriteName = "btn_music_on";
		musicToggle.OffSpriteName = "btn_music_off";
		music.normalSprite = musicToggle.DefaultOn ? musicToggle.OnSpriteName : musicToggle.OffSpriteName;
		music.onClick.Add(new EventDelegate(musicToggle, "OnClicked"));
		foreach (string method in new string[] { "BtnRatteUs", "BtnHelp", "BtnDisplayShopingAssets", "BtnWatchAd", "BtnBuyMatchCredits" })
		{
			View.Button(method, menu.transform, menu, method);
		}
		foreach (string scene in new string[] { "Leaderboard", "Shop", "Store", "Achievements" })
		{
			// Each button is named Btn plus its scene, for example BtnShop for Shop, and loads
			// that scene by name with no target script.
			View.Button("Btn" + scene, menu.transform, null, null).onClick.Add(new EventDelegate(delegate { SceneManager.LoadScene(scene); }));
		}
		View.Wire(menu, "MatchCreditsInfinity", "RankSprite");
	}

	/// <summary>A play button that starts its match only while a match credit is left.</summary>
	static UIButton playButton(string name, MainMenuV2 menu, EventDelegate.Callback play)
	{
		// Built with no target, so its only click handler is the credit check below.
		UIButton button = View.Button(name, menu.transform, null, null);
		button.onClick.Add(new EventDelegate(delegate
		{
			if (menu.IsMatchCreditsAvailable())
			{
				play();
			}
		}));
		return button;
	}
}
