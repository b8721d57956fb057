/*
 * iOS back end over the same Prime31 IAP calls as the Android handler. Store IDs are sent as the
 * iOS product list, received products become PaymentInfo entries, and consumable purchases report
 * through OnPurchaseProductFinished. Unlike the Android handler, it neither calls IAP.init in its
 * constructor nor consumes owned items after init.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace ElmeNex.BubbleShooter.PurchasesSystem
{
	public class StoreHandlerIOS : StoreHandler
	{
		public StoreHandlerIOS ()
		{
		}

		public override void initProducts (Action<StoreHandlerState, List<PaymentInfo>> callback, string[] productsStoreIDs)
		{
			base.initProducts (callback, productsStoreIDs);
			IAP.requestProductData(productsStoreIDs, null, OnInitProductsFinished);
		}

		public override void purchaseItem (string StoreID, Action<bool, PurchaseCallbackInfo, string> completedPurchasedProduct)
		{
			this._purchaseCallback = completedPurchasedProduct;
			// Only one purchase callback is held, and the next purchase replaces it.
			IAP.purchaseConsumableProduct(StoreID, OnPurchaseProductFinished);
		}

		public override void restorePurchases (Action<bool> completedRestoreProduct)
		{

		}

		private void OnInitCompleteRestoreProducts(string storeID){

		}
		
		private void OnInitProductsFinished (List<IAPProduct> productsReceived)
		{
			// An empty reply leaves NOT_INITIALIZED, so the base wait loop reports after its
			// ten-second timeout.
			if (productsReceived.Count > 0) 
			{
				this._handlerState = StoreHandlerState.INITIALIZED;
				
				for (int i = 0; i < productsReceived.Count; i++)
				{
					IAPProduct product = productsReceived[i];
					PaymentInfo paymentInfo = new PaymentInfo();
					paymentInfo.currencyCode = product.currencyCode;
					paymentInfo.description = product.description;
					paymentInfo.price = product.price;
					paymentInfo.productId = product.productId;
					paymentInfo.title = product.title;
					this._paymentsInfo.Add(paymentInfo);
				}
				
				// FireInitializationCallBack ignores this call if the ping check or the timeout
				// has already reported.
				this.FireInitializationCallBack();
			}
		}
		
		private void OnPurchaseProductFinished (bool success, string err)
		{
			if (success && this._purchaseCallback != null) 
			{
				this._purchaseCallback(success,PurchaseCallbackInfo.PURCHASE_COMPLETED,string.Empty);
			}
			else if (this._purchaseCallback != null) 
			{
				this._purchaseCallback(success,PurchaseCallbackInfo.STORE_ERROR,err);
			}
		}
	}
}
