// Friends and challenges: the FacebookChallange screen's lists, challenging, accepting with
// the ping handshake, the challenger's prompt, the start, invitations and notices, removing a friend
// and the pre-match panel. The other players are the stand-in server's replies and pushed messages.
using System;
using System.Linq;
using Facebook.Unity;
using GameSparks.Api.Messages;
using GameSparks.Core;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ChallengeTests
{
	/// <summary>
	/// Id of the signed-in player; every challenge built below names this player as the only
	/// challenged one.
	/// </summary>
	const string Me = "58d1c0a5e4b0c7d1a2f30001";
	/// <summary>
	/// Id of the other player in most scenarios below.
	/// </summary>
	const string Deniz = "58d1c0a5e4b0c7d1a2f30011";

	static string Challenge(string id, string challenger, string name, string fb)
	{
		// fb is the inside of externalIds: "" for none, or a quoted "FB" pair; the challenged list
		// always holds Me alone.
		return "{\"challengeId\":\"" + id + "\",\"challenger\":{\"id\":\"" + challenger + "\",\"name\":\"" + name + "\",\"externalIds\":{" + fb + "}},"
			+ "\"challenged\":[{\"id\":\"" + Me + "\",\"name\":\"Alex Morgan\",\"externalIds\":{}}]}";
	}

	static string Avatar(string name, string avatar)
	{
		// A null name gives an entry with no avatar info and offline, which rows show as a profile
		// picture with a gray status; otherwise the entry is online with display and avatar names.
		return name == null ? "{\"hasOtherPlayerAvatarInfo\":false,\"isOnline\":false}"
			: "{\"hasOtherPlayerAvatarInfo\":true,\"isOnline\":true,\"otherPlayerDisplayName\":\"" + name + "\",\"otherPlayerAvatarName\":\"" + avatar + "\"}";
	}

	static void SetList(string state, string challenges, string avatars)
	{
		// The reply key is the request name plus the state, so RECEIVED and ISSUED lists are
		// answered apart; avatarInfos pair with challengeInstances by index, so both fragments
		// must list players in the same order.
		GSServer.SetReply("ListChallengeRequest." + state, "{\"challengeInstances\":[" + challenges + "],\"scriptData\":{\"avatarInfos\":[" + avatars + "]}}");
	}

	static void ReceivedFromDeniz()
	{
		// The challenger's name is DENIZ-2290 but the avatar info says Deniz, and rows are looked
		// up by "Deniz", so the row label comes from the avatar info.
		SetList("RECEIVED", Challenge("ch1", Deniz, "DENIZ-2290", ""), Avatar("Deniz", "5"));
	}

	static void SetFriends(string friends)
	{
		GSServer.SetReply("EVT_LIST_WHEELONLINE_FRIENDS", "{\"scriptData\":{\"wheelOnlineFriends\":[" + friends + "]}}");
	}

	static void Open(MainMenuV2.MultiplayerListMode mode)
	{
		// The mode goes into PlayerPrefs before the scene loads, so the screen can read which
		// lists to show from it.
		PlayerPrefs.SetInt(PrefKeys.MULTIPLAYER_LIST_MODE, (int)mode);
		Play.Load("FacebookChallange");
		Engine.Run(0.1f);
	}

	static void Push(string json)
	{
		GSServer.Push(json);
		// A tenth of a second lets the listeners handle the pushed message before the test checks
		// anything.
		Engine.Run(0.1f);
	}

	static void PushScript(string extCode, string data)
	{
		// data is embedded as raw JSON, so callers pass an object literal, not a quoted string.
		Push("{\"@class\":\".ScriptMessage\",\"extCode\":\"" + extCode + "\",\"data\":" + data + "}");
	}

	static FriendEntry[] Rows(string grid)
	{
		// Grid names match only as a whole path segment between slashes, so one grid's name never
		// picks up rows from another whose name merely contains it.
		return Object.FindObjectsOfType<FriendEntry>().Where(e => Engine.PathOf(e.gameObject).Contains("/" + grid + "/")).ToArray();
	}

	static FriendEntry Row(string grid, string name)
	{
		// Single throws unless exactly one row in the grid has that label.
		return Rows(grid).Single(e => e.DisplayNameLabel.text == name);
	}

	static void Press(Component row, string button)
	{
		GameObject go = row.transform.Find(button).gameObject;
		// A hidden button fails the test here instead of being clicked, since SendMessage would
		// reach it anyway.
		Assert.True(go.activeInHierarchy, button + " hidden");
		go.SendMessage("OnClick");
		Engine.Run(0.1f);
	}

	static string[] ShownButtons(Component row)
	{
		// Buttons are checked in the fixed order Invite, Accept, Cancel, and callers compare whole
		// arrays, so order matters; activeSelf ignores the parents.
		return new[] { "BtnInvite", "BtnAccept", "BtnCancel" }.Where(b => row.transform.Find(b).gameObject.activeSelf).ToArray();
	}

	static string Box()
	{
		return Play.Text("MessageBox/MessageLabel");
	}

	static int Count(string key)
	{
		// Counts the requests in Play.Sent with that key, so tests compare against a count taken
		// before the step.
		return Play.Sent().Count(k => k == key);
	}

	[Fact]
	public void FriendsButtonListsWheelOnlineThenFacebookFriends()
	{
		Play.Start();
		// A test token lets the Facebook button sign in; IsFacebookLogin confirms it before
		// friends are listed.
		FB.TestToken = "token";
		Play.Click("MainMenu/BtnLoginFacebook");
		Engine.Run(0.5f);
		Assert.True(MainMenuV2.IsFacebookLogin);
		SetFriends("{\"id\":\"" + Deniz + "\",\"online\":true,\"displayName\":\"Deniz\",\"avatarName\":\"5\"}");
		GSServer.SetReply("ListGameFriendsRequest", "{\"friends\":[{\"id\":\"58d1c0a5e4b0c7d1a2f30012\",\"displayName\":\"Sam Carter\",\"online\":false,\"externalIds\":{\"FB\":\"10150000000000012\"}}]}");
		Play.Click("MainMenu/BtnPlayWithFacebookFriends");
		Engine.Run(0.5f);
		Assert.Equal("FacebookChallange", Engine.ActiveScene);
		FriendEntry[] rows = Rows("FriendsGrid");
		// Wheel-online friends come before the game friends list; Sam Carter's row reads Sam.
		Assert.Equal(new[] { "Deniz", "Sam" }, rows.Select(r => r.DisplayNameLabel.text));
		Assert.Equal("5", rows[0].AvatarSprite.spriteName);
		// Online friends get a green status and offline ones gray; the friend with Facebook ids
		// shows a profile picture rather than an avatar sprite.
		Assert.Equal(Color.green, rows[0].StatusTexture.color);
		Assert.True(rows[1].ProfilePicture.gameObject.activeSelf);
		Assert.False(rows[1].AvatarSprite.gameObject.activeSelf);
		Assert.Equal(Color.gray, rows[1].StatusTexture.color);
		Assert.True(Play.Shown("GameSparksFriendManager/BtnFacebookInvite"));
		Assert.False(Play.Shown("EmptyListContainer"));
	}

	[Fact]
	public void PlayOnlineListsRecentPlayersButYouWithRandomButton()
	{
		Play.Start();
		// Me is among the recent players but gets no row; Deniz's label and avatar come from
		// wheelOnlinePlayer.META, not from the player's DENIZ-2290.
		GSServer.SetReply("EVT_GET_RECENT_PLAYERS", "{\"scriptData\":{\"recent_players\":["
			+ "{\"player\":{\"_id\":{\"$oid\":\"" + Me + "\"},\"displayName\":\"ME\",\"online\":true,\"externalIds\":{}}},"
			+ "{\"player\":{\"_id\":{\"$oid\":\"" + Deniz + "\"},\"displayName\":\"DENIZ-2290\",\"online\":true,\"externalIds\":{}},\"wheelOnlinePlayer\":{\"META\":{\"displayName\":\"Deniz\",\"avatarName\":\"5\"}}}]}}");
		Play.Click("MainMenu/BtnPlayWithOthers");
		Engine.Run(0.5f);
		FriendEntry deniz = Rows("FriendsGrid").Single();
		Assert.Equal("Deniz", deniz.DisplayNameLabel.text);
		Assert.Equal("5", deniz.AvatarSprite.spriteName);
		// Recent players can only be invited, and the random-opponent button is shown in this
		// mode.
		Assert.Equal(new[] { "BtnInvite" }, ShownButtons(deniz));
		Assert.True(Play.Shown("FacebookChallenge/RandomPlayerButton"));
	}

	[Fact]
	public void ChallengingAFriendSendsTheChallengeAndRefreshesIssued()
	{
		Play.Start();
		SetFriends("{\"id\":\"" + Deniz + "\",\"online\":true,\"displayName\":\"Deniz\",\"avatarName\":\"5\"}");
		Open(MainMenuV2.MultiplayerListMode.Friends);
		SetList("ISSUED", Challenge("ch9", Me, "Alex Morgan", ""), Avatar("Deniz", "5"));
		// The lists are counted before the press so that the single refresh after sending can be
		// checked.
		int lists = Count("ListChallengeRequest");
		DateTime now = DateTime.Now;
		Press(Row("FriendsGrid", "Deniz"), "BtnInvite");
		GSRequestData sent = Play.Last("CreateChallengeRequest");
		Assert.Equal(new[] { Deniz }, sent.GetStringList("usersToChallenge"));
		Assert.Equal("carkiFelek", sent.GetString("challengeShortCode"));
		Assert.Equal("EN", sent.GetGSData("scriptData").GetString("language"));
		Assert.Equal(PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME) + " challenges you to a match!", sent.GetGSData("scriptData").GetString("messageText"));
		// The expiry is about two hours after now; the one-minute margin on each side absorbs the
		// time between now and sending.
		Assert.InRange((DateTime.Parse(sent.GetString("expiryTime")) - now).TotalMinutes, 119, 121);
		Assert.Equal("Challenge sent to Deniz.", Box());
		Assert.Equal(lists + 1, Count("ListChallengeRequest"));
		// ISSUED was set before the press, so the refreshed issued grid already shows Deniz with
		// only Cancel.
		Assert.Equal(new[] { "BtnCancel" }, ShownButtons(Row("IssuedChallengesGrid", "Deniz")));
	}

	[Fact]
	public void DeclineAndWithdrawShrinkTheRowThenReloadBothLists()
	{
		Play.Start();
		ReceivedFromDeniz();
		SetList("ISSUED", Challenge("ch2", Me, "Alex Morgan", ""), Avatar("Sam", "2"));
		Open(MainMenuV2.MultiplayerListMode.ReceivedMatches);
		Assert.Equal(new[] { "BtnAccept", "BtnCancel" }, ShownButtons(Row("ReceivedChallengesGrid", "Deniz")));
		Assert.Equal(new[] { "BtnCancel" }, ShownButtons(Row("IssuedChallengesGrid", "Sam")));

		// RECEIVED is emptied before the decline so that the reload afterwards finds nothing.
		SetList("RECEIVED", "", "");
		int lists = Count("ListChallengeRequest");
		Press(Row("ReceivedChallengesGrid", "Deniz"), "BtnCancel");
		Assert.Equal("ch1", Play.Last("DeclineChallengeRequest").GetString("challengeInstanceId"));
		// Right after the press the row shrinks by its scale tween; the lists reload only after
		// that, within the next half second.
		Assert.True(Row("ReceivedChallengesGrid", "Deniz").scaleTween.enabled);
		Engine.Run(0.5f);
		// The decline reloads both lists, hence two more requests; the withdraw below adds two
		// again, making four.
		Assert.Equal(lists + 2, Count("ListChallengeRequest"));
		Assert.Empty(Rows("ReceivedChallengesGrid"));

		SetList("ISSUED", "", "");
		Press(Row("IssuedChallengesGrid", "Sam"), "BtnCancel");
		Assert.Equal("ch2", Play.Last("WithdrawChallengeRequest").GetString("challengeInstanceId"));
		Engine.Run(0.5f);
		Assert.Equal(lists + 4, Count("ListChallengeRequest"));
		Assert.Empty(Rows("IssuedChallengesGrid"));
	}

	[Fact]
	public void AcceptingWaitsPingingUntilTheChallengerStartsThenAccepts()
	{
		Play.Start();
		ReceivedFromDeniz();
		Open(MainMenuV2.MultiplayerListMode.ReceivedMatches);
		Press(Row("ReceivedChallengesGrid", "Deniz"), "BtnAccept");
		// The wait lasts 60 seconds, and a first EVT_ALIVE goes out at once.
		Assert.Equal("Waiting for Deniz to start the game...", Box());
		Assert.Equal("60", Play.Text("MessageBox/TimerLabel"));
		Assert.Equal(Deniz, Play.Last("EVT_WAIT_FOR_AFTER_ACCEPT_CHALLANGE").GetString("otherPlayerId"));
		Assert.Equal(Deniz, Play.Last("EVT_ALIVE").GetString("otherPlayerId"));
		Engine.Run(6f);
		// Pings go out every three seconds: at 0, 3 and 6 s, three in all.
		Assert.Equal(3, Count("EVT_ALIVE"));

		PushScript("MSG_CHALLENGER_GAMESTART_ACTION", "{\"actionType\":1}");
		// The accept goes out within 3.5 s of the challenger's start action with actionType 1.
		Engine.Run(3.5f);
		GSRequestData accept = Play.Last("AcceptChallengeRequest");
		Assert.Equal("ch1", accept.GetString("challengeInstanceId"));
		GSData data = accept.GetGSData("scriptData");
		Assert.Equal("EN", data.GetString("language"));
		Assert.Contains(data.GetString("selectedCategoryName"), QuestionManager.Instance.CloudCategories);
		// Without a choice on the pre-match panel, accepting asks for one question in a category
		// from CloudCategories.
		Assert.Equal(1, data.GetInt("nmbrOfQuestions"));
		Assert.Equal(ChallengePlayerMode.Challenged, (ChallengePlayerMode)PlayerPrefs.GetInt(PrefKeys.CHALLENGE_PLAYER_MODE));
		// Accepting also adds the challenger to Me's FRIENDS record.
		Assert.Contains(Deniz, GSServer.Stored(Me, "FRIENDS").GetStringList("playerIds"));
		Engine.Run(6f);
		// Pinging stops once the accept is sent, so the count stays at three.
		Assert.Equal(3, Count("EVT_ALIVE"));
	}

	[Fact]
	public void ChallengerIsAskedOnceThenStartsFromTheChallengeScreen()
	{
		Play.Start();
		string wait = "{\"messageText\":\"Alex accepted your challenge!\",\"challengedPlayerId\":\"" + Deniz + "\",\"challengerPlayerName\":\"Alex\"}";
		// The first notice shows as a popup with no buttons.
		PushScript("MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN", wait);
		Assert.Equal("Alex accepted your challenge!", Play.Text("InvitationPopup/Container/MessageTextLabel"));
		Assert.False(Play.Shown("InvitationPopup/Container/ButtonsContainer"));
		Engine.Run(2f);
		// A second notice about the same player two seconds later, here the TR variant, adds no
		// popup.
		PushScript("MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_TR", wait);
		Assert.Single(Object.FindObjectsOfType<MessagePopup>());
		Engine.Run(2f);
		// About four seconds after the first notice, the challenge screen opens and asks the start
		// question.
		Assert.Equal("FacebookChallange", Engine.ActiveScene);
		Assert.Equal("Alex accepted your challenge. Start the game?", Box());
		Engine.Run(2f);
		// The two notices lead to one question box only.
		Assert.Single(Object.FindObjectsOfType<MessageBox>());

		Play.Click("MessageBox/PositiveButton");
		GSRequestData sent = Play.Last("EVT_CHALLENGER_START_GAME_ACTION");
		Assert.Equal(Deniz, sent.GetString("otherPlayerId"));
		// Yes sends actionType 1 and makes this side the challenger.
		Assert.Equal(1, sent.GetInt("actionType"));
		Assert.Equal(ChallengePlayerMode.Challenger, (ChallengePlayerMode)PlayerPrefs.GetInt(PrefKeys.CHALLENGE_PLAYER_MODE));
		// The waiting id is cleared once the question is answered.
		Assert.Equal("", GameSparksMessageListener.Instance.LastRecivedWaitingAccpetedChallengedUserId);
	}

	static void Started(string challenger, string challengerName, string challenged, string challengedName)
	{
		// The start message carries one question, LION in Animals, and display and avatar names
		// for both players.
		Push("{\"@class\":\".ChallengeStartedMessage\",\"challenge\":{\"challengeId\":\"ch1\","
			+ "\"challenger\":{\"id\":\"" + challenger + "\",\"externalIds\":{}},\"challenged\":[{\"id\":\"" + challenged + "\",\"externalIds\":{}}],"
			+ "\"scriptData\":{\"selectedCategoryName\":\"Animals\",\"nmbrOfQuestions\":1,\"question\":\"LION\",\"challengerDisplayName\":\"" + challengerName + "\",\"challengerAvatarName\":\"5\",\"challengedDisplayName\":\"" + challengedName + "\",\"challengedAvatarName\":\"3\"}}}");
	}

	[Fact]
	public void ChallengeStartsAgainstTheOtherPlayerOnBothSidesOfTheHandshake()
	{
		// The accepting side is the challenged player, Player1.
		Play.Start();
		string myName = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME);
		ReceivedFromDeniz();
		Open(MainMenuV2.MultiplayerListMode.ReceivedMatches);
		Press(Row("ReceivedChallengesGrid", "Deniz"), "BtnAccept");
		PushScript("MSG_CHALLENGER_GAMESTART_ACTION", "{\"actionType\":1}");
		Engine.Run(3.5f);
		Started(Deniz, "Deniz", Me, myName);
		// Each side names the other player in the box and stores the other's id as
		// MATCHED_PLAYER_ID.
		Assert.Equal("Starting the game with Deniz...", Box());
		Assert.Equal(Deniz, PlayerPrefs.GetString(PrefKeys.MATCHED_PLAYER_ID));
		Assert.Equal("LION", PlayerPrefs.GetString(PrefKeys.CHALLANGE_BEGIN_QUESTION));
		Engine.Run(2f);
		Assert.Equal("GameScene", Engine.ActiveScene);
		// The default of -1 makes the check fail if the flag was never written; 0 marks a
		// challenge rather than a random match.
		Assert.Equal(0, PlayerPrefs.GetInt(PrefKeys.IS_MULTIPLAYER_MATCH_RANDOM, -1));
		// Player1 is the challenged player and Player2 the challenger, whichever side this device
		// is.
		Assert.Equal(myName, Play.Text("Player1/NameLabel"));
		Assert.Equal("Deniz", Play.Text("Player2/NameLabel"));

		// The issuing side is the challenger, Player2.
		Play.Start();
		myName = PlayerPrefs.GetString(PrefKeys.SIGNED_IN_USERNAME);
		PushScript("MSG_WAIT_FOR_AFTER_ACCEPT_CHALLENGE_EN", "{\"messageText\":\"\",\"challengedPlayerId\":\"" + Deniz + "\",\"challengerPlayerName\":\"Deniz\"}");
		// Four seconds brings up the start question, as in the test above.
		Engine.Run(4f);
		Play.Click("MessageBox/PositiveButton");
		Started(Me, myName, Deniz, "Deniz");
		Assert.Equal("Starting the game with Deniz...", Box());
		Assert.Equal(Deniz, PlayerPrefs.GetString(PrefKeys.MATCHED_PLAYER_ID));
		Engine.Run(2f);
		// Here this device is the challenger, so it shows as Player2.
		Assert.Equal("Deniz", Play.Text("Player1/NameLabel"));
		Assert.Equal(myName, Play.Text("Player2/NameLabel"));
	}

	[Fact]
	public void InvitationPopupOpensReceivedListAndNoticesReloadTheLists()
	{
		Play.Start();
		ReceivedFromDeniz();
		PushScript("MSG_PUSH_CHALLANGE_INVITE_TR", "{\"messageText\":\"Deniz seni davet ediyor!\"}");
		// An invitation popup, unlike the accept notice, carries a button that opens the received
		// list.
		Assert.Equal("Deniz seni davet ediyor!", Play.Text("InvitationPopup/Container/MessageTextLabel"));
		Play.Click("InvitationPopup/Container/ButtonsContainer/BtnLoadReceivedList");
		Engine.Run(0.1f);
		Assert.Equal("FacebookChallange", Engine.ActiveScene);
		Assert.Equal(new[] { "BtnAccept", "BtnCancel" }, ShownButtons(Row("ReceivedChallengesGrid", "Deniz")));
		// The random-opponent button is hidden when the screen opens on received challenges.
		Assert.False(Play.Shown("FacebookChallenge/RandomPlayerButton"));

		SetList("RECEIVED", "", "");
		// A withdrawn challenge shows its message without buttons and reloads the received list,
		// which is now empty.
		Push("{\"@class\":\".ChallengeWithdrawnMessage\",\"message\":\"Deniz cancelled the challenge.\"}");
		Assert.Equal("Deniz cancelled the challenge.", Play.Text("InvitationPopup/Container/MessageTextLabel"));
		Assert.False(Play.Shown("InvitationPopup/Container/ButtonsContainer"));
		Assert.Empty(Rows("ReceivedChallengesGrid"));
		int lists = Count("ListChallengeRequest");
		Push("{\"@class\":\".ChallengeDeclinedMessage\",\"message\":\"Sam declined.\"}");
		// A declined challenge reloads only the issued list, with one request.
		Assert.Equal("ISSUED", Play.Last("ListChallengeRequest").GetString("state"));
		Assert.Equal(lists + 1, Count("ListChallengeRequest"));
		// The two notices stay side by side rather than one replacing the other, and both close
		// within ten seconds.
		Assert.Equal(2, Object.FindObjectsOfType<MessagePopup>().Length);
		Engine.Run(10f);
		Assert.Empty(Object.FindObjectsOfType<MessagePopup>());
	}

	[Fact]
	public void RemovingAWheelOnlineFriendAsksThenRebuildsTheList()
	{
		Play.Start();
		SetFriends("{\"id\":\"" + Deniz + "\",\"online\":false,\"displayName\":\"Deniz\",\"avatarName\":\"\"}");
		Open(MainMenuV2.MultiplayerListMode.Friends);
		FriendEntry deniz = Row("FriendsGrid", "Deniz");
		// An empty avatar name gives the no_picture sprite.
		Assert.Equal("no_picture", deniz.AvatarSprite.spriteName);
		// On a friend's row, Cancel asks whether to remove the friend.
		Press(deniz, "BtnCancel");
		Assert.Equal("Remove Deniz from your friends?", Box());
		SetFriends("");
		Play.Click("MessageBox/PositiveButton");
		Assert.Equal(Deniz, Play.Last("EVT_REMOVE_WHEELONLINE_FRIEND").GetString("otherPlayerId"));
		Assert.Equal("Deniz was removed from your friends.", Box());
		// One list request comes on opening and one after the removal.
		Assert.Equal(2, Count("EVT_LIST_WHEELONLINE_FRIENDS"));
		Assert.Empty(Rows("FriendsGrid"));
		// An empty list shows the placeholder label.
		Assert.True(Play.Shown("EmptyListContainer/Label"));

		// A later rebuild that finds a friend takes the placeholder away.
		SetFriends("{\"id\":\"" + Deniz + "\",\"online\":false,\"displayName\":\"Deniz\",\"avatarName\":\"\"}");
		// DisplayList rebuilds the rows from the friends reply and hides the placeholder again.
		Object.FindObjectOfType<GameSparksFriendManager>().DisplayList();
		Engine.Run(0.1f);
		Assert.Single(Rows("FriendsGrid"));
		Assert.False(Play.Shown("EmptyListContainer"));
	}

	[Fact]
	public void PreMatchPanelShowsBothPlayersAndAcceptsWithTheChosenCategory()
	{
		Play.Start();
		ReceivedFromDeniz();
		Play.Click("MainMenu/BtnPlayWithFacebookFriends");
		Engine.Run(0.2f);
		Press(Row("ReceivedChallengesGrid", "Deniz"), "BtnAccept");
		Play.Click("MessageBox/CloseButton");
		// The panel shows this player as Player1 and the challenger as Player2.
		Play.Click("BtnMultiplayerGameStart");
		Assert.Equal(GameSparksLoginManager.displayName, Play.Text("MultiplayerGameStart/Player1DisplayNameLabel"));
		Assert.Equal("Deniz", Play.Text("MultiplayerGameStart/Player2DisplayNameLabel"));
		UIPopupList categories = Play.Find("MultiplayerGameStart/CategoriesPopuList").GetComponent<UIPopupList>();
		// The category list matches QuestionManager's categories; items[1] below needs at least
		// two.
		Assert.Equal(QuestionManager.Instance.Categories, categories.items);
		Assert.NotEmpty(categories.items);
		categories.value = categories.items[1];
		// The question count is picked as text and sent as the number 3.
		Play.Find("MultiplayerGameStart/NumberOfQuestionsPopupList").GetComponent<UIPopupList>().value = "3";
		Play.Click("MultiplayerGameStart/OnAcceptStartGame");
		GSRequestData accept = Play.Last("AcceptChallengeRequest");
		Assert.Equal("ch1", accept.GetString("challengeInstanceId"));
		Assert.Equal("EN", accept.GetGSData("scriptData").GetString("language"));
		Assert.Equal(categories.items[1], accept.GetGSData("scriptData").GetString("selectedCategoryName"));
		Assert.Equal(3, accept.GetGSData("scriptData").GetInt("nmbrOfQuestions"));
		Assert.Equal(ChallengePlayerMode.Challenged, (ChallengePlayerMode)PlayerPrefs.GetInt(PrefKeys.CHALLENGE_PLAYER_MODE));
	}

	[Fact]
	public void AvatarInfosPairWithTheRowsByIndex()
	{
		Play.Start();
		// Sam comes first with no avatar info and Deniz second with Deniz's, and the rows follow
		// that order.
		SetList("RECEIVED", Challenge("ch1", "58d1c0a5e4b0c7d1a2f30012", "Sam Carter", "\"FB\":\"10150000000000012\"") + "," + Challenge("ch2", Deniz, "DENIZ-2290", ""),
			Avatar(null, null) + "," + Avatar("Deniz", "5"));
		Open(MainMenuV2.MultiplayerListMode.ReceivedMatches);
		FriendEntry[] rows = Rows("ReceivedChallengesGrid");
		Assert.Equal(new[] { "Sam", "Deniz" }, rows.Select(r => r.DisplayNameLabel.text));
		// With no avatar info, Sam's row shows a profile picture and a gray status, while Deniz's
		// row gets avatar 5 and green.
		Assert.True(rows[0].ProfilePicture.gameObject.activeSelf);
		Assert.Equal(Color.gray, rows[0].StatusTexture.color);
		Assert.Equal("5", rows[1].AvatarSprite.spriteName);
		Assert.Equal(Color.green, rows[1].StatusTexture.color);
	}

	[Fact]
	public void PingsCountToTwentyAndStartAgainOnTheNextAccept()
	{
		Play.Start();
		ReceivedFromDeniz();
		Open(MainMenuV2.MultiplayerListMode.ReceivedMatches);
		Press(Row("ReceivedChallengesGrid", "Deniz"), "BtnAccept");
		// At 59 s the player is still waiting; by 61 s the 60-second wait has run out.
		Engine.Run(59f);
		Assert.Equal("Waiting for Deniz to start the game...", Box());
		Engine.Run(2f);
		Assert.Equal("Deniz did not respond.", Box());
		// There are 20 pings, at 0, 3 and so on up to 57 s, and none after the time-out.
		Assert.Equal(20, Count("EVT_ALIVE"));
		Engine.Run(6f);
		Assert.Equal(20, Count("EVT_ALIVE"));

		Play.Click("MessageBox/PositiveButton");
		Press(Row("ReceivedChallengesGrid", "Deniz"), "BtnAccept");
		// actionType 0 means the challenger cancelled; it arrives before the three-second ping, so
		// this accept adds only one ping.
		PushScript("MSG_CHALLENGER_GAMESTART_ACTION", "{\"actionType\":0}");
		Engine.Run(3f);
		Assert.Equal("Deniz cancelled the game.", Box());

		Play.Click("MessageBox/PositiveButton");
		Play.Click("MessageBox/CloseButton");
		Press(Row("ReceivedChallengesGrid", "Deniz"), "BtnAccept");
		Engine.Run(59f);
		Assert.Equal("Waiting for Deniz to start the game...", Box());
		Engine.Run(2f);
		Assert.Equal("Deniz did not respond.", Box());
		// A fresh accept counts pings from zero again, giving 20 + 1 + 20.
		Assert.Equal(20 + 1 + 20, Count("EVT_ALIVE"));
	}

	[Fact]
	public void SavedLoadModeAsksTheChallengerOnceAndDeclineSendsZero()
	{
		Play.Start();
		// A saved AcceptedLoad mode, with the challenged id and challenger name, brings up the
		// start question as soon as the screen opens.
		PlayerPrefs.SetInt(PrefKeys.FACEBOOK_CHALLENGE_LOAD_MODE, (int)ManagerMode.AcceptedLoad);
		PlayerPrefs.SetString(PrefKeys.FACEBOOK_CHALLENGE_ACCEPTED_CHALLENGED_ID, Deniz);
		PlayerPrefs.SetString(PrefKeys.FACEBOOK_CHALLENGE_ACCEPTED_CHALLENGER_NAME, "Alex");
		Open(MainMenuV2.MultiplayerListMode.Friends);
		Assert.Equal("Alex accepted your challenge. Start the game?", Box());
		Play.Click("MessageBox/CancelButton");
		GSRequestData sent = Play.Last("EVT_CHALLENGER_START_GAME_ACTION");
		Assert.Equal(Deniz, sent.GetString("otherPlayerId"));
		// No sends actionType 0 to the same player.
		Assert.Equal(0, sent.GetInt("actionType"));

		Open(MainMenuV2.MultiplayerListMode.Friends);
		// Opening the screen again asks nothing, so the saved mode is used only once.
		Assert.Empty(Object.FindObjectsOfType<MessageBox>());
	}

	[Fact]
	public void TurkishChallengesExpireInFourHours()
	{
		Play.Start();
		PlayerPrefs.SetInt(PrefKeys.SETTINGS_LANGUAGE, (int)SettingsManager.LanguageType.TR);
		// loadSettings reads the TR language from PlayerPrefs.
		SettingsManager.Instance.loadSettings();
		Open(MainMenuV2.MultiplayerListMode.RecentUsers);
		DateTime now = DateTime.Now;
		Press(Row("FriendsGrid", "DENIZ-2290"), "BtnInvite");
		GSRequestData sent = Play.Last("CreateChallengeRequest");
		Assert.Equal("TR", sent.GetGSData("scriptData").GetString("language"));
		// Turkish challenges expire after four hours, 240 minutes within a minute's margin, and
		// endTime is set to the same moment.
		Assert.InRange((DateTime.Parse(sent.GetString("expiryTime")) - now).TotalMinutes, 239, 241);
		Assert.Equal(sent.GetString("expiryTime"), sent.GetString("endTime"));
	}
}
