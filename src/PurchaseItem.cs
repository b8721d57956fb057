/*
 * Describes a purchasable item with one product ID per store and a coin amount. GetStoreID returns
 * the Apple ID on Apple, and the Android ID on Android or any other platform.
 */
using System;
using ElmeNex.BubbleShooter.PurchasesSystem;

[Serializable]
public class PurchaseItem {
	public string LocalID;
	public string AndroidID;
	public string IOSID;
	public int internalCoinsToAdd;

  public string GetStoreID()
  {
    switch (ManagerPurchases.storePlatform)
    {
      case ElmeNex.BubbleShooter.PurchasesSystem.StorePlatform.Android:
        return AndroidID;
      case ElmeNex.BubbleShooter.PurchasesSystem.StorePlatform.Apple:
        return IOSID;
      default:
        return AndroidID;
    }
  }
}
