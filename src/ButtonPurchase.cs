/*
 * Shows a coin-pack purchase button. Awake fills the coin amount for localID from ManagerPurchases
 * and subscribes to the products-initialized event. That event's handler sets the price label to
 * the store price or to the localized buy text, depending on app config. OnDestroy removes the
 * subscription.
 */
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.UI;
using ElmeNex.BubbleShooter.PurchasesSystem;

public class ButtonPurchase : ButtonSound
{
	public string localID;
	public Text amountCoins;
	public Text price;

    protected override void Awake ()
    {
        base.Awake ();

        amountCoins.text = SingletonGameObject<ManagerPurchases>.Instance.GetCoinsAmount(localID).ToString();
        // Until products finish initializing, the price label keeps whatever text it was authored
        // with.
        SingletonGameObject<ManagerPurchases>.Instance.OnSuccessInitProducts += HandleOnSuccessProductsInitialized;
	}

    protected override void OnDestroy()
    {
        // Unsubscribing before base teardown keeps the singleton from calling back into a
        // destroyed button.
        SingletonGameObject<ManagerPurchases>.Instance.OnSuccessInitProducts -= HandleOnSuccessProductsInitialized;
        base.OnDestroy();
    }

	private void HandleOnSuccessProductsInitialized()
	{
		if (SingletonGameObject<ManagerAppConfig>.Instance.MustShowButtonPrice())
			{
                PaymentInfo info = SingletonGameObject<ManagerPurchases>.Instance.getPaymentStoreInfo(localID);
				price.text = info.price;
            }
            else
            {
				price.text = SingletonGameObject<LocalizationManager>.Instance.GetLocalizedString("KEY_BUY");
			}
	}
}
