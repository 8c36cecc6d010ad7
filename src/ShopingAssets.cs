/*
 * Lists the item ids a player owns. GetShopAssets asks ShopManager for a player's list, and when
 * it arrives the grid is rebuilt. For the logged-in user, each entry gets a remove overlay that
 * opens a sell confirmation; for other players, the entries cannot be removed. Balances are then
 * requested for whichever player is shown. Confirming a sale goes through
 * ShopManager.RemoveShopingItem and reloads the logged-in user's list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;

public class ShopingAssets : MonoBehaviour {

	public GameObject ShopEntryPrefab;
	public UIGrid Grid;
	public UILabel CoinsLabel;
	public UILabel GemsLabel;

	public GameObject MessageBoxPrefab;

	public Transform EmptyListContainer;

	private ShopItem selectedShopItem;

	private List<GameObject> m_entries = new List<GameObject>();
		
	// Use this for initialization
	void Start () {

		// Only ShopManager events are attached here. The CurrencyManager handlers are added later,
		// once a list arrives.
		ShopManager.Instance.OnPlayerShopItemsReceived += new ShopManager.PlayerItemsReceivedHandler (shopManager_onPlayerItemsReceived);

		ShopManager.Instance.OnShopItemsUpdated += new ShopManager.ShopItemsUpdatedHandler (shopManager_onShopItemsUpdated);



	}

	void OnDestroy(){

		ShopManager.Instance.OnPlayerShopItemsReceived -= new ShopManager.PlayerItemsReceivedHandler (shopManager_onPlayerItemsReceived);

		ShopManager.Instance.OnShopItemsUpdated -= new ShopManager.ShopItemsUpdatedHandler (shopManager_onShopItemsUpdated);

		// Removing a handler that was never added has no effect, so these removals are harmless
		// when no list was ever received.
		CurrencyManager.Instance.OnCurrenciesReceived -= new CurrencyManager.PlayerCurrenciesReceivedHandler (currencyManager_OnCurrenciesReceived);

		CurrencyManager.Instance.OnOtherPlayerCurrenciesReceived -= new CurrencyManager.OtherPlayerCurrenciesReceivedHandler (currencyManager_OnOtherPlayerCurrenciesReceived);
	}

	void currencyManager_OnCurrenciesReceived(long coins, long gems){
		CoinsLabel.text = coins.ToString();
		GemsLabel.text = gems.ToString();
	}

	void currencyManager_OnOtherPlayerCurrenciesReceived(long coins, long gems){
		CoinsLabel.text = coins.ToString ();
		GemsLabel.text = gems.ToString ();
	}

	void shopManager_onShopItemsUpdated(long coins){
		CoinsLabel.text = coins.ToString ();
	}

	/// <summary>
	/// isCurrentUser decides whether the entry gets the remove overlay and the removed handler.
	/// </summary>
	private void addShopItemEntry(bool isCurrentUser, int id){

		//get the item
		ShopItem shopItem = ShopManager.Instance.GetShopItem (id);

		//instance the prefab
		GameObject entry = NGUITools.AddChild (Grid.gameObject, ShopEntryPrefab);

		//customize prefab
		ShopItem item = entry.GetComponent<ShopItem> ();
		item.ItemId = shopItem.ItemId;
		item.ItemPrice = shopItem.ItemPrice;
		if (isCurrentUser) {
			item.ToggleRemove = true;
			item.OnShopItemRemoved += new ShopItem.ShopItemRemovedHandler (shopItem_OnItemRemoved);
		} 

		//store gameobject
		m_entries.Add(entry);
	}


	void shopItem_OnItemRemoved(ShopItem sender){

		selectedShopItem = sender;

		//instantiate new gameobject
		GameObject go_MessageBox = NGUITools.AddChild (GameObject.Find ("UI Root"), MessageBoxPrefab);

		//set up the message box
		MessageBox messageBox = go_MessageBox.transform.FindChild("MessageBox").gameObject.GetComponent<MessageBox>();;
		// This is the same one-percent, rounded-up refund that ShopManager.RemoveShopingItem pays.
		// For example, a price of 11250 gives 112.5, which rounds up to 113.
		long valueToAdd = (long)Mathf.Ceil(sender.ItemPrice*0.01f);
		string message = string.Format(Localization.Get("Shop_confirm_sell"),valueToAdd);
		// With null as the cancel callback, only "removeShopItem" is wired, by name, to the method
		// below.
		messageBox.ShowMessage (this, "removeShopItem",null,message);
	}

	public void GetShopAssets(string playerId){
		DebugPanel.Log ("Request User Assets", playerId);
		ShopManager.Instance.RequestPlayerShopItems (playerId);
	}
		

	void shopManager_onPlayerItemsReceived (string playerId, List<int> shopItems)
	{

		//destroy the current list of items
		for (int i = 0; i < m_entries.Count; i++) {
			Destroy (m_entries [i]);
		}

		m_entries.Clear ();

		//check if the current player shopping items are received from shopmanager
		bool isCurrentUser = playerId == GameSparksLoginManager.userId;
			
		foreach(int id in shopItems){
			addShopItemEntry (isCurrentUser, id);
		}

		//repostion the grid
		StartCoroutine (repositionGrid());

		if (isCurrentUser) {

			//request to the current balance of the current logged in player
			CurrencyManager.Instance.OnCurrenciesReceived -= new CurrencyManager.PlayerCurrenciesReceivedHandler (currencyManager_OnCurrenciesReceived);
			CurrencyManager.Instance.OnCurrenciesReceived += new CurrencyManager.PlayerCurrenciesReceivedHandler (currencyManager_OnCurrenciesReceived);
			CurrencyManager.Instance.RequestAccountCurrencies ();

			//toggle the message if the collection is empty
			if (shopItems.Count == 0) {
				//empty list message
				EmptyListContainer.gameObject.SetActive (true);
			} 

		} else {
			//request balance
			CurrencyManager.Instance.OnOtherPlayerCurrenciesReceived -= new CurrencyManager.OtherPlayerCurrenciesReceivedHandler (currencyManager_OnOtherPlayerCurrenciesReceived);
			CurrencyManager.Instance.OnOtherPlayerCurrenciesReceived += new CurrencyManager.OtherPlayerCurrenciesReceivedHandler (currencyManager_OnOtherPlayerCurrenciesReceived);
			CurrencyManager.Instance.RequestOtherPlayerCurrencies(playerId);
		}


	}

	/// <summary>
	/// The coroutine waits one end-of-frame before laying out the rebuilt grid.
	/// </summary>
	IEnumerator repositionGrid(){

		yield return new WaitForEndOfFrame ();

		Grid.Reposition ();

	}

	private void removeShopItem(){
		
		// The update request and refund are sent here, and then the logged-in user's list is
		// queried again.
		ShopManager.Instance.RemoveShopingItem (selectedShopItem);


		//refrsh the shop assets
		GetShopAssets(GameSparksLoginManager.userId);
	}

	public void BtnClose(){
		// Destroying the object runs OnDestroy, which detaches every handler this component added.
		Destroy (this.gameObject);
	}
}
