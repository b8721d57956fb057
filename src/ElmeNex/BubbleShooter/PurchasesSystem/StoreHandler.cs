/*
 * Base for store back ends. initProducts resets the shared state and starts a connectivity check
 * on the ManagerPurchases singleton; subclasses then set _handlerState and fill _paymentsInfo when
 * their store answers. FireInitializationCallBack reports at most once per initProducts call. The
 * first of a subclass reply, a failed ping or the end of the ten-second wait therefore decides
 * what the caller sees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using ElmeNex.BubbleShooter.Internal;

namespace ElmeNex.BubbleShooter.PurchasesSystem
{
	public abstract class StoreHandler
	{
		protected StoreHandlerState _handlerState;
		protected bool _initializationCallbackFired;

		protected List<PaymentInfo> _paymentsInfo = new List<PaymentInfo>();

		protected Action<StoreHandlerState,List<PaymentInfo>> _initializationCallback;
		protected Action<bool,PurchaseCallbackInfo,string> _purchaseCallback;

		public virtual void initProducts(Action<StoreHandlerState,List<PaymentInfo>> callback, string[] productsStoreIDs)
		{
			this._paymentsInfo.Clear();
			this._initializationCallbackFired = false;
			this._initializationCallback = callback;
			this._handlerState = StoreHandlerState.NOT_INITIALIZED;
			// Coroutines run on the ManagerPurchases singleton because this class is not a
			// MonoBehaviour.
			ManagerPurchases.Instance.StartCoroutine(cor_hasInternet(callback));
		}

		public abstract void purchaseItem (string AppID, Action<bool,PurchaseCallbackInfo,string> completedPurchasedProduct);

		public abstract void restorePurchases (Action<bool> completedRestorePurchases);

		protected IEnumerator cor_hasInternet (Action<StoreHandlerState,List<PaymentInfo>> callback)
		{
			Ping google = new Ping("74.125.224.72");
			
			// wait for two seconds then check the ping time (in ms)
			yield return new WaitForSeconds(2);
			
			// Ping.time stays -1 until a reply arrives, so no reply within two seconds counts as
			// an internet error.
			if(google.time > 0)
			{
				Debug.Log("purchases has internet");
				ManagerPurchases.Instance.StartCoroutine(cor_waitForStoreReady(callback));
			}
			else {
				Debug.Log("purchases internet error");
				this._handlerState = StoreHandlerState.INTERNET_ERROR;
				this.FireInitializationCallBack();
			}
		}
		
		private IEnumerator cor_waitForStoreReady (Action<StoreHandlerState,List<PaymentInfo>> callback)
		{
			float timer = 0;
			// Ends when a subclass changes the state or after about ten seconds of scaled time,
			// and on timeout the callback gets NOT_INITIALIZED; a zero time scale stops the timer.
			do
			{
				timer += Time.deltaTime;
				yield return null;
			}
			while (this._handlerState == StoreHandlerState.NOT_INITIALIZED && timer < 10);
			
			this.FireInitializationCallBack();
		}
		
		protected void FireInitializationCallBack ()
		{
			if(!this._initializationCallbackFired && this._initializationCallback != null)
			{
				this._initializationCallback(this._handlerState,this._paymentsInfo);
				this._initializationCallbackFired = true;
			}
		}

	}
}
