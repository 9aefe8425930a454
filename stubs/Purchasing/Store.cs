// Stands in for Unity IAP (UnityEngine.Purchasing), the in-app purchase store the game sells its
// honey dew packs through. No real store is reached and nothing is ever charged: every purchase
// answers "payment declined", except one that a test has paid for through the test-only
// Store.PayNextPurchase.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// What the store tells about a product.
	/// </summary>
	public class ProductMetadata
	{
		public string localizedPriceString;
	}

	public class Product
	{
		public string id;

		public ProductMetadata metadata;
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	/// <summary>
	/// The game side of a purchase: ProcessPurchase once the store has been paid, OnPurchaseFailed
	/// otherwise.
	/// </summary>
	public interface IStoreListener
	{
		void ProcessPurchase(Product in_Product);

		void OnPurchaseFailed(Product in_Product, PurchaseFailureReason in_Reason);
	}

	public static class Store
	{
		private static HashSet<string> g_PaidProductIDs = new HashSet<string>();

		/// <summary>
		/// Without a store there is no local price to show.
		/// </summary>
		public static Product GetProduct(string in_ProductID)
		{
			return new Product { id = in_ProductID, metadata = new ProductMetadata { localizedPriceString = "-" } };
		}

		public static void InitiatePurchase(string in_ProductID, IStoreListener in_Listener)
		{
			Product product = GetProduct(in_ProductID);
			if (g_PaidProductIDs.Remove(in_ProductID))
			{
				in_Listener.ProcessPurchase(product);
			}
			else
			{
				in_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}

		/// <summary>
		/// For tests only (the game and the example cannot reach it): the next purchase of the
		/// product counts as paid.
		/// </summary>
		internal static void PayNextPurchase(string in_ProductID)
		{
			g_PaidProductIDs.Add(in_ProductID);
		}
	}
}
