// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with the products it was given that
// answers on a later frame, declines every purchase unless a test approves, restores nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Builds a store from the configured product definitions and hands it to the listener through
	/// OnInitialized; purchases then go through StandInStore, which logs each attempt, fixes
	/// approval when the purchase starts rather than when it is answered, and numbers receipts from
	/// a counter that Reset clears.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}
	public interface IStoreExtension { }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IAppleExtensions : IStoreExtension
	{
		void RegisterPurchaseDeferredListener(Action<Product> callback);
		void RestoreTransactions(Action<bool> callback);
	}
	public interface IStoreConfiguration { }
	public interface IMicrosoftConfiguration : IStoreConfiguration { bool useMockBillingSystem { get; set; } }
	public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

	public static class GooglePlay { public const string Name = "GooglePlay"; }

	public class ProductDefinition
	{
		public string id { get; }
		public ProductType type { get; }
		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public string receipt { get; internal set; }
		internal Product(ProductDefinition d) { definition = d; }
	}

	public class ProductCollection
	{
		public Product[] all { get; }
		internal ProductCollection(Product[] all) { this.all = all; }
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	// Store-specific ids of a product: `new IDs {{ "id", GooglePlay.Name }}`.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class StandardPurchasingModule
	{
		public FakeStoreUIMode useFakeStoreUIMode { get; set; }
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		class Config : IMicrosoftConfiguration, IGooglePlayConfiguration
		{
			public bool useMockBillingSystem { get; set; }
			public string publicKey;
			public void SetPublicKey(string key) { publicKey = key; }
		}
		readonly Config config = new Config();
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
		public T Configure<T>() where T : IStoreConfiguration => (T)(object)config;
		/// <summary>
		/// The store-specific ids are ignored here, unlike Unity IAP, which uses them to name the
		/// product in each store; only the generic id reaches the product.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore.Store(listener, builder.products.Select(d => new Product(d)).ToArray());
			Engine.Later(() =>
			{
				Engine.Print("Store: initialized with " + store.products.all.Length + " products (stand-in store; nothing is charged)");
				listener.OnInitialized(store, store);
			});
		}
	}

	// What the stand-in store did, and the one switch that makes it approve.
	public static class StandInStore
	{
		// Product ids of every purchase started, in order.
		public static readonly List<string> attempts = new List<string>();
		public static bool approving { get; private set; }
		static int receipts;
		static StandInStore() { Engine.ResetStandIns += Reset; }

		// Only tests call this; nothing in the game or the start may. Purchases started afterwards are approved.
		public static void ApproveNextPurchases(bool approve) { approving = approve; }

		public static void Reset() { attempts.Clear(); approving = false; receipts = 0; }

		internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; }
			internal Store(IStoreListener l, Product[] all) { listener = l; products = new ProductCollection(all); }

			public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;

			public void InitiatePurchase(Product product)
			{
				if (product == null) { Debug.LogError("Store: trying to purchase a null product"); return; }
				attempts.Add(product.definition.id);
				bool approve = approving;
				Engine.Later(() =>
				{
					if (!approve)
					{
						Engine.Print("Store: purchase of " + product.definition.id + " declined");
						listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
						return;
					}
					product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"standin-" + (++receipts) + "\",\"Payload\":\"" + product.definition.id + "\"}";
					Engine.Print("Store: purchase of " + product.definition.id + " approved");
					// The returned Pending or Complete is ignored here, whereas Unity IAP keeps a
					// Pending purchase open and delivers it again until it is confirmed.
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				});
			}

			// No purchase is ever deferred (Ask to Buy) here.
			public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

			public void RestoreTransactions(Action<bool> callback)
			{
				Engine.Later(() =>
				{
					Engine.Print("Store: restore finished, nothing to restore");
					callback?.Invoke(true);
				});
			}
		}
	}
}
