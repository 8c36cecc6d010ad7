/*
 * Builds the shop screen. On start it fills a grid with 36 entries copied from ShopManager's
 * catalog, asks CurrencyManager for the player's balances, and marks each entry unavailable when
 * its price exceeds the coins. Selecting an available entry stores it and opens a confirmation
 * box. The box's confirm callback hands the stored entry to ShopManager, which records the
 * purchase and deducts the coins. Later balance updates that ShopManager relays refresh the coins
 * label, and every handler added in Start is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

using UnityEngine.SceneManagement;


public class Shop : MonoBehaviour {

	public GoogleAnalyticsV4 googleAnalytics;

	public GameObject ShopEntryPrefab;
	public UIGrid ShopGrid;
	public UIPlaySound BtnBackSoundFx;

	public UISprite BarSprite;
	public UILabel GemsLabel;
	public UILabel CoinsLabel;

	public GameObject MessageBoxPrefab;
	private GameObject go_MessageBox;

	private ShopItem m_selectedShopItem;

	private List<GameObject> m_entries = new List<GameObject>();

	// Use this for initialization
	void Start () {

		googleAnalytics.LogScreen ("Shop");

		ShopGrid.Reposition ();

		updateShop ();

		toggleSound ();

		// The handler is attached before the request so the reply has somewhere to go. Until a
		// reply arrives, each entry keeps IsAvailable false, so ShopItem.BtnSelectItem ignores
		// taps on it.
		CurrencyManager.Instance.OnCurrenciesReceived += new CurrencyManager.PlayerCurrenciesReceivedHandler (currenyManager_OnCurrenciesReceived);
		CurrencyManager.Instance.RequestAccountCurrencies ();

		ShopManager.Instance.OnShopItemsUpdated += new ShopManager.ShopItemsUpdatedHandler (shopingManager_onItemAdded);

	}

	void OnDestroy(){
		// A new delegate over the same instance method compares equal to the one added in Start,
		// so this removal detaches it.
		CurrencyManager.Instance.OnCurrenciesReceived -= new CurrencyManager.PlayerCurrenciesReceivedHandler (currenyManager_OnCurrenciesReceived);

		ShopManager.Instance.OnShopItemsUpdated -= new ShopManager.ShopItemsUpdatedHandler (shopingManager_onItemAdded);
	}

	/// <summary>
	/// ShopManager raises this with the coin total whenever CurrencyManager reports balances, so
	/// only the coins label is refreshed here.
	/// </summary>
	void shopingManager_onItemAdded(long coins){
		CoinsLabel.text = coins.ToString ();
	}

	void currenyManager_OnCurrenciesReceived(long coins, long gems){

		//actual values
		GemsLabel.text = gems.ToString ();
		CoinsLabel.text = coins.ToString ();

		//update ui of shop items wether they are avalible or not
		foreach(GameObject go in m_entries){
			ShopItem shopItem = go.GetComponent<ShopItem> ();
			// The comparison is strict: a price of 250000 against 200000 coins disables the entry,
			// while a price equal to the coin total stays available.
			if (shopItem.ItemPrice > coins) {
				shopItem.IsAvailable = false;
			} else {
				shopItem.IsAvailable = true;
			}
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the list is cleared here and the new entries
	/// are added alongside the old objects.
	/// </summary>
	private void updateShop(){
		
		//deleted the existing items
		for (int i = 0; i < m_entries.Count; i++) {
			Destroy (m_entries [i]);
		}

		m_entries.Clear ();

		//instantiate the available items
		addShopItemEntry (1);
		// Every id from 1 to 36 must be a key in ShopManager's dictionary, or GetShopItem throws
		// KeyNotFoundException.
		addShopItemEntry (2);
		addShopItemEntry (3);
		addShopItemEntry (4);
		addShopItemEntry (5);
		addShopItemEntry (6);
		addShopItemEntry (7);
		addShopItemEntry (8);
		addShopItemEntry (9);
		addShopItemEntry (10);
		addShopItemEntry (11);
		addShopItemEntry (12);
		addShopItemEntry (13);
		addShopItemEntry (14);
		addShopItemEntry (15);
		addShopItemEntry (16);
		addShopItemEntry (17);
		addShopItemEntry (18);
		addShopItemEntry (19);
		addShopItemEntry (20);
		addShopItemEntry (21);
		addShopItemEntry (22);
		addShopItemEntry (23);
		addShopItemEntry (24);
		addShopItemEntry (25);
		addShopItemEntry (26);
		addShopItemEntry (27);
		addShopItemEntry (28);
		addShopItemEntry (29);
		addShopItemEntry (30);
		addShopItemEntry (31);
		addShopItemEntry (32);
		addShopItemEntry (33);
		addShopItemEntry (34);
		addShopItemEntry (35);
		addShopItemEntry (36);

		ShopGrid.Reposition ();
	}

	/// <summary>
	/// Only the id and price are copied from the catalog item onto the prefab's own ShopItem. The
	/// catalog object itself never enters the grid.
	/// </summary>
	private void addShopItemEntry(int id){

		ShopItem shopItem = ShopManager.Instance.GetShopItem (id);

		//instance the prefab
		GameObject entry = NGUITools.AddChild (ShopGrid.gameObject, ShopEntryPrefab);

		//customize prefab
		ShopItem item = entry.GetComponent<ShopItem> ();
		item.ItemId = shopItem.ItemId;
		item.ItemPrice = shopItem.ItemPrice;
		item.OnShopItemSelected += new ShopItem.ShopItemSelectedHandler (shopItem_OnItemSelected);

		//store gameobject
		m_entries.Add(entry);
	}
		
	void shopItem_OnItemSelected(ShopItem sender){

		// Only one pending selection is kept, and a later selection overwrites it. The confirm
		// handler reads this field.
		m_selectedShopItem = sender;

		MessageBox messageBox = instantiateMessageBox ();
		messageBox.CharacterSpriteId = 3;
		// The callbacks are passed by name, so they must match the public methods
		// messageBox_confirm and messageBox_cancel below.
		messageBox.ShowMessage (this, "messageBox_confirm", "messageBox_cancel", Localization.Get("Shop_confirm_buy"));
	}

	private long GetItemPrice(int shopItemId){
		
		//get the essence price of the item
		long itemPrice = 0L;
		foreach(GameObject go in m_entries){
			ShopItem shopItem = go.GetComponent<ShopItem> ();
			if (shopItem.ItemId == shopItemId) {
				itemPrice = shopItem.ItemPrice;
				break;
			}
		}
		return itemPrice;
	}

	/// <summary>
	/// ShopManager reads ItemId and ItemPrice from the stored grid entry to record the item and
	/// deduct its price.
	/// </summary>
	public void messageBox_confirm(){

		//add shoping item
		ShopManager.Instance.AddShopingItem(m_selectedShopItem);

		//release messagebox
		DestroyObject (go_MessageBox);
	}

	public void messageBox_cancel() {
		
		DestroyObject (go_MessageBox);
	}


	public void BtnBackToMenu(){
		SceneManager.LoadScene ("MainMenuRound");
	}

	/// <summary>
	/// Background music follows IsSoundOn and the back button's click sound follows IsFxOn. Both
	/// are read once, when Start runs.
	/// </summary>
	private void toggleSound(){
		//Audio Source for Background Music
		AudioSource backgroundMusic = GetComponent<AudioSource>();

		//Check if background sound is on and toggle the sound fx
		if (SettingsManager.Instance.IsSoundOn){
			backgroundMusic.enabled = true;
			backgroundMusic.Play ();

		}else{
			backgroundMusic.enabled = false;
		}

		if (SettingsManager.Instance.IsFxOn) {
			BtnBackSoundFx.enabled = true;
		} else {
			BtnBackSoundFx.enabled = false;
		}
	}
	private MessageBox instantiateMessageBox(){
		//instantiate new gameobject
		go_MessageBox = NGUITools.AddChild (GameObject.Find ("UI Root"), MessageBoxPrefab);

		//set up the character sprite
		MessageBox messageBox = go_MessageBox.transform.FindChild("MessageBox").gameObject.GetComponent<MessageBox>();;
		return messageBox;
	}
}
