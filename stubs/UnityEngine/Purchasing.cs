// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with no payments. It initialises on a
// later frame with the products the builder holds, or, while a test sets UnityPurchasing.Available
// false (no network), keeps waiting as the store keeps retrying; every purchase is declined unless
// a test sets UnityPurchasing.TestPaid; nothing has a receipt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
	}

	public enum InitializationFailureReason
	{
		/// <summary>Never reported here: the store always initialises.</summary>
		PurchasingUnavailable,
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		internal ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			storeSpecificId = id;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string localizedPriceString { get; internal set; }
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
		public bool hasReceipt { get { return false; } }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata
			{
				localizedTitle = definition.id,
				localizedDescription = definition.id,
				localizedPriceString = "$0.99",
				localizedPrice = 0.99m,
				isoCurrencyCode = "USD",
			};
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; private set; }

		internal ProductCollection(Product[] all) { this.all = all; }

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class StandardPurchasingModule
	{
		StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Test hook: when true a purchase is paid (ProcessPurchase), else it is declined
		/// (OnPurchaseFailed). False unless a test sets it; cleared by Engine.Reset.</summary>
		public static bool TestPaid;

		/// <summary>Test hook: while false there is no network and Initialize does not answer yet.
		/// True unless a test clears it; set again by Engine.Reset.</summary>
		public static bool Available = true;

		static readonly List<Action> pending = new List<Action>();

		static UnityPurchasing()
		{
			Engine.Resetting += delegate
			{
				TestPaid = false;
				Available = true;
				pending.Clear();
			};
			Engine.FrameStarted += delegate
			{
				if (!Available) return;
				Action[] due = pending.ToArray();
				pending.Clear();
				foreach (Action a in due) a();
			};
		}

		/// <summary>Answers the listener on the next frame it is available, as the store would.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreController controller = new StoreController(listener, builder.products.Select(d => new Product(d)).ToArray());
			pending.Add(delegate
			{
				Object listenerObject = listener as Object;
				if (!ReferenceEquals(listenerObject, null) && listenerObject == null) return;
				listener.OnInitialized(controller, controller);
			});
		}
	}

	class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;

		public StoreController(IStoreListener listener, Product[] products)
		{
			this.listener = listener;
			this.products = new ProductCollection(products);
		}

		public ProductCollection products { get; private set; }

		public void InitiatePurchase(Product product)
		{
			if (UnityPurchasing.TestPaid) listener.ProcessPurchase(new PurchaseEventArgs(product));
			else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		public T GetExtension<T>() { return this is T ? (T)(object)this : default(T); }

		/// <summary>Nothing was bought before, so the restore succeeds with nothing to replay.</summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			if (callback != null) callback(true);
		}
	}
}
