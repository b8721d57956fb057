// Stands in for Prime31's cross-platform IAP wrapper (IAP). No store is reachable: it knows no products,
// every purchase fails and nothing is owned. Only a test's own call to TestSetStore may change that.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class IAP
	{
		/// <summary>Purchases the store reports as owned and not yet consumed.</summary>
		public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

		static List<IAPProduct> storeProducts = new List<IAPProduct>();
		static bool answerPaid;

		/// <summary>Test hook: the products the store lists and whether purchases are paid.</summary>
		public static void TestSetStore(List<IAPProduct> products, bool paid)
		{
			storeProducts = products;
			answerPaid = paid;
		}

		public static void init(string androidPublicKey)
		{
		}

		/// <summary>Answers with the store's products whose ids were asked for (Android ids on this platform).</summary>
		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			completionHandler(storeProducts.FindAll(p => androidSkus != null && Array.IndexOf(androidSkus, p.productId) >= 0));
		}

		/// <summary>Buys and at once consumes the product; unpaid unless a test set the store to paid.</summary>
		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			if (!answerPaid || !storeProducts.Exists(p => p.productId == productId))
			{
				completionHandler(false, "Purchase failed: billing is not available");
				return;
			}
			GoogleIABManager.RaiseConsumePurchaseSucceeded(new GooglePurchase {
				productId = productId, originalJson = "{\"productId\":\"" + productId + "\",\"purchaseState\":0}", signature = string.Empty });
			completionHandler(true, null);
		}
	}
}
