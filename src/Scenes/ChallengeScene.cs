/*
 * Builds the challenge screen's objects in code under the UI root, plus two detached prefabs: the
 * friend row and the invitation popup. Buttons are bound to component methods by name or to inline
 * delegates. The friend manager is created first because the challenge panel's share button and
 * the challenge manager both use it.
 */
using UnityEngine;

/// <summary>
/// The challenge screen (friends, recent players, received and issued challenges, the pre-match
/// panel), its friend row prefab and the invitation popup.
/// </summary>
public static partial class Views
{
	static void BuildFacebookChallange()
	{
		Transform ui = View.UIRoot();
		GameSparksFriendManager friends = View.Node<GameSparksFriendManager>("GameSparksFriendManager", ui);
		View.Button("BtnFacebookInvite", friends.transform, friends, "BtnFacebookShare");
		View.Wire(friends, "EmptyListContainer");
		// The label is parented to friends.EmptyListContainer, which is used right after the Wire
		// call that names it, so it must follow that call.
		View.Label("Label", friends.EmptyListContainer, "No friends to show yet.");

		FacebookChallenge challenge = View.Node<FacebookChallenge>("FacebookChallenge", ui);
		// This calls the same friend-manager method as BtnFacebookInvite, but the button starts
		// hidden.
		View.Button("FacebookShareButton", challenge.transform, friends, "BtnFacebookShare").gameObject.SetActive(false);
		UIButton random = View.Button("RandomPlayerButton", challenge.transform, null, null);
		random.onClick.Add(new EventDelegate(delegate
		{
			// Without a match credit, the click does nothing and BtnRandomMatch is not called.
			if (challenge.IsMatchCreditsAvailable())
			{
				challenge.BtnRandomMatch();
			}
		}));
		random.gameObject.SetActive(false);
		View.Wire(challenge);

		// Its Start sets the static instance that MultiplayerGameStart's Start reads, so it comes first.
		GameSparksChallengeManager manager = View.Node<GameSparksChallengeManager>("GameSparksChallengeManager", ui);
		// The manager reaches the friend list through this reference, set as soon as both objects
		// exist.
		manager.GSFriendManager = friends;
		View.Button("BtnRefreshChallengesList", manager.transform, manager, "BtnRefreshChallengesList");
		View.Button("BtnBackToMenu", manager.transform, manager, "BtnBackToMenu");
		View.Wire(manager);

		MultiplayerGameStart start = View.Node<MultiplayerGameStart>("MultiplayerGameStart", ui);
		start.gameObject.AddComponent<AudioSource>();
		// Unlike the question-count list, the category list gets no items here.
		start.CategoriesPopuList = View.Node<UIPopupList>("CategoriesPopuList", start.transform);
		start.CategoriesPopuList.onChange.Add(new EventDelegate(start, "OnCategorySelected"));
		UIPopupList questionCount = View.Node<UIPopupList>("NumberOfQuestionsPopupList", start.transform);
		// The counts are strings, and each choice reaches OnNumberOfQuestionsSelected through
		// onChange.
		questionCount.items.AddRange(new string[] { "1", "2", "3" });
		questionCount.onChange.Add(new EventDelegate(start, "OnNumberOfQuestionsSelected"));
		View.Button("OnAcceptStartGame", start.transform, start, "OnAcceptStartGame");
		View.Wire(start);
		// No script opens the pre-match panel: the scene's button shows it, once a challenge's row
		// was accepted, so its Start reads that challenger.
		start.gameObject.SetActive(false);
		// The delegate captures this panel instance, so a click reactivates the same object that
		// was deactivated above.
		View.Button("BtnMultiplayerGameStart", manager.transform, null, null).onClick.Add(new EventDelegate(delegate { start.gameObject.SetActive(true); }));
	}

	static GameObject FriendEntryPrefab()
	{
		// A null parent leaves the row detached, so it can be returned and used as a prefab.
		FriendEntry entry = View.Node<FriendEntry>("FriendEntry", null);
		entry.BtnInvite = View.Button("BtnInvite", entry.transform, entry, "IssueOrAcceptChallenge");
		// Invite and Accept call the same method; Accept starts hidden, so only Invite shows at
		// first.
		entry.BtnAccept = View.Button("BtnAccept", entry.transform, entry, "IssueOrAcceptChallenge");
		entry.BtnAccept.gameObject.SetActive(false);
		entry.BtnCancel = View.Button("BtnCancel", entry.transform, entry, "CancelOrWithdrawChallenge");
		// Each of these buttons calls the entry method with its own name.
		foreach (string method in new string[] { "BtnDisplayShopingAssets", "BtnWealth" })
		{
			View.Button(method, entry.transform, entry, method);
		}
		// Shrinks the row away after a decline or withdrawal, then reloads the lists.
		entry.scaleTween = entry.gameObject.AddComponent<TweenScale>();
		entry.scaleTween.to = Vector3.zero;
		entry.scaleTween.duration = 0.3f;
		// It stays disabled so it does not play on creation; when it finishes, it calls
		// onScaleTweenFinished.
		entry.scaleTween.enabled = false;
		entry.scaleTween.onFinished.Add(new EventDelegate(entry, "onScaleTweenFinished"));
		return View.Wire(entry).gameObject;
	}

	static GameObject InvitationPopupPrefab()
	{
		MessagePopup popup = View.Node<MessagePopup>("InvitationPopup", null);
		popup.Container = View.Node("Container", popup.transform).transform;
		// While Container is inactive, the message, its buttons and BtnClose are all hidden.
		popup.Container.gameObject.SetActive(false);
		popup.MessageTextLabel = View.Label("MessageTextLabel", popup.Container, "");
		popup.ButtonsContainer = View.Node("ButtonsContainer", popup.Container).transform;
		View.Button("BtnLoadReceivedList", popup.ButtonsContainer, popup, "BtnLoadReceivedList");
		View.Button("BtnClose", popup.Container, popup, "BtnClose");
		// Unlike the friend row, this popup is returned without a Wire call.
		return popup.gameObject;
	}
}
