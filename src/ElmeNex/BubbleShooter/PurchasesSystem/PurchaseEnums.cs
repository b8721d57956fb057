namespace ElmeNex.BubbleShooter.PurchasesSystem
{
	public enum StoreHandlerState {NOT_INITIALIZED, INITIALIZED, INTERNET_ERROR, STORE_ERROR};

	public enum StoreInitCallbackInfo {STORE_INITIALIZED, INTERNET_ERROR, STORE_ERROR};

	public enum PurchaseCallbackInfo {PURCHASE_COMPLETED, STORE_ERROR};

	public enum vcPurchaseCallbackInfo {PURCHASE_COMPLETED, NOT_ENOUGH_COINS};

	/// <summary>
	/// The app config stores vcpID as a number (Resources/TLPAppConfig.json), so this order is
	/// fixed: append new ids at the end only.
	/// </summary>
	public enum vcPurchaseItemID
	{
		vcp_boosters = 0,
		vcp_pwup_pack1 = 1,
		vcp_pwup_pack2 = 2,
		vcp_pwup_pack3 = 3,
		vcp_keepplaying_moves = 4,
		vcp_keepplaying_moves2 = 5,
		vcp_keepplaying_time = 6,
		vcp_keepplaying_time2 = 7
	};
}
