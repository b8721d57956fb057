/*
 * Singleton that ties configured purchase items to store products. Awake picks the Android store
 * handler and, once app config is ready, builds lookups between local IDs, store IDs and
 * virtual-currency items. InitStore must come after that, since it hands the collected store IDs
 * to the handler; the handler's reply fills paymentsInfoByLocalID and subscribes the
 * consumption-based analytics hook. purchaseItem allows one real-money purchase at a time, and on
 * success OnPurchasedCompleted adds the item's coins and reports the gain before calling back.
 * purchaseVCItem spends coins locally without the store.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElmeNex.BubbleShooter.Internal;
using Prime31;

namespace ElmeNex.BubbleShooter.PurchasesSystem
{
	public enum StorePlatform {Apple,Android};

	/// <summary>
	/// Product data as reported by a store handler; price is the store's display string, which the
	/// analytics hook turns into cents.
	/// </summary>
	public class PaymentInfo{
		public string productId;
		public string price;
		public string title;
		public string description;
		public string currencyCode;
	}

	public class ManagerPurchases : SingletonGameObject<ManagerPurchases>
	{
		#region statics 
		
		#endregion

		#region publicVars
		
		#endregion
		
		#region variables
		protected Action<bool,StoreInitCallbackInfo> _storeCallback;
		protected Action<bool,PurchaseCallbackInfo> _purchaseCallback;
		/// <summary>
		/// Stays set after the purchase ends; the analytics handler reads it when the consumption
		/// event arrives.
		/// </summary>
		protected string _currentIDPurchasing;
		protected bool _purchasing;
		
		protected string[] storeIDs;
		
		protected List<PurchaseItem> purchaseItems = new List<PurchaseItem>();
		/// <summary>
		/// Filled from config in HandleOnAppConfigManagerFinished; Add throws if two items share a
		/// local ID or a store ID.
		/// </summary>
		protected Dictionary<string,PurchaseItem> purchaseItemByLocalID = new Dictionary<string, PurchaseItem>();
		protected Dictionary<string,PurchaseItem> purchaseItemByStoreID = new Dictionary<string, PurchaseItem>();
		
		/// <summary>
		/// Filled only when store initialization succeeds, keyed by local ID through the store-ID
		/// lookup.
		/// </summary>
		protected Dictionary<string,PaymentInfo> paymentsInfoByLocalID = new Dictionary<string, PaymentInfo>();

		public Action OnSuccessInitProducts;


		protected StoreHandler storeHandlerInstance;

		protected Dictionary<vcPurchaseItemID,VCPurchaseItem> vcItemByVCID = new Dictionary<vcPurchaseItemID, VCPurchaseItem>();


		#endregion

		//Statics 

		public static StorePlatform storePlatform{
			get{
			// Always reports Android, matching the handler created in Awake.
			StorePlatform test = StorePlatform.Android;
				return test;
			}
		}

		//UnityMethods
		public override void Initialize()
		{

		}
		
		protected override void Awake()
		{


			base.Awake();
			storeHandlerInstance = new StoreHandlerAndroid();
			// If config is already loaded the lookups are built now; otherwise they wait for the
			// config-finished event.
			if (ManagerAppConfig.Instance.IsReady)
				HandleOnAppConfigManagerFinished();
			else
				ManagerAppConfig.Instance.OnAppConfigManagerFinished +=
					HandleOnAppConfigManagerFinished;
		}

		protected override void OnDisable () {
			base.OnDisable ();
			GoogleIABManager obj = GameObject.FindObjectOfType<GoogleIABManager>();
			// Unsubscribes only when a GoogleIABManager object is found in the scene.
			if(obj!=null){
				GoogleIABManager.consumePurchaseSucceededEvent -= OnPurchasedCompletedForAnalytics;
			}
		}
		//PrivateMethods

		private void HandleOnAppConfigManagerFinished()
		{
			// Cleared first so a second config event rebuilds the tables instead of throwing on
			// duplicate keys.
			this.purchaseItemByLocalID.Clear();
			this.purchaseItemByStoreID.Clear();
			this.vcItemByVCID.Clear();
			
			this.purchaseItems = ManagerAppConfig.Instance.configData.purchaseItems;
			// storeIDs keeps the same order as purchaseItems.
			this.storeIDs = new string[this.purchaseItems.Count];
			
			string localID;
			string storeID;
			for (var i = 0; i < this.purchaseItems.Count; i++)
			{
				PurchaseItem item = purchaseItems[i];
				localID = item.LocalID;
				storeID = item.GetStoreID();
				this.purchaseItemByLocalID.Add(localID, item);
				this.purchaseItemByStoreID.Add(storeID, item);
				
				this.storeIDs[i] = storeID;
			}
			
			List<VCPurchaseItem> vcItems = ManagerAppConfig.Instance.configData.vcPurchaseItems;
			for (var i = 0; i < vcItems.Count; i++)
			{
				VCPurchaseItem item = vcItems[i];
				vcItemByVCID.Add(item.vcpID,item);
			}
		}

		public void InitStore(Action<bool,StoreInitCallbackInfo> storeCallback)
		{
			this._storeCallback = storeCallback;
			storeHandlerInstance.initProducts(initializeProductsFinished, storeIDs);
		}

		public virtual void purchaseItem (string LocalID, Action<bool,PurchaseCallbackInfo> completedPurchaseProduct)
		{
			// A call made while another purchase is pending is ignored, and its callback is never
			// invoked.
			if (this._purchasing == false) {
				this._purchasing = true;
				this._purchaseCallback = completedPurchaseProduct;
				this._currentIDPurchasing = LocalID;
				string storeID = this.purchaseItemByLocalID [LocalID].GetStoreID ();
				Debug.Log(storeID);
				storeHandlerInstance.purchaseItem (storeID, OnPurchasedCompleted);
			}
		}
		
		protected void OnPurchasedCompleted (bool success,PurchaseCallbackInfo info, string error)
		{
			if(success)
			{
				int currentCoinsAmount = SingletonGameObject<PersistentDataSystem>.Instance.GetCoins();
				int amountToAdd = this.GetCoinsAmount(this._currentIDPurchasing);
				SingletonGameObject<PersistentDataSystem>.Instance.SetCurrencyAmount(currentCoinsAmount + amountToAdd);
				// Drops the first six characters of the last unlocked level's name and parses the
				// rest as the level number; int.Parse throws if what remains is not an integer.
				string currentLevel = SingletonGameObject<PersistentDataSystem>.Instance.GetLastLevelUnblocked().Remove(0,6);
				UcSend.GainCoins(string.Empty, string.Empty, int.Parse(currentLevel), "Coin", "Purchase", amountToAdd);
			}
			else
			{
			}
			
			if(this._purchaseCallback != null)
			{
				// The caller hears the result before the busy flag and stored callback are
				// cleared.
				this._purchaseCallback(success,info);
				this._purchasing = false;
				this._purchaseCallback = null;
			}
		}

		public virtual void purchaseVCItem (vcPurchaseItemID vcItemID, Action<bool,vcPurchaseCallbackInfo,int> completedInternalPurchaseProduct)
		{
			int currentCoins = SingletonGameObject<PersistentDataSystem>.Instance.GetCoins();

			// The indexer throws KeyNotFoundException for an ID missing from config.
			VCPurchaseItem vcItem = vcItemByVCID[vcItemID];
			int price = vcItem.vcpPrice;


			// Example: with 250 coins and a price of 200, 50 coins are left and the item count is
			// reported; with 150 coins nothing is deducted and NOT_ENOUGH_COINS comes back with a
			// count of 0.
			if(currentCoins >= price){

				SingletonGameObject<PersistentDataSystem>.Instance.SetCurrencyAmount(currentCoins - price);
				
				completedInternalPurchaseProduct(true,vcPurchaseCallbackInfo.PURCHASE_COMPLETED, vcItem.numberOfItemsToPurchase);
				
				string currentLevel = SingletonGameObject<PersistentDataSystem>.Instance.GetLastLevelUnblocked().Remove(0,6);
				UcSend.ConsumeCoins(string.Empty, string.Empty, int.Parse(currentLevel), "Coin", "Buy"+vcItemID.ToString(), price);
			}
			else {
				completedInternalPurchaseProduct(false,vcPurchaseCallbackInfo.NOT_ENOUGH_COINS,0);
			}

		}

		public VCPurchaseItem GetVCItem(vcPurchaseItemID vcItemID){
			return vcItemByVCID[vcItemID];
		}
		
		public int GetCoinsAmount(string localID)
		{
			return this.purchaseItemByLocalID[localID].internalCoinsToAdd;
		}
		
		public PaymentInfo getPaymentStoreInfo(string localID)
		{
			PaymentInfo paymentInfo;
			// Returns null until a successful store init has reported this product.
			this.paymentsInfoByLocalID.TryGetValue(localID,out paymentInfo);
			return paymentInfo;
		}
		
		private void initializeProductsFinished (StoreHandlerState state,List<PaymentInfo> paymentsInfo)
		{
			if(this._storeCallback != null)
			{
				if (state == StoreHandlerState.INITIALIZED)
				{
					this.paymentsInfoByLocalID.Clear();
					for (int i = 0; i < paymentsInfo.Count; i++)
					{
						PaymentInfo info = paymentsInfo[i];
						// Every product the store returns must have a configured store ID, or this
						// lookup throws.
						PurchaseItem item = this.purchaseItemByStoreID[info.productId];
						this.paymentsInfoByLocalID.Add(item.LocalID,info);
					}

					if(this.OnSuccessInitProducts != null)
					{
						// Listeners of OnSuccessInitProducts run before the InitStore caller's
						// callback.
						this.OnSuccessInitProducts();
					}
					this._storeCallback(true,StoreInitCallbackInfo.STORE_INITIALIZED);
				}
				else if (state == StoreHandlerState.INTERNET_ERROR)
				{
					this._storeCallback(false,StoreInitCallbackInfo.INTERNET_ERROR);
				}
				else
				{
					this._storeCallback(false,StoreInitCallbackInfo.STORE_ERROR);
				}
				// Cleared so that a later report from the handler does not call the caller again.
				this._storeCallback = null;
			}
			// Subscribes whatever the init outcome, including when no init callback was pending.
			GoogleIABManager.consumePurchaseSucceededEvent += OnPurchasedCompletedForAnalytics;
		}

		private void OnPurchasedCompletedForAnalytics(Prime31.GooglePurchase purchase){

			// Uses the product of the most recent purchaseItem call and turns its price string
			// into cents, so "0,99€" gives 99; the player is then marked as a payer.
			PaymentInfo info = paymentsInfoByLocalID[_currentIDPurchasing];
			string fullPrice = info.price;
			string currencyPrice = paymentsInfoByLocalID[_currentIDPurchasing].currencyCode;
			int priceNumber = TestRegex.GetCentsNumbersFromString(fullPrice);
			DebugColor.Log("Parsed price "+priceNumber,"magenta",true);
			AnalyticsManager.PurchaseCoinsWithRealMoney(currencyPrice, priceNumber,info.productId,"BuyCoins",purchase.originalJson,purchase.signature);
			SingletonGameObject<PersistentDataSystem>.Instance.SetPlayerDimension(AnalyticsManager.DIMENSION01_TYPES.Payer.ToString());
		}
	}
}
