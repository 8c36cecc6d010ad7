using UnityEngine;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class ShopManager : MonoBehaviour {


	/// <summary>
	/// The single instance is built during static initialization. That also touches
	/// CurrencyManager.Instance the first time ShopManager.Instance is used.
	/// </summary>
	private static readonly ShopManager instance = new ShopManager ();

	private Dictionary<int,ShopItem> m_shopingItems = new Dictionary<int,ShopItem>();

	private List<int> m_shopingItemsList;

	public delegate void ShopItemsUpdatedHandler(long coins);
	public event ShopItemsUpdatedHandler OnShopItemsUpdated;

	public delegate void PlayerItemsReceivedHandler(string playerId, List<int> shopItems);
	public event PlayerItemsReceivedHandler OnPlayerShopItemsReceived;

	private ShopManager(){
		init ();
	}

	public static ShopManager Instance {
		get {
			return instance;
		}
	}
		

	void OnDestroy(){

		CurrencyManager.Instance.OnCurrenciesReceived -= new CurrencyManager.PlayerCurrenciesReceivedHandler (currenyManager_OnCurrenciesReceived);
	}

	private void init(){

		// Subscribed for the lifetime of the singleton, so coin updates are forwarded even when no
		// shop screen is open.
		CurrencyManager.Instance.OnCurrenciesReceived += new CurrencyManager.PlayerCurrenciesReceivedHandler (currenyManager_OnCurrenciesReceived);

		//create a new list with current shopping items
		m_shopingItemsList = new List<int> ();


		//populate the available shop items with there id
		m_shopingItems.Add (1, new ShopItem (1,10000000L));
		// Dictionary.Add throws on a duplicate key, so each id may appear only once.
		// Shop.updateShop expects exactly ids 1 to 36.
		m_shopingItems.Add (2, new ShopItem (2,9800000L));
		m_shopingItems.Add (3, new ShopItem (3,9000000L));
		m_shopingItems.Add (4, new ShopItem (4,8500000L));
		m_shopingItems.Add (5, new ShopItem (5,8000000L));
		m_shopingItems.Add (6, new ShopItem (6,5000000L));
		m_shopingItems.Add (7, new ShopItem (7,3500000L));
		m_shopingItems.Add (8, new ShopItem (8,3000000L));
		m_shopingItems.Add (9, new ShopItem (9,2000000L));
		m_shopingItems.Add (10, new ShopItem (10,1900000L));
		m_shopingItems.Add (11, new ShopItem (11,1800000L));
		m_shopingItems.Add (12, new ShopItem (12,1200000L));
		m_shopingItems.Add (13, new ShopItem (13,1000000L));
		m_shopingItems.Add (14, new ShopItem (14,950000L));
		m_shopingItems.Add (15, new ShopItem (15,800000L));
		m_shopingItems.Add (16, new ShopItem (16,780000L));
		m_shopingItems.Add (17, new ShopItem (17,750000L));
		m_shopingItems.Add (18, new ShopItem (18,700000L));
		m_shopingItems.Add (19, new ShopItem (19,650000L));
		m_shopingItems.Add (20, new ShopItem (20,450000L));
		m_shopingItems.Add (21, new ShopItem (21,350000L));
		m_shopingItems.Add (22, new ShopItem (22,300000L));
		m_shopingItems.Add (23, new ShopItem (23,250000L));
		m_shopingItems.Add (24, new ShopItem (24,250000L));
		m_shopingItems.Add (25, new ShopItem (25,220000L));
		m_shopingItems.Add (26, new ShopItem (26,200000L));
		m_shopingItems.Add (27, new ShopItem (27,125000L));
		m_shopingItems.Add (28, new ShopItem (28,98000L));
		m_shopingItems.Add (29, new ShopItem (29,30000L));
		m_shopingItems.Add (30, new ShopItem (30,25000L));
		m_shopingItems.Add (31, new ShopItem (31,13500L));
		m_shopingItems.Add (32, new ShopItem (32,13000L));
		m_shopingItems.Add (33, new ShopItem (33,12000L));
		m_shopingItems.Add (34, new ShopItem (34,11500L));
		m_shopingItems.Add (35, new ShopItem (35,11250L));
		m_shopingItems.Add (36, new ShopItem (36,10000L));


	}

	public ShopItem GetShopItem(int id){
		// Throws KeyNotFoundException for an id outside the catalog.
		return m_shopingItems [id];
	}

	public void AddShopingItem(ShopItem shopItem){

		//get the price of the shop item from id provided
		long price = shopItem.ItemPrice;
		int id = shopItem.ItemId;

		if (m_shopingItemsList == null) {
			m_shopingItemsList = new List<int> ();
		}

		//add the item id to the list
		m_shopingItemsList.Add (id);

		//update player info in database
		requestUpdatePlayerShopingItems();

		//deduce player's coin balance
		CurrencyManager.Instance.UpdateCoinsBalance(false,price);
	}

	public void RemoveShopingItem(ShopItem shopItem){

		//get the price of the shop item from id provided
		long price = shopItem.ItemPrice;
		int id = shopItem.ItemId;

		//remove the item id from the list
		m_shopingItemsList.Remove(id);

		//update player info in database
		requestUpdatePlayerShopingItems();

		//increase the player currency in database
		long valueToAdd = (long)Mathf.Ceil(shopItem.ItemPrice*0.01f);
		CurrencyManager.Instance.UpdateCoinsBalance(true,valueToAdd);
	}

	//fired when updated currenices received from player
	void currenyManager_OnCurrenciesReceived (long coins, long gems)
	{
		// Only coins are forwarded to listeners.
		if (OnShopItemsUpdated != null)
			OnShopItemsUpdated (coins);
	}

	private void requestUpdatePlayerShopingItems(){
		
		Dictionary<string,object> items = new Dictionary<string,object>{
			{"items", m_shopingItemsList }
		};

		GSData data = new GSData (items);

		// Errors are only logged. The local list has already changed, so it can differ from the
		// stored copy.
		new LogEventRequest_EVT_UPDATE_PLAYER_INFO ().Set_PATH ("SHOPING_ITEMS").Set_VAL (data).Send ((response) => {

			if(response.HasErrors){
				Debug.Log("Error Update Player Info:"+response.Errors.JSON);
			}

		});

	}

	public void RequestPlayerShopItems(string playerId){

		//get player shoping items from logevent collection in database
		new LogEventRequest_QUERY_PLAYER_INFO ().Set_player_id (playerId).Set_PATH ("SHOPING_ITEMS").Send ((response) => {

			if(response.HasErrors){
				Debug.Log("Error Querrying Shoping Items:"+response.Errors.JSON);
			}else{

				GSData scriptData = response.ScriptData;
				List<GSData> resData = scriptData.GetGSDataList("data");

				// if the first response isn't available, indicate this is first login and intialize user data.
				// player info structure is populated on lobbby scene onload.
				if (resData.Count == 0) {

					if (OnPlayerShopItemsReceived != null){

						List<int> l = new List<int>();
						OnPlayerShopItemsReceived (playerId,l);
					}

					return;
				}

				GSData shopingData = resData[0].GetGSData("SHOPING_ITEMS");

				//check if the response is availbe
				if (resData != null && shopingData != null){

					//get the shoping item id list from querry
					List<int> l = shopingData.GetIntList("items");

					//stire the player's current list of shoping items
					if (playerId == GameSparksLoginManager.userId){
						m_shopingItemsList = l;
					}

					//invoke the event
					if (OnPlayerShopItemsReceived != null)
						OnPlayerShopItemsReceived(playerId,l);

				}else{

					//if the player id is current userId intialize their shoping items
					if(playerId == GameSparksLoginManager.userId)
						requestUpdatePlayerShopingItems ();
				}
			}

		});
	}
}
