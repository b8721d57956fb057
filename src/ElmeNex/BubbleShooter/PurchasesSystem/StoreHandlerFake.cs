/*
 * Simulated store. After a random wait of up to five seconds of unscaled time, initialization
 * invents a price for each store ID, and a purchase succeeds or fails on a random roll.
 * base.initProducts still runs, so the connectivity check runs alongside the simulation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter.PurchasesSystem
{
	public class StoreHandlerFake : StoreHandler
	{
		protected string[] _productsStoreIDs;
		
		/// <summary>
		/// Rolls run from 0 to 99, and a roll fails only when it is not above the rate; at -1 every
		/// roll passes, while a rate of 20 would fail rolls 0 to 20.
		/// </summary>
		protected readonly int errorInitProductsRate = -1;
		protected readonly int errorPurchaseProductRate = -1;

		public StoreHandlerFake ()
		{
		}

		public override void initProducts (Action<StoreHandlerState, List<PaymentInfo>> callback, string[] productsStoreIDs)
		{
			base.initProducts (callback, productsStoreIDs);
			this._productsStoreIDs = productsStoreIDs;
			ManagerPurchases.Instance.StartCoroutine(this.simulateInitProducts_cor(callback));
		}

		public override void purchaseItem (string AppID, Action<bool, PurchaseCallbackInfo, string> completedPurchasedProduct)
		{
			// The product ID is not used; every purchase goes through the same roll.
			ManagerPurchases.Instance.StartCoroutine(this.simulatePurchaseProducts_cor(completedPurchasedProduct));
		}

		public override void restorePurchases (Action<bool> completedRestoreProduct)
		{

		}
		
		protected IEnumerator simulateInitProducts_cor(Action<StoreHandlerState,List<PaymentInfo>> callback)
		{
			float timer = 0;
			int random = UnityEngine.Random.Range(0,100);
			float randomTime = UnityEngine.Random.Range(0,5f);
			do
			{
				// Unscaled time, so the wait also ends while the game is paused.
				timer+=Time.unscaledDeltaTime;
				yield return null;
			}
			while(timer < randomTime);
			if (random > this.errorInitProductsRate) 
			{
				this._handlerState = StoreHandlerState.INITIALIZED;
				this.createFakePaymentsInfo();
				// Calls back directly rather than through FireInitializationCallBack, so the base
				// once-only flag is not set here.
				callback(this._handlerState,this._paymentsInfo);
			}
			else 
			{
				this._handlerState = StoreHandlerState.STORE_ERROR;
				callback(this._handlerState,null);
			}
		}

		protected IEnumerator simulatePurchaseProducts_cor(Action<bool,PurchaseCallbackInfo,string> completedPurchasedProduct)
		{
			float timer = 0;
			int random = UnityEngine.Random.Range(0,100);
			float randomTime = UnityEngine.Random.Range(0,5f);
			do
			{
				timer+=Time.unscaledDeltaTime;
				yield return null;
			}
			while(timer < randomTime);
			if (random > this.errorPurchaseProductRate) 
			{
				completedPurchasedProduct(true,PurchaseCallbackInfo.PURCHASE_COMPLETED,string.Empty);
			}
			else 
			{
				completedPurchasedProduct(false,PurchaseCallbackInfo.STORE_ERROR,"Error fake");
			}
		}
		
		protected void createFakePaymentsInfo()
		{
			string productStoreID;
			// Prices start at 0.99 and rise by 1 per ID, so three IDs get about "0.99 $", "1.99 $"
			// and "2.99 $", written with the current culture's decimal separator.
			float priceCount = 0.99f;
			for (int i = 0; i < this._productsStoreIDs.Length; i++) 
			{
				productStoreID = this._productsStoreIDs[i];
				PaymentInfo paymentInfo = new PaymentInfo();
				paymentInfo.productId = productStoreID;
				paymentInfo.price = priceCount.ToString() + " $";
				paymentInfo.currencyCode = "US";
				priceCount+=1f;
				this._paymentsInfo.Add(paymentInfo);
			}
		}
	}
}
