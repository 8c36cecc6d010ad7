/*
 * Wraps Unity IAP for the store. On start it registers the fixed gem, coin and unlock product ids
 * and initialises purchasing; if a controller from an earlier instance is still held in the static
 * fields, it rebuilds the catalogue at once instead. The catalogue maps each product id to a model
 * whose type and award are derived from the id text, and OnStoreInitialized tells the screen it
 * can read StoreItems. BuyProduct starts a purchase, and ProcessPurchase looks the bought product
 * up in that map and raises the consumable or non-consumable event for the screen to grant.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using UnityEngine.Purchasing;

public class StoreManager : MonoBehaviour, IStoreListener
{
	//
	// CONSUMABLES PRODUCT IDS
	//
	public static string kProductIDConsumable_10gem      = "10gem";
	/// <summary>
	/// The numeric part of each consumable id becomes its award when the catalogue is built; for
	/// example, 50gem awards 50 gems.
	/// </summary>
	public static string kProductIDConsumable_50gem      = "50gem";
	public static string kProductIDConsumable_100gem     = "100gem";
	public static string kProductIDConsumable_500gem     = "500gem";
	public static string kProductIDConsumable_1000gem    = "1000gem";
	public static string kProductIDConsumable_2000gem    = "2000gem";

	public static string kProductIDConsumable_100000coin = "100000coin";
	public static string kProductIDConsumable_200000coin = "200000coin";
	public static string kProductIDConsumable_500000coin = "500000coin";
	public static string kProductIDConsumable_1000000coin = "1000000coin";
	//
	// NON CONSUMABLES PRODUCT IDS
	//
	public static string kProductIDNonConsumable_removeAds = "removeads";
	/// <summary>
	/// Non-consumable ids are matched by substring when building the catalogue and by exact
	/// equality in ProcessPurchase.
	/// </summary>
	public static string kProductIDNonConsumable_unlimitedCredits = "unlimitedlife";

	//
	// IN GAME PRODUCTS
	//
	public static string kProductIDInGameWatchAd = "ingame_watchAd";
	/// <summary>
	/// These in-game ids are not registered with the purchasing builder; they only tag locally
	/// built entries.
	/// </summary>
	public static string kProductIDInGameLikeOnFacebook = "ingame_likeOnFacebook";

	/// <summary>
	/// Static, so the controller outlives this component; a later StoreManager skips initialisation
	/// and reuses it.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	/// <summary>
	/// Keyed by product id. It is replaced as a whole on each catalogue build and stays null until
	/// the first build.
	/// </summary>
	private Dictionary<string, StoreItemModel> m_storeItems;

	// CALLBACKS
	public delegate void ConsumableProductPurchasedHandler(StoreItemModel storeItemModel);
	public event ConsumableProductPurchasedHandler OnConsumemableProductPurchased;

	public delegate void NoneConsumableProductPurchasedHandler(StoreItemModel storeItemModel);
	public event NoneConsumableProductPurchasedHandler OnNoneConsumemableProductPurchased;

	public delegate void StoreInitializedHandler();
	public event StoreInitializedHandler OnStoreInitialized;

	public delegate void StoreFailedInitializingHandler();
	public event StoreFailedInitializingHandler OnStoreFailedInitializing;

	void Start() {
		// Init
		if (m_StoreController == null) {
			// Without a controller, initialisation is asynchronous and the catalogue is built in
			// OnInitialized; otherwise it is built right away during this Start.
			initializePurchasing();
		}
		else {
			initializeStoreItems();
		}
	}

	public Dictionary<string, StoreItemModel> StoreItems {
		get {
			return m_storeItems;
		}
	}



	/// <summary>
	/// Builds a model for each product the controller knows, then raises OnStoreInitialized. Names
	/// come from the localized description, and prices come from the localized price paired with
	/// the ISO currency code.
	/// </summary>
	private void initializeStoreItems() {
		m_storeItems = new Dictionary<string, StoreItemModel>();

		// extracting product ids
		Debug.Log("STORE PRODUCTS:");
		Debug.Log("======================");
		// This first pass only logs the ids.
		foreach (var product in m_StoreController.products.all) {
			string unityProductId = product.definition.id;
			Debug.Log("Unity Product Id:" + unityProductId);
		}

		foreach (var product in m_StoreController.products.all) {
			Debug.Log(product.metadata.localizedTitle);
			Debug.Log(product.metadata.localizedDescription);
			Debug.Log(product.metadata.localizedPriceString);

			string unityProductId = product.definition.id;
			StoreItemModel storeItem     = new StoreItemModel();
			storeItem.UnityProductId     = unityProductId;
			storeItem.Name               = product.metadata.localizedDescription;
			storeItem.Price              = product.metadata.localizedPrice;
			storeItem.CurrencySymbol     = product.metadata.isoCurrencyCode;

			// The product type is derived from the id text; an id that matches none of the tests
			// keeps the model's defaults but is still added.
			if (unityProductId.Contains("gem") || unityProductId.Contains("gems")) {
				storeItem.IsConsumable   = true;
				storeItem.ConsumableType = ConsumableTypeEnum.Gems;

				// The gems test must come first, because removing only gem from 10gems would leave
				// 10s, which Convert.ToUInt32 rejects.
				if (unityProductId.Contains("gems")) {
					// extract gem quantity
					uint gemQuantity = Convert.ToUInt32(unityProductId.Replace("gems", string.Empty).Trim());
					storeItem.ConsumableAward = gemQuantity;
				}
				else {
					// extract gem quantity
					uint gemQuantity = Convert.ToUInt32(unityProductId.Replace("gem", string.Empty).Trim());
					// For 500gem, removing gem leaves 500, so the award is 500.
					storeItem.ConsumableAward = gemQuantity;
				}			
			}
			else if (unityProductId.Contains("coin")) {
				storeItem.IsConsumable    = true;
				storeItem.ConsumableType  = ConsumableTypeEnum.Coins;
				// extract coin quantity
				uint gemQuantity = Convert.ToUInt32(unityProductId.Replace("coin", string.Empty).Trim());
				// For 200000coin the award is 200000; a remainder that is not a number makes
				// Convert.ToUInt32 throw.
				storeItem.ConsumableAward = gemQuantity;
			}
			else if (unityProductId.Contains("removeads")) {
				storeItem.IsConsumable    = false;
				storeItem.NonConsumableType = NonConsumableTypeEnum.RemoveAds;
			}
			else if (unityProductId.Contains("unlimitedlife")) {
				storeItem.IsConsumable    = false;
				storeItem.NonConsumableType = NonConsumableTypeEnum.UnlimitedLife;
			}

			// Dictionary.Add throws on a duplicate id, which would end the loop before
			// OnStoreInitialized is raised.
			m_storeItems.Add(unityProductId, storeItem);
		}

		if (OnStoreInitialized != null) {
			OnStoreInitialized();
		}

	}

	/// <summary>
	/// Registers the consumable and non-consumable ids and hands this object to UnityPurchasing as
	/// the listener; the outcome arrives later in OnInitialized or OnInitializeFailed.
	/// </summary>
	private void initializePurchasing() {
		if (IsInitialized()) {
			return;
		}


		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


		try {

			builder.AddProduct(kProductIDConsumable_10gem, ProductType.Consumable);
			builder.AddProduct(kProductIDConsumable_50gem, ProductType.Consumable);
			builder.AddProduct(kProductIDConsumable_100gem, ProductType.Consumable);
			builder.AddProduct(kProductIDConsumable_500gem, ProductType.Consumable);
			builder.AddProduct(kProductIDConsumable_1000gem, ProductType.Consumable);
			builder.AddProduct(kProductIDConsumable_2000gem, ProductType.Consumable);

			builder.AddProduct(kProductIDConsumable_500000coin, ProductType.Consumable);
			builder.AddProduct(kProductIDConsumable_100000coin, ProductType.Consumable);
			builder.AddProduct(kProductIDConsumable_200000coin, ProductType.Consumable);
			builder.AddProduct(kProductIDConsumable_1000000coin, ProductType.Consumable);

			builder.AddProduct(kProductIDNonConsumable_removeAds, ProductType.NonConsumable);
			builder.AddProduct(kProductIDNonConsumable_unlimitedCredits, ProductType.NonConsumable);


			UnityPurchasing.Initialize(this, builder);
			// This log only means the request was started, not that initialisation succeeded.
			DebugPanel.Log("Store Manager", "Initialized Successfully");
		}
		catch (Exception e) {
			DebugPanel.Log("Store Manager Error", e.Message);
		}
	}

	private bool IsInitialized() {
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	#region IStoreListener

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		Debug.Log("OnInitialized: PASS");
		// Storing these in the static fields makes IsInitialized true and lets later instances
		// reuse them.
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		initializeStoreItems();
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("Store Manager OnInitializeFailed:" + error.ToString());
		// The store screen responds to this event by showing its empty-list panel.
		if (OnStoreFailedInitializing != null) {
			OnStoreFailedInitializing();
		}
	}

	/// <summary>
	/// Every branch returns Complete, so Unity IAP treats the purchase as finished, including
	/// unrecognised ids and purchases with no listener subscribed.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {

		string unityProductId = args.purchasedProduct.definition.id;

		// Any id containing gem or coin counts as consumable. The model is looked up in
		// m_storeItems, so the catalogue must have been built first.
		if (unityProductId.Contains("gem") || unityProductId.Contains("coin")) {
			DebugPanel.Log("Store Manager Success", String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			if (OnConsumemableProductPurchased != null) {
				StoreItemModel storeItemModel = m_storeItems[unityProductId];
				OnConsumemableProductPurchased(storeItemModel);
			}
	
		}
		else if (unityProductId == kProductIDNonConsumable_removeAds) {
			DebugPanel.Log("Store Manager Success", String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			if (OnNoneConsumemableProductPurchased != null) {
				StoreItemModel storeItemModel = m_storeItems[unityProductId];
				OnNoneConsumemableProductPurchased(storeItemModel);
			}
		}
		else if (unityProductId == kProductIDNonConsumable_unlimitedCredits) {
			DebugPanel.Log("Store Manager Success", String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			if (OnNoneConsumemableProductPurchased != null) {
				StoreItemModel storeItemModel = m_storeItems[unityProductId];
				OnNoneConsumemableProductPurchased(storeItemModel);
			}
		}
		else {
			DebugPanel.Log("Store Manager Error", String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		return PurchaseProcessingResult.Complete; // lets unity know that the processing succeeded
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		// Only logged; no event reaches the screen.
		DebugPanel.Log("Purchase Failed", String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));	

	}

	#endregion

	public void RestorePurchases() {
		// If Purchasing has not yet been set up ...
		if (!IsInitialized()) {
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)  {
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		} else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	/// <summary>
	/// Exceptions are caught and logged, so callers get no error signal; outcomes arrive only
	/// through events.
	/// </summary>
	public void BuyProduct(string productId) {
		try {
			if (IsInitialized()) {

				Product p = m_StoreController.products.WithID(productId);
				
				if (p != null && p.availableToPurchase) {
					DebugPanel.Log("Purchasing Product", p.definition.id);

					// An owned non-consumable that has a receipt is granted again through the
					// event, without a new store transaction.
					if (p.definition.type == ProductType.NonConsumable && p.hasReceipt) {
						// create receipt callback for already purchased product
						if (OnNoneConsumemableProductPurchased != null) {
							StoreItemModel storeItemModel = m_storeItems[p.definition.id];
							OnNoneConsumemableProductPurchased(storeItemModel);
						}
					}
					else {
						// Completion comes back through ProcessPurchase or OnPurchaseFailed.
						m_StoreController.InitiatePurchase(p);
					}
				}
				else {
					DebugPanel.Log("Product Buy Failed", "Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else {
				DebugPanel.Log("Purchase Failed", "BuyProductID FAIL. Not initialized.");
			}
		} catch(Exception e) {
			DebugPanel.Log("Purchase Failed", "Exception during purchase. " + e.Message);
		}
	}

	public void BtnBackToMenu() {
		UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenuRound");
	}

}
