// The shop, the item collections, the store, match credits, ads and achievements.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class EconomyTests
{
	/// <summary>Starts at the menu past the first run's dialogs, with the economy's process-wide
	/// state as a new process has it: the player's item list, the billing controller, and the last
	/// rank.</summary>
	static void Begin(int credits = 5)
	{
		Play.Reset();
		// Reflection clears the shop's private item list so that items a previous test bought do
		// not show up in this one.
		SetPrivateField(ShopManager.Instance, "m_shopingItemsList", new List<int>());
		// The store's controller and extension provider are static fields, so they survive across
		// tests; setting both to null makes the store initialise again in each test.
		typeof(StoreManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(StoreManager).GetField("m_StoreExtensionProvider", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		AchievementManager.Instance.PlayerRank = 0;
		// Clearing the first-run flag skips the help and profile dialogs, so every test starts
		// directly at the menu.
		PlayerPrefs.SetInt(PrefKeys.FIRST_TIME_RUN, 0);
		PlayerPrefs.SetInt(PrefKeys.MATCH_CREDITS, credits);
		Engine.LoadScene("Intro");
		// Four seconds is enough for the intro scene to finish and hand over to the menu before
		// the test's first click.
		Engine.Run(4f);
	}

	static void SetPrivateField(object owner, string field, object value)
	{
		owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
	}

	/// <summary>Writes the player's record on the stand-in server with the game's own event.</summary>
	static void Save(string path, string key, object value)
	{
		// The reply handler is empty because the tests read the result back from the server with
		// Stored, not from the response.
		new LogEventRequest_EVT_UPDATE_PLAYER_INFO().Set_PATH(path).Set_VAL(new GSData(new Dictionary<string, object> { { key, value } })).Send(r => { });
		// Running the engine for a tenth of a second lets the request reach the server before the
		// caller queries or loads anything.
		Engine.Run(0.1f);
	}

	static void SaveCurrencies(long coins, long gems)
	{
		// Coins and gems are written together under one path. A test that sets only coins would
		// otherwise lose the gem balance the menu and power-ups rely on.
		new LogEventRequest_EVT_UPDATE_PLAYER_INFO().Set_PATH("CURRENCIES").Set_VAL(new GSData(new Dictionary<string, object> { { "coins", coins }, { "gems", gems } })).Send(r => { });
		Engine.Run(0.1f);
	}

	static GSData Stored(string path)
	{
		return GSServer.Stored(GameSparksLoginManager.userId, path);
	}

	static List<int> Items()
	{
		// Items returns the ids in the order the scene finds the ShopItem objects. Tests that
		// compare with an ordered array therefore also check the list order.
		return Object.FindObjectsOfType<ShopItem>().Select(i => i.ItemId).ToList();
	}

	static ShopItem Item(int id)
	{
		// Single throws when the id is missing or appears twice, so a test fails loudly if the
		// list shows an item twice.
		return Object.FindObjectsOfType<ShopItem>().Single(i => i.ItemId == id);
	}

	static StoreItem Product(string id)
	{
		return Object.FindObjectsOfType<StoreItem>().Single(i => i.StoreItemModel.UnityProductId == id);
	}

	static void Click(Component c)
	{
		// SendMessage calls the OnClick handler directly, and the 0.2-second run lets any message
		// box it opens appear before the caller checks.
		c.gameObject.SendMessage("OnClick");
		Engine.Run(0.2f);
	}

	static List<string> Messages()
	{
		return Object.FindObjectsOfType<MessageBox>().Select(m => m.MessageLabel.text).ToList();
	}

	[Fact]
	public void ShopSellsOnlyItemsWithinTheCoinsAfterAConfirm()
	{
		Begin();
		SaveCurrencies(20000, 20);
		Play.Load("Shop");
		// The shop lists ids 1 through 36. Item 1 costs 10000000 and item 36 costs 10000.
		Assert.Equal(Enumerable.Range(1, 36), Items());
		Assert.Equal(10000000L, Item(1).ItemPrice);
		Assert.Equal(10000L, Item(36).ItemPrice);
		Assert.Equal("20000", Play.Text("Shop/CoinsLabel"));
		// With 20000 coins, the not-available sprite must be on for exactly the items priced above
		// the balance. It is checked on each item, so an affordable item marked as unavailable
		// fails too.
		Assert.All(Object.FindObjectsOfType<ShopItem>(), i => Assert.Equal(i.ItemPrice > 20000, i.NotAvailableSprite.gameObject.activeSelf));
		Click(Item(30));
		// Item 30 costs more than 20000, so clicking it must not open a confirm box.
		Assert.Empty(Messages());

		Click(Item(36));
		Assert.Equal(new[] { "Buy this item?" }, Messages());
		Play.Click("MessageBox/PositiveButton");
		Engine.Run(0.2f);
		// After the confirm, the label and the stored record both drop from 20000 to 10000, and
		// the list holds only 36.
		Assert.Equal("10000", Play.Text("Shop/CoinsLabel"));
		Assert.Equal(10000L, Stored("CURRENCIES").GetLong("coins"));
		Assert.Equal(new[] { 36 }, Stored("SHOPING_ITEMS").GetIntList("items"));
		// Item 35 was affordable at 20000 but not at 10000, which shows the unavailable sprites
		// are refreshed after a purchase.
		Assert.True(Item(35).NotAvailableSprite.gameObject.activeSelf);
	}

	[Fact]
	public void OwnItemSellsForOnePercentRoundedUpAndTheListReloads()
	{
		Begin();
		SaveCurrencies(500, 20);
		Save("SHOPING_ITEMS", "items", new List<int> { 35, 36 });
		Play.Click("MainMenu/BtnDisplayShopingAssets");
		Assert.Equal(new[] { 35, 36 }, Items());
		Assert.Equal("500", Play.Text("ShopingAssets/CoinsLabel"));
		Click(Item(35).RemoveSprite.Find("BtnRemoveItem"));
		// Selling gives back 1% of the price rounded up. 113 coins means item 35's price lies
		// between 11201 and 11300.
		Assert.Equal(new[] { "Sell this item for 113 coins?" }, Messages());
		Play.Click("MessageBox/PositiveButton");
		Engine.Run(0.2f);
		Assert.Equal(new[] { 36 }, Items());
		Assert.Equal(new[] { 36 }, Stored("SHOPING_ITEMS").GetIntList("items"));
		// Traced: 500 + 113 = 613, and this number must match both the server record and the
		// label.
		Assert.Equal(613L, Stored("CURRENCIES").GetLong("coins"));
		Assert.Equal("613", Play.Text("ShopingAssets/CoinsLabel"));
		Assert.False(Play.Shown("ShopingAssets/EmptyListContainer"));

		// The closed collection and a menu left behind no longer show later balances.
		UILabel[] gems = { Play.Find("ShopingAssets/GemsLabel").GetComponent<UILabel>(), Play.Find("MainMenu/GemsLabel").GetComponent<UILabel>() };
		Play.Click("ShopingAssets/BtnClose");
		Play.Load("MainMenuRound");
		Play.Click("MainMenu/BtnWatchAd");
		Engine.Run(0.2f);
		// The ad raises gems from 20 to 25 on the fresh menu, while the two captured labels must
		// stay at 20.
		Assert.Equal("25", Play.Text("MainMenu/GemsLabel"));
		Assert.Equal(new[] { "20", "20" }, gems.Select(l => l.text));
	}

	[Fact]
	public void StoreListsProductsWithTheAdAndAPurchaseAwardsOnlyWhenPaid()
	{
		Begin();
		Play.Load("Store");
		// All thirteen product ids appear, in this order, with the in-game watch-ad entry last.
		Assert.Equal(new[] { "10gem", "50gem", "100gem", "500gem", "1000gem", "2000gem", "500000coin", "100000coin", "200000coin", "1000000coin", "removeads", "unlimitedlife", "ingame_watchAd" },
			Object.FindObjectsOfType<StoreItem>().Select(i => i.StoreItemModel.UnityProductId));
		Assert.Equal("Watch a video", Play.Text("StoreEntry/InGameContainer/InGameTitleLabel"));
		Click(Product(StoreManager.kProductIDConsumable_50gem));
		// Without TestPaid the purchase does not complete, so gems stay at 20 and no thank-you
		// message appears.
		Assert.Equal("20", Play.Text("Store/GemsLabel"));
		Assert.Empty(Messages());

		UnityPurchasing.TestPaid = true;
		Click(Product(StoreManager.kProductIDConsumable_50gem));
		// Once paid, the 50gem product adds 50 to the 20 gems Begin leaves, giving 70 on the label
		// and on the server.
		Assert.Equal("70", Play.Text("Store/GemsLabel"));
		Assert.Equal(70L, Stored("CURRENCIES").GetLong("gems"));
		Assert.Equal(new[] { "50gem purchased. Thank you!" }, Messages());
	}

	[Fact]
	public void MatchCreditsComeFromGemsAndTheAdGivesGems()
	{
		// Begin(0) starts with no match credits, so the computer button must offer the gem
		// transfer instead of starting a match.
		Begin(0);
		Play.Click("MainMenu/BtnPlayWithComputer");
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
		Assert.Equal("No match credits left. Get 1 match credit for 2 gems?", Play.Text("TransferMatchCredits/MessageLabel"));
		Play.Click("TransferMatchCredits/BtnTransfer");
		Engine.Run(0.2f);
		Assert.False(Play.Shown("TransferMatchCredits"));
		Assert.Equal("1", Play.Text("MainMenu/MatchCreditsLabel"));
		// One credit costs 2 gems: 20 becomes 18.
		Assert.Equal("18", Play.Text("MainMenu/GemsLabel"));

		Play.Click("MainMenu/BtnBuyMatchCredits");
		Engine.Run(0.2f);
		Assert.Equal("2", Play.Text("MainMenu/MatchCreditsLabel"));
		Assert.Equal(2, PlayerPrefs.GetInt(PrefKeys.MATCH_CREDITS));
		// Buying a second credit from the menu costs another 2 gems (18 to 16), and the credit
		// count is also saved to PlayerPrefs.
		Assert.Equal("16", Play.Text("MainMenu/GemsLabel"));
		Play.Click("MainMenu/BtnWatchAd");
		Engine.Run(0.2f);
		// The ad adds 5 gems: 16 becomes 21.
		Assert.Equal("21", Play.Text("MainMenu/GemsLabel"));
		Assert.Equal(21L, Stored("CURRENCIES").GetLong("gems"));
	}

	[Fact]
	public void ComputerWinReachesAMilestoneShownOnGameOverAndInAchievements()
	{
		Begin();
		// The game-over screen reads the mode and XP values, so they must be set before the scene
		// loads. Player 1's 300 XP against 100 makes this a win.
		PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int)GameMode.OfflineComputer);
		ScoreManager.Instance.Player1XP = 300;
		ScoreManager.Instance.Player2XP = 100;
		ScoreManager.Instance.Player1Score = 6000;
		Play.Load("GameOverOffline");
		Assert.Contains("Achievement! Wins against the computer: 1", Messages());
		Play.Load("Achievements");
		Assert.Equal("Achievement! Wins against the computer: 1", Play.Text("Achievements/Achievement_ComputerMatchWin"));
		// The network counter stays at 0 because only a computer match was played.
		Assert.Equal("Achievement! Online matches played: 0", Play.Text("Achievements/Achievement_NetworkMatchPlay"));
	}

	[Fact]
	public void BuyingKeepsTheItemsBoughtBefore()
	{
		Begin();
		SaveCurrencies(20000, 20);
		// The saved list already holds item 3, so the purchase must add 36 to it instead of
		// replacing it.
		Save("SHOPING_ITEMS", "items", new List<int> { 3 });
		// Going to the menu first loads the player's saved items before the shop opens.
		Play.Load("MainMenuRound");
		Play.Load("Shop");
		Click(Item(36));
		Play.Click("MessageBox/PositiveButton");
		// The stored order is 3 then 36, with the new item added at the end.
		Assert.Equal(new[] { 3, 36 }, Stored("SHOPING_ITEMS").GetIntList("items"));
		Play.Click("Shop/BtnBackToMenu");
		Play.Click("MainMenu/BtnDisplayShopingAssets");
		Assert.Equal(new[] { 3, 36 }, Items());
	}

	[Fact]
	public void AnotherPlayersItemsShowWithTheirBalanceFromLeaderboardAndFriends()
	{
		Begin();
		// The reply's data array holds one record with items 5 and 12 and balances of 777 coins
		// and 9 gems. Both the leaderboard and the friend list read this same record.
		GSServer.SetReply("QUERY_PLAYER_INFO", "{\"scriptData\":{\"data\":[{\"SHOPING_ITEMS\":{\"items\":[5,12]},\"CURRENCIES\":{\"coins\":777,\"gems\":9}}]}}");
		Play.Load("Leaderboard");
		Play.Click("LeaderboardEntry/BtnDisplayVault");
		// The query must carry the chosen entry's player id, not the signed-in player's id.
		Assert.Equal("58d1c0a5e4b0c7d1a2f30033", Play.Last("QUERY_PLAYER_INFO").GetString("player_id"));
		Assert.Equal(new[] { 5, 12 }, Items());
		// The remove sprite stays hidden because another player's items cannot be sold from this
		// view.
		Assert.False(Play.Shown("ShopEntry/RemoveSprite"));
		Assert.Equal("777", Play.Text("ShopingAssets/CoinsLabel"));
		Assert.Equal("9", Play.Text("ShopingAssets/GemsLabel"));

		Play.Load("MainMenuRound");
		Play.Click("MainMenu/BtnPlayWithOthers");
		// One second gives the friend list time to fill in before its entry is clicked.
		Engine.Run(1f);
		Play.Click("FriendEntry/BtnDisplayShopingAssets");
		Assert.Equal("58d1c0a5e4b0c7d1a2f30012", Play.Last("QUERY_PLAYER_INFO").GetString("player_id"));
		Assert.Equal(new[] { 5, 12 }, Items());
		Assert.Equal("777", Play.Text("ShopingAssets/CoinsLabel"));
	}

	[Fact]
	public void EmptyOwnCollectionShowsItsMessage()
	{
		Begin();
		Play.Click("MainMenu/BtnDisplayShopingAssets");
		Assert.Empty(Items());
		// With the list cleared in Begin and nothing saved, the collection shows the empty-list
		// label.
		Assert.Equal("Your collection is empty.", Play.Text("ShopingAssets/EmptyListContainer/Label"));
	}

	[Fact]
	public void ProductIdsGiveTheAwardAmounts()
	{
		Begin();
		Play.Load("Store");
		Assert.Equal(new[] { "10", "50", "100", "500", "1000", "2000", "500000", "100000", "200000", "1000000" },
			Object.FindObjectsOfType<StoreItem>().Where(i => i.StoreItemModel.IsConsumable).Select(i => i.TitleLabel.text));
		UnityPurchasing.TestPaid = true;
		Click(Product(StoreManager.kProductIDConsumable_200000coin));
		Assert.Equal("200000", Play.Text("Store/CoinsLabel"));
		Assert.Equal(200000L, Stored("CURRENCIES").GetLong("coins"));
		// Buying coins leaves gems unchanged at 20, so the award goes only to the currency named
		// in the product id.
		Assert.Equal(20L, Stored("CURRENCIES").GetLong("gems"));
	}

	[Fact]
	public void PaidRemoveAdsAndUnlimitedCreditsStayAndAreNoLongerOffered()
	{
		Begin();
		Play.Load("Store");
		UnityPurchasing.TestPaid = true;
		Click(Product(StoreManager.kProductIDNonConsumable_removeAds));
		Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.STORE_PURCHASED_REMOVE_ADS));
		// Buying remove-ads destroys the menu's banner right away, not only on the next start.
		Assert.True(MainMenuV2.bannerView.Destroyed);
		Click(Product(StoreManager.kProductIDNonConsumable_unlimitedCredits));
		Assert.Equal(1, PlayerPrefs.GetInt(PrefKeys.STORE_PURCHASED_UNLIMITED_CREDITS));
		Assert.Equal(new[] { "removeads purchased. Thank you!", "unlimitedlife purchased. Thank you!" }, Messages());

		// Play.Start(true) starts again over the saved preferences, so the purchases must persist
		// past a restart.
		Play.Start(true);
		Assert.True(MainMenuV2.bannerView.Destroyed);
		Assert.False(Play.Shown("MainMenu/MatchCreditsLabel"));
		Assert.True(Play.Shown("MainMenu/MatchCreditsInfinity"));
		Play.Click("MainMenu/BtnPlayWithComputer");
		Assert.Equal("GameScene", Engine.ActiveScene);
		Assert.True(Play.Shown("MatchCreditsInfinity"));
		// With unlimited credits, starting a match leaves the stored 5 credits untouched.
		Assert.Equal(5, PlayerPrefs.GetInt(PrefKeys.MATCH_CREDITS));
		Play.Load("Store");
		// After both purchases, no non-consumable product other than the in-game entry is offered
		// any more.
		Assert.DoesNotContain(Object.FindObjectsOfType<StoreItem>(), i => !i.StoreItemModel.IsConsumable && !i.StoreItemModel.IsIngame);
	}

	[Fact]
	public void WatchAdEntryGivesAGemAndRestoreIsForAppleOnly()
	{
		Begin();
		Play.Load("Store");
		// The restore button is hidden on this platform, so the test calls its action directly to
		// reach the message.
		Assert.False(Play.Shown("Store/BtnRestore"));
		Click(Product(StoreManager.kProductIDInGameWatchAd));
		// The watch-ad entry adds one gem: 20 becomes 21.
		Assert.Equal("21", Play.Text("Store/GemsLabel"));
		Object.FindObjectOfType<Store>().BtnRestoreAction();
		Engine.Run(0.1f);
		Assert.Equal(new[] { "Restoring purchases is only for Apple devices." }, Messages());
	}

	[Fact]
	public void StoreWithoutProductsAfterFiveSecondsShowsItsMessage()
	{
		Begin();
		UnityPurchasing.Available = false;
		Play.Load("Store");
		Engine.Run(4.5f);
		// At 4.5 seconds the empty message must still be hidden. It appears only once five seconds
		// have passed.
		Assert.False(Play.Shown("Store/EmptyListContainer"));
		Engine.Run(0.5f);
		Assert.Equal("No products available.", Play.Text("Store/EmptyListContainer/Label"));
		Assert.Empty(Object.FindObjectsOfType<StoreItem>());
	}

	[Fact]
	public void NotEnoughGemsBuysNoMatchCredit()
	{
		Begin(0);
		// One gem is less than the 2 a credit costs, so both purchase paths must fail.
		SaveCurrencies(0, 1);
		Play.Load("MainMenuRound");
		Play.Click("MainMenu/BtnBuyMatchCredits");
		// The menu button shows this message string, while the transfer dialog below shows its own
		// message text.
		Assert.Equal(new[] { "Yetersiz Taş" }, Messages());
		Play.Click("MainMenu/BtnPlayWithComputer");
		Play.Click("TransferMatchCredits/BtnTransfer");
		Assert.Equal("You do not have enough gems.", Play.Text("TransferMatchCredits/MessageLabel"));
		Assert.Equal("0", Play.Text("MainMenu/MatchCreditsLabel"));
		// The failed attempts must leave the stored gems at 1.
		Assert.Equal(1L, Stored("CURRENCIES").GetLong("gems"));
	}

	[Fact]
	public void NetworkPlaysAndWinsAndSideBySideGamesAreCounted()
	{
		Begin();
		// Challenged mode with Player 1 ahead in XP makes the online game-over count both a match
		// played and a win.
		PlayerPrefs.SetInt(PrefKeys.CHALLENGE_PLAYER_MODE, (int)ChallengePlayerMode.Challenged);
		ScoreManager.Instance.Reset();
		ScoreManager.Instance.Player1XP = 300;
		ScoreManager.Instance.Player2XP = 100;
		Play.Load("GameOver");
		Assert.Contains("Achievement! Online matches played: 1", Messages());
		Assert.Contains("Achievement! Online matches won: 1", Messages());

		Play.Load("MainMenuRound");
		Play.Click("MainMenu/BtnPlaySideBySide");
		Engine.Run(3f);
		QuestionPanel panel = Object.FindObjectOfType<QuestionPanel>();
		// The private answer is read so that the test can type the full solution without knowing
		// the question.
		string answer = (string)typeof(QuestionPanel).GetField("m_answer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
		Play.Click("GuessButton");
		// Spaces are skipped because the keyboard has no key for them.
		foreach (char letter in answer.Where(c => c != ' '))
		{
			Play.Click("KBLetter_" + letter);
		}
		// Six seconds covers the end-of-match delay before the side-by-side game returns to the
		// menu.
		Engine.Run(6f);
		Assert.Equal("MainMenuRound", Engine.ActiveScene);
		Play.Load("Achievements");
		Assert.Equal("Achievement! Online matches played: 1", Play.Text("Achievements/Achievement_NetworkMatchPlay"));
		Assert.Equal("Achievement! Online matches won: 1", Play.Text("Achievements/Achievement_NetworkMatchWin"));
		Assert.Equal("Achievement! Side-by-side matches played: 1", Play.Text("Achievements/Achievement_SideBySideMatchCount"));
	}

	[Fact]
	public void HigherRankIsKeptAndALeftGameOverShowsNoMoreMessages()
	{
		Begin();
		PlayerPrefs.SetInt(PrefKeys.GAME_MODE, (int)GameMode.OfflineComputer);
		ScoreManager.Instance.Player1XP = 300;
		ScoreManager.Instance.Player2XP = 100;
		Play.Load("GameOverOffline");
		UILabel xp = Play.Find("GameoverOffline/PlayerXPLabel").GetComponent<UILabel>();
		string shown = xp.text;
		// The reply's stats give 2600 XP, which the menu shows as rank_3. It is set after the
		// game-over screen so only the menu's stats request receives it.
		GSServer.SetReply("GET_PLAYER_STATS", "{\"scriptData\":{\"stats\":{\"xp\":2600,\"point\":0,\"win\":8,\"lost\":4}}}");
		Play.Load("MainMenuRound");
		Engine.Run(0.2f);
		Assert.Equal("rank_3", Play.Sprite("MainMenu/RankSprite"));
		// The game-over scene has been left, so its handlers must not open messages for the new
		// rank or change its XP label.
		Assert.Empty(Messages());
		Assert.Equal(shown, xp.text);
		Play.Load("Achievements");
		// The achievements screen reports the higher rank that the menu kept.
		Assert.Equal("Congratulations! You reached rank 3.", Play.Text("Achievements/Achievement_Rank"));
	}
}
