/*
 * Builds the shop, store and achievements scenes, plus the collection, shop item and store item
 * prefabs, in code. Shop and store follow one pattern: a root script with an AudioSource, a back
 * button whose UIPlaySound is stored on the script, then View.Wire. The store and collection also
 * get a hidden empty-list container from emptyMessage. The achievements scene has no script; it
 * reads its counters from PlayerPrefs once, at build time, into plain labels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The item shop, the in-app store, the achievements screen and their prefabs: a player's item
/// collection, a shop item and a store item.
/// </summary>
public static partial class Views
{
	static void BuildShop()
	{
		Transform ui = View.UIRoot();
		Shop shop = View.Node<Shop>("Shop", ui);
		shop.gameObject.AddComponent<AudioSource>();
		shop.BtnBackSoundFx = View.Button("BtnBackToMenu", shop.transform, shop, "BtnBackToMenu").gameObject.AddComponent<UIPlaySound>();
		View.Wire(shop);
	}

	static void BuildStore()
	{
		Transform ui = View.UIRoot();
		Store store = View.Node<Store>("Store", ui);
		store.gameObject.AddComponent<AudioSource>();
		store.BtnBackSoundFx = View.Button("BtnBackToMenu", store.transform, store, "BtnBackToMenu").gameObject.AddComponent<UIPlaySound>();
		View.Button("BtnRestore", store.transform, store, "BtnRestoreAction");
		emptyMessage(store.transform, "No products available.");
		View.Wire(store);
	}

	/// <summary>Each counter AchievementManager keeps, as it stands when the scene loads.</summary>
	static void BuildAchievements()
	{
		Transform ui = View.UIRoot();
		Transform list = View.Node("Achievements", ui).transform;
		// Column 0 is the PlayerPrefs key. Column 1 is both the localization key and the label's
		// name.
		string[,] counters = {
			{ AchievementManager.COMPUTER_MATCH_WIN, "Achievement_ComputerMatchWin" },
			{ AchievementManager.NETWORK_MATCH_PLAY, "Achievement_NetworkMatchPlay" },
			{ AchievementManager.NETWORK_MATCH_WIN, "Achievement_NetworkMatchWin" },
			{ AchievementManager.SIDE_BY_SIDE_MATCH_COUNT, "Achievement_SideBySideMatchCount" },
			{ AchievementManager.BEST_RANK, "Achievement_Rank" },
		};
		// GetLength(0) is the row count, five here.
		for (int i = 0; i < counters.GetLength(0); i++)
		{
			string title = Localization.Get(counters[i, 1]);
			int value = PlayerPrefs.GetInt(counters[i, 0]);
			// A title containing {0} gets the value formatted in; otherwise the value is appended,
			// so a value of 3 with title Wins gives "Wins: 3". PlayerPrefs.GetInt returns 0 for a
			// counter never saved.
			View.Label(counters[i, 1], list, title.Contains("{0}") ? string.Format(title, value) : title + ": " + value);
		}
		// Back loads MainMenuRound by scene name, with no script to call.
		View.Button("BtnBackToMenu", list, null, null).onClick.Add(new EventDelegate(delegate { SceneManager.LoadScene("MainMenuRound"); }));
	}

	static GameObject ShopingAssetsPrefab()
	{
		ShopingAssets assets = View.Node<ShopingAssets>("ShopingAssets", null);
		View.Button("BtnClose", assets.transform, assets, "BtnClose");
		emptyMessage(assets.transform, "Your collection is empty.");
		return View.Wire(assets).gameObject;
	}

	/// <summary>The hidden container a list shows when it has no entries, with its message.</summary>
	static void emptyMessage(Transform parent, string text)
	{
		GameObject container = View.Node("EmptyListContainer", parent);
		View.Label("Label", container.transform, text);
		// Deactivated after its label is added, so both start hidden.
		container.SetActive(false);
	}

	/// <summary>The item's icon is its button; the remove mark shows only in the owner's collection.</summary>
	static GameObject ShopEntryPrefab()
	{
		// The entry root is itself the button, created with no parent, and its click goes to
		// ShopItem.BtnSelectItem.
		UIButton button = View.Button("ShopEntry", null, null, null);
		ShopItem item = button.gameObject.AddComponent<ShopItem>();
		button.onClick.Add(new EventDelegate(item, "BtnSelectItem"));
		item.BtnSelect = button;
		item.RemoveSprite = View.Node("RemoveSprite", item.transform).transform;
		// BtnRemoveItem is a child of the remove mark, so while the mark is hidden the button is
		// inactive and takes no clicks.
		item.RemoveSprite.gameObject.SetActive(false);
		View.Button("BtnRemoveItem", item.RemoveSprite, item, "BtnRemoveItem");
		item.NotAvailableSprite = View.Node<UISprite>("NotAvailableSprite", item.transform).transform;
		// ShopItem stores only the Transform, so the sprite is reached through GetComponent. Its
		// name is fixed here.
		item.NotAvailableSprite.GetComponent<UISprite>().spriteName = "not_available";
		item.NotAvailableSprite.gameObject.SetActive(false);
		return View.Wire(item).gameObject;
	}

	static GameObject StoreEntryPrefab()
	{
		UIButton button = View.Button("StoreEntry", null, null, null);
		StoreItem item = button.gameObject.AddComponent<StoreItem>();
		button.onClick.Add(new EventDelegate(item, "BtnSelectItem"));
		item.InGameContainer = View.Node("InGameContainer", item.transform).transform;
		// The title and amount labels live inside this container, so all three start hidden
		// together.
		item.InGameContainer.gameObject.SetActive(false);
		item.InGameTitleLabel = View.Label("InGameTitleLabel", item.InGameContainer, "");
		item.InGameAmountLabel = View.Label("InGameAmountLabel", item.InGameContainer, "");
		return View.Wire(item).gameObject;
	}
}
