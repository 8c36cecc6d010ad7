// Facebook sign-in from the menu, log-out, and Facebook players in matches, the results'
// share and the friends list's invite.
using System.Linq;
using Facebook.Unity;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class FacebookTests
{
	/// <summary>Starts the game and closes the first run's help and profile editor with 4 chosen.</summary>
	static void Menu()
	{
		Play.Start();
		Play.Click("Help/BtnClose");
		Play.Click("ProfileEditor/4");
		Play.Click("ProfileEditor/BtnClose");
	}

	/// <summary>Logs in from the menu with the token Facebook grants.</summary>
	static void LogIn()
	{
		Play.Click("MainMenu/BtnLoginFacebook");
		// Running 0.2 seconds lets the token exchange and the connect reply finish before the
		// caller checks.
		Engine.Run(0.2f);
	}

	static bool Has(Component c, string child)
	{
		// Find returns the named child, and activeSelf reads only that child's own flag, not
		// whether its parents are active.
		return c.transform.Find(child).gameObject.activeSelf;
	}

	[Fact]
	public void RefusedOrFailedLoginLeavesTheMenuAsItWas()
	{
		Menu();
		string name = Play.Text("MainMenu/DisplayNameLabel");
		// With no token, Facebook refuses the login, so no connect request goes out and no message
		// is shown.
		FB.TestToken = null;
		Play.Click("MainMenu/BtnLoginFacebook");
		Engine.Run(0.2f);
		Assert.False(FB.IsLoggedIn);
		Assert.DoesNotContain("FacebookConnectRequest", Play.Sent());
		Assert.False(Play.Shown("MessageBox"));

		// The second attempt gets a token, but the server rejects it. The menu must show the error
		// and keep the local profile.
		GSServer.SetReply("FacebookConnectRequest", "{\"error\":{\"accessToken\":\"NOT_VALID\"}}");
		FB.TestToken = "test-token";
		LogIn();
		Assert.Equal("test-token", Play.Last("FacebookConnectRequest").GetString("accessToken"));
		Assert.Equal(Localization.Get("Menu_Facebook_LoginError"), Play.Text("MessageBox/MessageLabel"));
		Assert.False(MainMenuV2.IsFacebookLogin);
		Assert.Equal(name, Play.Text("MainMenu/DisplayNameLabel"));
		// The local avatar chosen in Menu stays, and the Facebook picture stays hidden.
		Assert.Equal("4", Play.Sprite("MainMenu/AvatarSprite"));
		Assert.True(Play.Shown("MainMenu/BtnLoginFacebook"));
		Assert.True(Play.Shown("MainMenu/EditProfileButton"));
		Assert.False(Play.Shown("MainMenu/ProfilePicture"));
	}

	[Fact]
	public void LoginStoresTheAccountLoadsStatsAndInvitationsAndRegistersForPush()
	{
		Menu();
		// A pending challenge is queued so that the invitations counter has something to show
		// after the login.
		GSServer.SetReply("ListChallengeRequest.RECEIVED", "{\"challengeInstances\":[{\"challengeId\":\"c1\"}]}");
		LogIn();
		Assert.Equal(AccessToken.CurrentAccessToken.TokenString, Play.Last("FacebookConnectRequest").GetString("accessToken"));
		Assert.Equal(Localization.Get("Menu_Facebook_Login_Success"), Play.Text("MessageBox/MessageLabel"));
		// Only one message box may be open, so the login success message is not shown twice.
		Assert.Single(Object.FindObjectsOfType<MessageBox>());
		Assert.True(MainMenuV2.IsFacebookLogin);
		Assert.Equal("Alex", Play.Text("MainMenu/DisplayNameLabel"));
		Assert.Equal("Alex", PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME));
		Assert.Equal("10150000000000001", GameSparksLoginManager.facebookId);
		// LastIndexOf after IndexOf checks that a stats request follows the account details
		// request, so the stats are loaded for the Facebook account.
		Assert.True(Play.Sent().LastIndexOf("GET_PLAYER_STATS") > Play.Sent().IndexOf("AccountDetailsRequest"));
		Assert.Equal("gcm-YOUR_GCM_SENDER_ID", Play.Last("PushRegistrationRequest").GetString("pushId"));
		Assert.False(Play.Shown("MainMenu/BtnLoginFacebook"));
		Assert.False(Play.Shown("MainMenu/EditProfileButton"));
		Assert.False(Play.Shown("MainMenu/AvatarSprite"));
		Assert.True(Play.Shown("MainMenu/ProfilePicture"));

		Play.Click("MessageBox/PositiveButton");
		Engine.Run(0.1f);
		// The invitation count appears only after the success message is closed.
		Assert.Equal("1", Play.Text("MainMenu/InvitationsContainer/NmbrInvitaionsLabel"));
	}

	[Fact]
	public void LoginAfterEarlierMatchesStaysOnTheMenu()
	{
		Menu();
		Play.Click("MainMenu/BtnPlayWithComputer");
		Engine.Run(0.2f);
		Assert.Equal("GameScene", Engine.ActiveScene);
		Play.Load("MainMenuRound");
		Play.Click("MainMenu/BtnPlayWithOthers");
		Engine.Run(0.2f);
		// Earlier matches leave scenes in the history, but logging in afterwards must stay on the
		// menu and not jump to one of them.
		Assert.Equal("FacebookChallange", Engine.ActiveScene);
		Play.Load("MainMenuRound");
		LogIn();
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
		Assert.Equal(Localization.Get("Menu_Facebook_Login_Success"), Play.Text("MessageBox/MessageLabel"));
	}

	[Fact]
	public void LogoutBringsBackTheLocalProfile()
	{
		Menu();
		string name = Play.Text("MainMenu/DisplayNameLabel");
		GSServer.SetReply("ListChallengeRequest.RECEIVED", "{\"challengeInstances\":[{\"challengeId\":\"c1\"}]}");
		LogIn();
		Play.Click("MessageBox/PositiveButton");
		Engine.Run(0.1f);
		Assert.True(Play.Shown("MainMenu/InvitationsContainer"));

		// Clicking the profile picture logs out, and every menu element goes back to its state
		// before the login.
		Play.Click("MainMenu/ProfilePicture");
		Assert.False(FB.IsLoggedIn);
		Assert.False(MainMenuV2.IsFacebookLogin);
		Assert.Equal(name, Play.Text("MainMenu/DisplayNameLabel"));
		Assert.Equal("4", Play.Sprite("MainMenu/AvatarSprite"));
		Assert.True(Play.Shown("MainMenu/EditProfileButton"));
		Assert.True(Play.Shown("MainMenu/BtnLoginFacebook"));
		Assert.False(Play.Shown("MainMenu/RankSprite"));
		Assert.False(Play.Shown("MainMenu/ProfilePicture"));
		Assert.False(Play.Shown("MainMenu/InvitationsContainer"));
	}

	[Fact]
	public void MatchWithFacebookPlayersShowsTheirPicturesAndAccountNames()
	{
		Menu();
		LogIn();
		Play.Click("MessageBox/PositiveButton");
		Play.Click("MainMenu/BtnPlayWithOthers");
		Engine.Run(0.2f);
		// Exactly one friend entry has a Facebook id, and it shows a profile picture instead of an
		// avatar.
		FriendEntry sam = Object.FindObjectsOfType<FriendEntry>().Single(e => e.facebookId != null);
		Assert.Equal("Sam", sam.DisplayNameLabel.text);
		Assert.True(Has(sam, "ProfilePicture"));
		Assert.False(Has(sam, "AvatarSprite"));

		// The match reply gives an opponent with a Facebook id and useAvatarAndName set to false.
		// The game must therefore show the opponent's picture and name, not the avatar sprite.
		GSServer.SetReply("FindMatchRequest", "{\"matchId\":\"m1\",\"playerId\":\"58d1c0a5e4b0c7d1a2f30001\",\"opponents\":[{\"id\":\"58d1c0a5e4b0c7d1a2f30000\","
			+ "\"externalIds\":{\"FB\":\"10150000000000099\"},\"scriptData\":{\"useAvatarAndName\":false,\"avatarSprite\":\"2\",\"displayName\":\"Jamie\",\"language\":\"EN\"}}],"
			+ "\"scriptData\":{\"selectedCategoryName\":\"CITIES\",\"nmbrOfQuestions\":1,\"question\":\"LONDON\"}}");
		Play.Click("FacebookChallenge/RandomPlayerButton");
		GSData sent = Play.Last("FindMatchRequest").GetGSData("scriptData");
		Assert.Equal("Alex", sent.GetString("displayName"));
		// The request sends the Facebook name and false, so the opponent also gets the picture
		// instead of the local avatar.
		Assert.False(sent.GetBoolean("useAvatarAndName"));
		Engine.Run(3f);
		Assert.Equal("GameScene", Engine.ActiveScene);
		Player me = Play.Find("GamePlay/Player1").GetComponent<Player>();
		Player other = Play.Find("GamePlay/Player2").GetComponent<Player>();
		Assert.Equal("Alex", me.NameLabel.text);
		Assert.Equal("10150000000000001", me.FacebookId);
		Assert.Equal("Jamie", other.NameLabel.text);
		Assert.Equal("10150000000000099", other.FacebookId);
		Assert.True(Has(me, "ProfilePicture") && Has(other, "ProfilePicture"));
		Assert.False(Has(me, "AvatarSprite") || Has(other, "AvatarSprite"));
	}

	[Fact]
	public void ResultsShareAndFriendsInviteGoToFacebook()
	{
		Menu();
		PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenged);
		PlayerPrefs.SetString(PrefKeys.CHALLANGED_DISPLAY_NAME, "Alex Morgan");
		PlayerPrefs.SetString(PrefKeys.CHALLANGER_DISPLAY_NAME, "Jamie");
		ScoreManager.Instance.Reset();
		ScoreManager.Instance.Player1XP = 30;
		ScoreManager.Instance.Player2XP = 10;
		Play.Load("GameOver");
		// Before login the share button is hidden on the same results screen.
		Assert.False(Play.Shown("GameOver/BtnFBShare"));

		Play.Load("MainMenuRound");
		LogIn();
		Play.Load("GameOver");
		Play.Click("GameOver/BtnFBShare");
		// The expected post text fills the localized template with the challenged name, the
		// challenger's name, and the challenged name again as the winner.
		string text = string.Format(Localization.Get("Facebook_Post_Description"), "Alex Morgan", "Jamie", "Alex Morgan");
		Assert.Contains(DebugPanel.Prefix + "FB Share Text: " + text, Debug.History);
		Assert.Contains(Debug.History, l => l.StartsWith(DebugPanel.Prefix + "FBFeed Success"));

		Play.Click("GameOver/BtnBackToMenu");
		Play.Click("MainMenu/BtnPlayWithFacebookFriends");
		Engine.Run(0.2f);
		Play.Click("GameSparksFriendManager/BtnFacebookInvite");
		// The invite is recognised by its logged request payload, which begins with a request key.
		Assert.Contains(Debug.History, l => l.StartsWith(DebugPanel.Prefix + "FB Share: {\"request\""));
	}
}
