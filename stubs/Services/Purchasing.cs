// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises with the configured products and answers
// every purchase and restore unpaid (failed), unless a test sets UnityPurchasing.m_bPaid; answers come on
// the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Has no Subscription member, unlike Unity IAP.
	/// </summary>
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	/// <summary>
	/// Has no Pending member, unlike Unity IAP.
	/// </summary>
	public enum PurchaseProcessingResult
	{
		Complete
	}

	/// <summary>
	/// Empty here, unlike Unity IAP, which names its failure reasons; this stub's Initialize never
	/// fails.
	/// </summary>
	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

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

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get { return "$" + localizedPrice.ToString("0.00", CultureInfo.InvariantCulture); } }
		public string localizedTitle { get; internal set; }
		/// <summary>
		/// Always empty in this stub; Unity IAP gives the store's description.
		/// </summary>
		public string localizedDescription { get { return string.Empty; } }
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		/// <summary>
		/// Always true in this stub, unlike Unity IAP, where the store decides.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public bool hasReceipt { get { return receipt != null; } }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; }

		public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> m_tProducts = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule first) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			ProductDefinition tDefinition = new ProductDefinition { id = id, storeSpecificId = id, type = type };
			// Each product gets its id as title and a price of 0.99, where Unity IAP takes both
			// from the store.
			m_tProducts.Add(new Product { definition = tDefinition, metadata = new ProductMetadata { localizedTitle = id, localizedPrice = 0.99m } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// set only by tests: purchases and restores are paid
		public static bool m_bPaid;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store tStore = new Store { m_tListener = listener, products = new ProductCollection { all = builder.m_tProducts.ToArray() } };
			ServiceCallbacks.Later(() => listener.OnInitialized(tStore, tStore));
		}

		private sealed class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private static int s_iTransactions;

			internal IStoreListener m_tListener;

			public ProductCollection products { get; internal set; }

			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

			public void InitiatePurchase(Product product)
			{
				Debug.Log("Purchasing: " + product.definition.id + (m_bPaid ? " paid" : " unpaid"));
				ServiceCallbacks.Later(() =>
				{
					if (m_bPaid)
					{
						Pay(product);
					}
					else
					{
						m_tListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					}
				});
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				ServiceCallbacks.Later(() =>
				{
					if (m_bPaid)
					{
						foreach (Product tProduct in Array.FindAll(products.all, p => p.definition.type != ProductType.Consumable))
						{
							Pay(tProduct);
						}
					}
					callback(m_bPaid);
				});
			}

			// a consumable keeps no receipt
			private void Pay(Product tProduct)
			{
				tProduct.transactionID = "T" + (++s_iTransactions);
				tProduct.receipt = tProduct.definition.type == ProductType.Consumable ? null : "stand-in receipt " + tProduct.transactionID;
				m_tListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = tProduct });
			}
		}
	}
}
