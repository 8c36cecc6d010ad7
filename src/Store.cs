/*
 * Drives the store screen. On start it asks for currency balances, subscribes to the purchase
 * manager's events and waits for the rewarded ad to become ready. When the manager reports its
 * product catalogue, the grid is rebuilt with one entry per product plus a watch-ad entry. Tapping
 * an entry either starts a purchase through the manager or shows a rewarded video. Purchase
 * callbacks credit coins or gems through the currency manager, or persist and flag unlocked
 * features, and then open a message box. A five-second check shows the empty-list panel if no
 * entries were ever built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

using UnityEngine.Advertisements;

public class Store : MonoBehaviour {

	//
	// Google Analytics
	//
	public GoogleAnalyticsV4 googleAnalytics;

	//
	// View Elements
	//
	public GameObject StoreEntryPrefab;
	/// <summary>
	/// Parent of every entry; entries are added as its children, and Reposition lays them out after
	/// each rebuild.
	/// </summary>
	public UIGrid StoreGrid;
	public UIPlaySound BtnBackSoundFx;
	public UISprite BarSprite;
	public UILabel GemsLabel;
	public UILabel CoinsLabel;
	public GameObject MessageBoxPrefab;

	public StoreManager StoreManager;
	public Transform EmptyListContainer;

	public Transform BtnRestore;

	//
	// local variables
	//
	private List<GameObject> m_entries = new List<GameObject>();
	/// <summary>
	/// Holds the most recently opened message box and is overwritten on each call to
	/// instantiateMessageBox.
	/// </summary>
	private GameObject go_MessageBox;
	private StoreItem m_purchasingItem;

	/// <summary>
	/// Set once by loadUnityAd; until then the watch-ad entry only logs instead of showing a video.
	/// </summary>
	private bool m_isRewardedAdReady;


	void Awake () {
	}

	// Use this for initialization
	void Start () {
		BtnRestore.gameObject.SetActive(false);
		googleAnalytics.LogScreen("Store");
		StoreGrid.Reposition(); // re-position entries
	
		toggleSound();

		// The subscription is made before the request, so the reply updates the gem and coin
		// labels.
		CurrencyManager.Instance.OnCurrenciesReceived += currenyManager_OnCurrenciesReceived;
		CurrencyManager.Instance.RequestAccountCurrencies();

		// A successful catalogue build triggers updateStore, and a failed initialisation shows the
		// empty-list panel.
		StoreManager.OnStoreInitialized += storeManager_onStoreInitialized;
		StoreManager.OnStoreFailedInitializing += storeManager_onFailedInitializing;
		StoreManager.OnConsumemableProductPurchased += storeManager_onConsumableItemPurchased;
		StoreManager.OnNoneConsumemableProductPurchased += storeManager_onNonConsumableItemPurchased;

		// intialize ad
		StartCoroutine(loadUnityAd());
		// validate store items
		StartCoroutine(checkIfStoreHasItems());
	}

	void OnDestroy() {
		CurrencyManager.Instance.OnCurrenciesReceived -= currenyManager_OnCurrenciesReceived;
	}


	private IEnumerator loadUnityAd() {
		// Polls once per frame until the ad service reports ready; the coroutine ends together
		// with this object.
		while (!Advertisement.IsReady()) {
			yield return null;
		}
		Debug.Log("Unity Reward Ad Ready!");
		m_isRewardedAdReady = true;
	}


	// - CONSUMABLES CALLBACK

	private void storeManager_onConsumableItemPurchased(StoreItemModel storeItemModel) {
		// award player
		if (storeItemModel.ConsumableType == ConsumableTypeEnum.Coins) {
			// update currency manager
			CurrencyManager.Instance.UpdateCoinsBalance(true, storeItemModel.ConsumableAward);
		} else if (storeItemModel.ConsumableType == ConsumableTypeEnum.Gems) {
			// update currency manager
			CurrencyManager.Instance.UpdateGemsBalance(true, storeItemModel.ConsumableAward);
		}
		// The award is credited before the message box opens; a model whose type is neither coins
		// nor gems only gets the message.
		MessageBox messageBox = instantiateMessageBox();
		messageBox.CharacterSpriteId = 3; // tux
		messageBox.Message = string.Format(Localization.Get("Store_purchase_success"), storeItemModel.Name);
	}
	
	// - NONE CONSUMABLES CALLBACK
	
	private void storeManager_onNonConsumableItemPurchased(StoreItemModel storeItemModel) {

		// PlayerPrefs keeps the unlock across sessions, while the static Intro flags make
		// addStoreEntry skip this product on the next rebuild.
		if (storeItemModel.NonConsumableType == NonConsumableTypeEnum.RemoveAds) {
			PlayerPrefs.SetInt(PrefKeys.STORE_PURCHASED_REMOVE_ADS, 1);
			// remove banner ad from current scene
			Intro.AdsRemoved = true;
			MainMenuV2.RemoveBannerAds();
		}
		else if (storeItemModel.NonConsumableType == NonConsumableTypeEnum.UnlimitedLife) {
			PlayerPrefs.SetInt(PrefKeys.STORE_PURCHASED_UNLIMITED_CREDITS, 1);
			Intro.UnlimtedCredits = true;
		}
		MessageBox messageBox = instantiateMessageBox();
		messageBox.CharacterSpriteId = 3; // tux
		messageBox.Message = string.Format(Localization.Get("Store_purchase_success"), storeItemModel.Name);
	}

	// - STORE INITIALIZED CALLBACKS
	private void storeManager_onStoreInitialized() {
		// Raised by StoreManager after it has filled StoreItems, so updateStore reads a complete
		// dictionary.
		updateStore();
		EmptyListContainer.gameObject.SetActive(false);
	}
	
	private void storeManager_onFailedInitializing() {
		EmptyListContainer.gameObject.SetActive(true);
	}

	/// <summary>
	/// Balances are shown unformatted; for example, 1500 gems becomes the text 1500.
	/// </summary>
	private void currenyManager_OnCurrenciesReceived(long coins, long gems) {
		
		GemsLabel.text = gems.ToString();
		CoinsLabel.text = coins.ToString();
		
	}

	public void BtnBackToMenu() {
		SceneManager.LoadScene("MainMenuRound");
	}
	
	/// <summary>
	/// The info message opens first and restoration starts after it; StoreManager restores only on
	/// Apple platforms and otherwise just logs.
	/// </summary>
	public void BtnRestoreAction() {
		MessageBox messageBox = instantiateMessageBox();
		messageBox.Message = Localization.Get("Store_restore_products_info");
		StoreManager.RestorePurchases();
	}


	#region -:: LIST INIT ::-
	
	/// <summary>
	/// Rebuilds the whole grid: old entries are destroyed, each product in StoreManager.StoreItems
	/// is passed to addStoreEntry, and the watch-ad entry is appended last.
	/// </summary>
	public void updateStore() {
		
		// clear entries
		for (int i = 0; i < m_entries.Count; i++) {
			Destroy(m_entries[i]);
		}
		m_entries.Clear();
		
		Dictionary<string, StoreItemModel> storeItems = StoreManager.StoreItems;
		
		// Sprite ids count from 1 in dictionary enumeration order. The increment happens before
		// addStoreEntry, so a hidden, already-owned item still uses up its id. With three products
		// the ids are 1, 2 and 3.
		int spriteId = 0;
		foreach (string key in storeItems.Keys) {
			spriteId++;
			
			StoreItemModel storeItemModel = storeItems[key];
			addStoreEntry(spriteId, storeItemModel);
		}


		// Added on every rebuild, so once updateStore has run the entry list is never empty.
		addWatchAdInGameItem();
		StoreGrid.Reposition();
	}

	private void addWatchAdInGameItem() {

		// A local model with no store product behind it; SetIngameMode makes the entry show the
		// name and the award of 1 instead of a price.
		StoreItemModel storeItem = new StoreItemModel();
		storeItem.UnityProductId = StoreManager.kProductIDInGameWatchAd;
		storeItem.Name = Localization.Get("TransferCredits_watch_ad");
		storeItem.ConsumableAward = 1;
		storeItem.CurrencySymbol = string.Empty;
		storeItem.IsIngame = true;

		GameObject goStoreEntry = NGUITools.AddChild(StoreGrid.gameObject, StoreEntryPrefab);
		StoreItem storeEntry     = goStoreEntry.GetComponent<StoreItem>();
		// A fixed sprite id, separate from the 1-based counter used for products.
		storeEntry.SpriteId      = 15;
		storeEntry.StoreItemModel     = storeItem;
		storeEntry.SetIngameMode();
		// Routed to the ad handler instead of storeItem_OnStoreItemSelected, so no purchase is
		// started.
		storeEntry.OnStoreItemSelected += storeItem_OnWatchVideoSelected;
		m_entries.Add(goStoreEntry);	
	}

	private void addWatchAdInGameLikeOnFacebook() {
		StoreItemModel storeItem = new StoreItemModel();
		storeItem.UnityProductId = StoreManager.kProductIDInGameLikeOnFacebook;
		storeItem.Name = "Facebook Like";
		storeItem.Price = 2;
		storeItem.CurrencySymbol = string.Empty;
		storeItem.IsIngame = true;

		GameObject goStoreEntry = NGUITools.AddChild(StoreGrid.gameObject, StoreEntryPrefab);
		StoreItem storeEntry     = goStoreEntry.GetComponent<StoreItem>();
		storeEntry.SpriteId      = 15;
		storeEntry.StoreItemModel     = storeItem;
		storeEntry.OnStoreItemSelected += storeItem_LikeOnFacebook;
		m_entries.Add(goStoreEntry);
	}

	private void storeItem_LikeOnFacebook(StoreItem storeItem) {
		Debug.Log("implement Like On Facebook");
	}

	private void storeItem_OnWatchVideoSelected(StoreItem storeItem) {
		// The video is shown only after loadUnityAd has seen the service ready; its outcome
		// arrives later in HandleShowResult.
		if (m_isRewardedAdReady) {
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			
		    Advertisement.Show(null, options);
		}
		else {
			Debug.Log("Unity Ad Not Available!");
		}
	}

	void HandleShowResult(ShowResult result) {
		// Only a finished video credits one gem; skipped or failed videos are only logged.
		switch (result) {
			case ShowResult.Finished:
				Debug.Log("Video completed. User rewarded 2 credits.");

				// update currency manager
				CurrencyManager.Instance.UpdateGemsBalance(true, 1);

				break;
			case ShowResult.Skipped:
				Debug.LogWarning("Video was skipped.");
				break;
			case ShowResult.Failed:
				Debug.LogError("Video failed to show.");
				break;
		}
	}

	private void addStoreEntry(int spriteId, StoreItemModel storeItemModel) {

		// Consumables always get an entry; a non-consumable is dropped when the matching Intro
		// flag says it is already owned.
		if (!storeItemModel.IsConsumable) {
			DebugPanel.Log("Store Item-" + storeItemModel.Name, storeItemModel.NonConsumableType);
		}
		if (!storeItemModel.IsConsumable && storeItemModel.NonConsumableType == NonConsumableTypeEnum.RemoveAds && Intro.AdsRemoved) {
			// dont add remove ads if purchased
			return;
		}
		if (!storeItemModel.IsConsumable && storeItemModel.NonConsumableType == NonConsumableTypeEnum.UnlimitedLife && Intro.UnlimtedCredits) {
			// dont add unlimited credits if purchased
			return;
		}

		GameObject goStoreEntry = NGUITools.AddChild(StoreGrid.gameObject, StoreEntryPrefab);
		StoreItem storeEntry     = goStoreEntry.GetComponent<StoreItem>();
		storeEntry.SpriteId      = spriteId;
		storeEntry.StoreItemModel     = storeItemModel;
		// Each paid product entry routes taps to storeItem_OnStoreItemSelected.
		storeEntry.OnStoreItemSelected += storeItem_OnStoreItemSelected;
		m_entries.Add(goStoreEntry);
	}

	private void storeItem_OnStoreItemSelected(StoreItem storeItem) {
		if (!storeItem.StoreItemModel.IsConsumable) {
			DebugPanel.Log("Purchase Store Item-" + storeItem.StoreItemModel.Name, storeItem.StoreItemModel.NonConsumableType);
		}

		// Purchases go by product id, and their results come back later through the StoreManager
		// events wired in Start.
		StoreManager.BuyProduct(storeItem.StoreItemModel.UnityProductId);
	}

	#endregion

	#region -:: SOUND ::-

	/// <summary>
	/// Reads the settings once at start: music plays only when sound is on, and the back button's
	/// click sound is enabled only when effects are on.
	/// </summary>
	void toggleSound () {
		AudioSource music	= GetComponent<AudioSource> ();
		if (SettingsManager.Instance.IsSoundOn) {
			music.enabled = true;
			music.Play ();
		} else {
			music.enabled = false;
		}

		if (SettingsManager.Instance.IsFxOn) {
			BtnBackSoundFx.enabled = true;
		} else {
			BtnBackSoundFx.enabled = false; 
		}
	}

	#endregion


	/// <summary>
	/// Adds a new message box prefab under the object named UI Root and returns the MessageBox
	/// component of its child of that name; each call creates another instance.
	/// </summary>
	MessageBox instantiateMessageBox() {
		go_MessageBox = NGUITools.AddChild(GameObject.Find("UI Root"), MessageBoxPrefab);
		Transform msgBoxTransform = go_MessageBox.transform.FindChild("MessageBox");
		MessageBox msgBox = msgBoxTransform.gameObject.GetComponent<MessageBox>();
		return msgBox;
	}

	private IEnumerator checkIfStoreHasItems() {
		// After five seconds the empty-list panel is shown if no entries were built, which covers
		// a catalogue that never arrived.
		yield return new WaitForSeconds(5.0f);

		if (m_entries.Count == 0) {
			EmptyListContainer.gameObject.SetActive(true);
		}
	}
}
