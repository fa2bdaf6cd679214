// Stand-in for Unity IAP (UnityEngine.Purchasing): the store opens with the products asked for, every purchase answers unpaid
// (cancelled), and a product is owned only when a test marks it so; a restore hands the owned products over.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public enum PurchaseFailureReason
	{
		UserCancelled
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnInitializeFailed(InitializationFailureReason error, string message);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEvent);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool, string> callback);
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }

		internal ProductDefinition(string id)
		{
			this.id = id;
			storeSpecificId = id;
		}
	}

	public class ProductMetadata
	{
		/// <summary>
		/// Price and currency are never filled in this stub (0 and an empty string), whereas Unity
		/// IAP takes both from the store's product data.
		/// </summary>
		public decimal localizedPrice { get; }
		public string isoCurrencyCode { get; } = "";
		public string localizedTitle { get; }

		internal ProductMetadata(string title)
		{
			localizedTitle = title;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		/// <summary>
		/// Always true here; in Unity IAP this follows what the store reports for the product.
		/// </summary>
		public bool availableToPurchase => true;
		public string transactionID => UnityPurchasing.owned.Contains(definition.id) ? "owned-" + definition.id : null;
		public string receipt => transactionID == null ? null : "{\"TransactionID\":\"" + transactionID + "\",\"Payload\":\"\"}";

		internal Product(string id)
		{
			definition = new ProductDefinition(id);
			metadata = new ProductMetadata(id);
		}
	}

	public class ProductCollection
	{
		public Product[] all { get; }

		internal ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product WithID(string id)
		{
			return all.FirstOrDefault(product => product.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> productIds = new List<string>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			productIds.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		internal static readonly HashSet<string> owned = new HashSet<string>();

		// For tests: the player owns (or no longer owns) this product from now on.
		public static void SetOwned(string productId, bool isOwned)
		{
			if (isOwned)
				owned.Add(productId);
			else
				owned.Remove(productId);
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, new ProductCollection(builder.productIds.Select(id => new Product(id)).ToArray()));
			// OnInitialized is called at once, inside Initialize, and a failure is never reported;
			// Unity IAP finishes initialization asynchronously and can call OnInitializeFailed
			// instead.
			listener.OnInitialized(store, store);
		}

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener listener;

			public ProductCollection products { get; }

			internal Store(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			// Nothing can be paid here.
			public void InitiatePurchase(Product product)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			public void RestoreTransactions(Action<bool, string> callback)
			{
				foreach (Product product in products.all.Where(product => owned.Contains(product.definition.id)))
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				callback(true, null);
			}
		}
	}
}
