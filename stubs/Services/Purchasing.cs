// Stand-in for Unity Purchasing (billing). It answers unpaid: Initialize hands back the configured products
// with a price and no receipt, every purchase fails and restore answers false. Nothing here lets a purchase
// through; only a test's own call of the listener's ProcessPurchase can.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class WinRT { public const string Name = "WinRT"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class AmazonApps { public const string Name = "AmazonAppStore"; }

	public interface IPurchasingModule { }
	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class IDs : IEnumerable
	{
		readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

		public void Add(string id, string store) => ids.Add(new KeyValuePair<string, string>(id, store));
		public IEnumerator GetEnumerator() => ids.GetEnumerator();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

		/// <summary>
		/// The product type and store ids are ignored here, unlike Unity Purchasing, which keeps
		/// them in each product's definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new Product(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
	}

	public class ProductMetadata
	{
		/// <summary>
		/// Every product gets this fixed price, whereas the real metadata comes from the store in
		/// the local currency.
		/// </summary>
		public decimal localizedPrice = 1.99m;
		public string localizedPriceString = "$1.99";
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public string receipt { get; }
		public bool availableToPurchase => true;

		public Product(string id)
		{
			definition = new ProductDefinition { id = id, storeSpecificId = id };
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }

		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// OnInitialized runs at once, before Initialize returns; in Unity Purchasing it
			// arrives later, after the store answers.
			var store = new UnpaidStore(listener, builder.products.ToArray());
			listener.OnInitialized(store, store);
		}
	}

	class UnpaidStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener listener;

		public UnpaidStore(IStoreListener listener, Product[] products)
		{
			this.listener = listener;
			this.products = new ProductCollection { all = products };
		}

		public ProductCollection products { get; }

		public void InitiatePurchase(string productId)
		{
			Debug.Log("Purchasing: " + productId + " not paid");
			listener.OnPurchaseFailed(products.all.First(p => p.definition.id == productId), PurchaseFailureReason.PaymentDeclined);
		}

		public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
		public void RestoreTransactions(Action<bool> callback) => callback(false);
	}
}
