/*
 * Holds the license key that StoreHandlerAndroid passes to IAP.init.
 */
namespace ElmeNex.BubbleShooter.PurchasesSystem
{
	public static class PurchasesConstants
	{
		public static readonly string androidSDKKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	}
}
