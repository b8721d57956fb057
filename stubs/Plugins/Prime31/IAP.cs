// Stands in for Prime31's cross-platform IAP wrapper (IAP). No store is reachable: it knows no products,
// every purchase fails (unless a test's own call sets purchasesPaid) and nothing is owned.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class IAP
	{
		/// <summary>Purchases the store reports as owned and not yet consumed.</summary>
		public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

		/// <summary>The store's answer to a purchase: unpaid; only a test sets it to paid.</summary>
		public static bool purchasesPaid;

		public static void init(string androidPublicKey)
		{
		}

		/// <summary>The store lists none of the asked products.</summary>
		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			completionHandler(new List<IAPProduct>());
		}

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			if (purchasesPaid) completionHandler(true, string.Empty);
			else completionHandler(false, "Purchase failed: billing is not available");
		}
	}
}
