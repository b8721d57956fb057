// Stands in for Prime31's Google Play billing plugin (GoogleIAB): consuming removes owned purchases.
using System;

namespace Prime31
{
	public static class GoogleIAB
	{
		public static void consumeProducts(string[] skus)
		{
			IAP.androidPurchasedItems.RemoveAll(p => Array.IndexOf(skus, p.productId) >= 0);
		}
	}
}
