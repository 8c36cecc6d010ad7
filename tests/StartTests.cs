// Start-up, the main menu, the first run's help and profile editor, and the settings.
using GameSparks.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the game through the Play and Engine helpers, clicks named objects by their
/// scene paths and then checks labels, sprites, saved PlayerPrefs and the requests sent to the
/// backend.
/// </summary>
public class StartTests
{
	[Fact]
	public void StartUpShowsLoadingInSavedLanguageThenOpensMenu()
	{
		// The language preference is saved and the settings are loaded before the Intro scene
		// loads, so the loading label is already expected in Turkish after 0.1 seconds.
		Play.Reset();
		PlayerPrefs.SetInt(PrefKeys.SETTINGS_LANGUAGE, (int)SettingsManager.LanguageType.TR);
		SettingsManager.Instance.loadSettings();
		Engine.LoadScene("Intro");
		Engine.Run(0.1f);
		Assert.Equal("YÜKLENİYOR...", Play.Text("Intro/LoadingLabel"));
		Assert.True(Intro.IsGSAvailble);
		Assert.True(GS.Authenticated);
		// The id saved under SIGNED_IN_ID must equal the login manager's userId once
		// authentication succeeds.
		Assert.Equal(GameSparksLoginManager.userId, PlayerPrefs.GetString(PrefKeys.SIGNED_IN_ID));
		// Only after a further 4 seconds is the menu scene expected to be active.
		Engine.Run(4f);
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
	}

	[Fact]
	public void MenuShowsGeneratedNameCreditsCurrenciesAndStats()
	{
		// A fresh start shows a name beginning with PLAYER-, 5 match credits, 20 gems, no coins
		// and 1800 experience, which is shown with the rank_2 sprite.
		Play.Start();
		Assert.StartsWith("PLAYER-", Play.Text("MainMenu/DisplayNameLabel"));
		Assert.Equal("5", Play.Text("MainMenu/MatchCreditsLabel"));
		Assert.Equal("20", Play.Text("MainMenu/GemsLabel"));
		Assert.Equal("0", Play.Text("MainMenu/CoinsLabel"));
		Assert.Equal("1800", Play.Text("MainMenu/PlayerExperience"));
		Assert.Equal("rank_2", Play.Sprite("MainMenu/RankSprite"));
	}

	[Fact]
	public void FirstRunHelpLeadsToProfileEditorWhoseChoiceStaysAndReachesBackend()
	{
		Play.Start();
		Play.Click("Help/BtnClose");
		Play.Click("ProfileEditor/NameInput");
		// The test writes the keyboard's text and marks it done, then advances time so the game
		// can read the name before the next click.
		TouchScreenKeyboard.Opened.text = "Deniz";
		TouchScreenKeyboard.Opened.done = true;
		Engine.Run(0.1f);
		// The button named 3 picks the avatar that later shows as sprite 3 and is sent as
		// avatarName.
		Play.Click("ProfileEditor/3");
		Play.Click("ProfileEditor/BtnClose");
		Assert.False(Play.Shown("ProfileEditor"));
		Assert.Equal("Deniz", Play.Text("MainMenu/DisplayNameLabel"));
		Assert.Equal("3", Play.Sprite("MainMenu/AvatarSprite"));
		// The name and the avatar take separate backend paths: a ChangeUserDetailsRequest carries
		// the name, and an EVT_UPDATE_PLAYER_INFO event with PATH META carries the avatar under
		// VAL.
		Assert.Equal("Deniz", Play.Last("ChangeUserDetailsRequest").GetString("displayName"));
		GSRequestData info = Play.Last("EVT_UPDATE_PLAYER_INFO");
		Assert.Equal("META", info.GetString("PATH"));
		Assert.Equal("3", info.GetGSData("VAL").GetString("avatarName"));

		// Start(true) begins a second run in the same test, where help must stay hidden and the
		// name and avatar must remain.
		Play.Start(true);
		Assert.False(Play.Shown("Help"));
		Assert.Equal("Deniz", Play.Text("MainMenu/DisplayNameLabel"));
		Assert.Equal("3", Play.Sprite("MainMenu/AvatarSprite"));
	}

	[Fact]
	public void EmptyNameKeepsTheOldOne()
	{
		Play.Start();
		string name = Play.Text("MainMenu/DisplayNameLabel");
		Play.Click("Help/BtnClose");
		Play.Click("ProfileEditor/NameInput");
		// An empty name must leave both the label and the value saved under PLAYER1_DISPLAY_NAME
		// unchanged.
		TouchScreenKeyboard.Opened.text = "";
		TouchScreenKeyboard.Opened.done = true;
		Engine.Run(0.1f);
		Play.Click("ProfileEditor/BtnClose");
		Assert.Equal(name, Play.Text("MainMenu/DisplayNameLabel"));
		Assert.Equal(name, PlayerPrefs.GetString(PrefKeys.PLAYER1_DISPLAY_NAME));
	}

	[Fact]
	public void TogglesAndLanguageStayAfterRestart()
	{
		Play.Start();
		Play.Click("Help/BtnClose");
		Play.Click("ProfileEditor/BtnClose");
		Play.Click("MainMenu/ToggleMusic");
		Play.Click("MainMenu/ToggleFx");
		Assert.Equal("btn_music_on", Play.Sprite("MainMenu/ToggleMusic"));
		Assert.Equal("btn_soundfx_off", Play.Sprite("MainMenu/ToggleFx"));
		Play.Click("MainMenu/LanguageButton");
		Play.Click("LanguageSelector/Buttons/Language_TR");
		Assert.False(Play.Shown("LanguageSelector"));
		Assert.Equal("TR", Localization.language);
		Assert.Equal("TR", Play.Sprite("MainMenu/LanguageButton"));
		// The play-with-computer sprite name is the localized value of its key, and in Turkish it
		// ends in _tr.
		Assert.Equal(Localization.Get("img_menu_btn_play_with_computer"), Play.Sprite("MainMenu/BtnPlayWithComputer"));
		Assert.EndsWith("_tr", Play.Sprite("MainMenu/BtnPlayWithComputer"));

		Play.Start(true);
		Assert.Equal("btn_music_on", Play.Sprite("MainMenu/ToggleMusic"));
		Assert.Equal("btn_soundfx_off", Play.Sprite("MainMenu/ToggleFx"));
		Assert.Equal("TR", Play.Sprite("MainMenu/LanguageButton"));
	}

	[Fact]
	public void GermanShowsGermanTextsAndSprites()
	{
		Play.Start();
		Play.Click("Help/BtnClose");
		Play.Click("ProfileEditor/BtnClose");
		Play.Click("MainMenu/LanguageButton");
		Play.Click("LanguageSelector/Buttons/Language_DE");
		Assert.Equal("menu_btn_play_with_computer_de", Play.Sprite("MainMenu/BtnPlayWithComputer"));
		Play.Click("MainMenu/BtnRatteUs");
		Assert.Equal("Gefällt dir das Spiel? Bitte bewerte uns!", Play.Text("MessageBox/MessageLabel"));
	}

	[Fact]
	public void RateUsOpensTheStorePage()
	{
		Play.Start();
		Play.Click("MainMenu/BtnRatteUs");
		Play.Click("MessageBox/PositiveButton");
		// Confirming the rate-us box is expected to open a Google Play store details page.
		Assert.StartsWith("https://play.google.com/store/apps/details", Application.OpenedURL);
	}

	[Fact]
	public void MenuButtonsOpenTheirScenesWhichLeadBackToTheMenu()
	{
		Play.Start();
		foreach (string scene in new string[] { "Leaderboard", "Shop", "Store", "Achievements" })
		{
			// Each menu button is named Btn plus its scene, and BtnBackToMenu must return to
			// MainMenuRound.
			Play.Click("MainMenu/Btn" + scene);
			Assert.Equal(scene, Engine.ActiveScene);
			Play.Click("BtnBackToMenu");
			Assert.Equal("MainMenuRound", Engine.ActiveScene);
		}

		// A scene opened before the play button's questions arrive stays open.
		Play.Find("MainMenu/BtnPlayWithOthers").SendMessage("OnClick");
		Play.Click("MainMenu/BtnShop");
		// Advancing time lets the play button's pending work finish; the Shop must still be the
		// active scene afterwards.
		Engine.Run(0.2f);
		Assert.Equal("Shop", Engine.ActiveScene);
	}
}
