/*
 * Sells three packs of a single power-up type. OnOpen takes the type from the opening manager: a
 * PopUpManagerPowerupGameplay during play, otherwise a CommonFlowPopUpsManager. It then shows only
 * that power-up's icon. Each BuyPack method starts a purchase and, once the call returns, logs
 * spend and gain analytics without checking the outcome. OnPurchaseFinished adds amountPurchased
 * to the stored count and updates the in-game counter when opened from gameplay. It then shows the
 * success or need-coins popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using ElmeNex;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter.PurchasesSystem;



public class PopUpBuyPowerUp : PopUpLayer
{
    public GameObject FireballPowerupGameObject;
    public GameObject RainbowPowerupGameObject;
    public GameObject ColorReplacementPowerupGameObject;


    public POWERUP_TYPES powerupType;

    public override void OnOpen(PopUpGroupAsset asset)
    {
        // Logged before powerupType is refreshed below, so it reports the value from the previous
        // open or the inspector.
        AnalyticsManager.NavigationStoreWindowOpen(powerupType.ToString() );
        base.OnOpen(asset);

        // A manager of neither type makes the as-cast null, and reading powerUp throws.
        if (manager is PopUpManagerPowerupGameplay)
            powerupType = (manager as PopUpManagerPowerupGameplay).powerup;
        else
            powerupType = (manager as CommonFlowPopUpsManager).powerUp;

        
         ActivatePowerUp(powerupType);
    }

    public override void BtnClose()
    {
        base.BtnClose();
    }

    /// <summary>
    /// Everything is hidden first, so a type outside the three listed leaves no icon shown.
    /// </summary>
    void ActivatePowerUp(POWERUP_TYPES powerup)
    {
        DeactivateAllPowerUps();

        if (powerup == POWERUP_TYPES.Fireball)
        {
            FireballPowerupGameObject.SetActive(true);
        }
        else if (powerup == POWERUP_TYPES.ColorReplacement)
        {
            ColorReplacementPowerupGameObject.SetActive(true);
        }
        else if (powerup == POWERUP_TYPES.Rainbow)
        {
            RainbowPowerupGameObject.SetActive(true);
        }
    }

    private void DeactivateAllPowerUps()
    {
        FireballPowerupGameObject.SetActive(false);
        RainbowPowerupGameObject.SetActive(false);
        ColorReplacementPowerupGameObject.SetActive(false);
    }

    public void BuyPack1()
    {
        ManagerPurchases.Instance.purchaseVCItem(vcPurchaseItemID.vcp_pwup_pack1, OnPurchaseFinished);

        // The item is fetched only for analytics. Coins spent are price times quantity; for
        // example, a price 4 pack of 5 logs 20.
        var vcpItem = ManagerPurchases.Instance.GetVCItem(vcPurchaseItemID.vcp_pwup_pack1);

        int amountOfCoinsSpead = vcpItem.vcpPrice * vcpItem.numberOfItemsToPurchase;
        AnalyticsManager.SinkCoinsPurchasePowerUp(amountOfCoinsSpead, vcpItem.vcpID + "_" + powerupType.ToString());
        SendPurchaseAnalytic(vcpItem.numberOfItemsToPurchase);
    }
    public void BuyPack2()
    {
        ManagerPurchases.Instance.purchaseVCItem(vcPurchaseItemID.vcp_pwup_pack2, OnPurchaseFinished);


        var vcpItem = ManagerPurchases.Instance.GetVCItem(vcPurchaseItemID.vcp_pwup_pack2);
        int amountOfCoinsSpead = vcpItem.vcpPrice * vcpItem.numberOfItemsToPurchase;
        AnalyticsManager.SinkCoinsPurchasePowerUp(amountOfCoinsSpead, vcpItem.vcpID + "_" + powerupType.ToString());
        SendPurchaseAnalytic(vcpItem.numberOfItemsToPurchase);
    }
    public void BuyPack3()
    {
        ManagerPurchases.Instance.purchaseVCItem(vcPurchaseItemID.vcp_pwup_pack3, OnPurchaseFinished);


        var vcpItem = ManagerPurchases.Instance.GetVCItem(vcPurchaseItemID.vcp_pwup_pack3);

        int amountOfCoinsSpead = vcpItem.vcpPrice * vcpItem.numberOfItemsToPurchase;
        AnalyticsManager.SinkCoinsPurchasePowerUp(amountOfCoinsSpead, vcpItem.vcpID + "_" + powerupType.ToString());
        SendPurchaseAnalytic(vcpItem.numberOfItemsToPurchase);
    }

    /// <summary>
    /// A type outside the three cases falls back to PowerUpFireball.
    /// </summary>
    private void SendPurchaseAnalytic(int amount)
    {
        AnalyticsManager.RESOURCE_CURRENCIES resourceCurrenceType = AnalyticsManager.RESOURCE_CURRENCIES.PowerUpFireball;
        switch (powerupType)
        {
            case POWERUP_TYPES.Fireball:
                resourceCurrenceType = AnalyticsManager.RESOURCE_CURRENCIES.PowerUpFireball;
                break;
            case POWERUP_TYPES.Rainbow:
                resourceCurrenceType = AnalyticsManager.RESOURCE_CURRENCIES.PowerUpRainbow;
                break;
            case POWERUP_TYPES.ColorReplacement:
                resourceCurrenceType = AnalyticsManager.RESOURCE_CURRENCIES.PowerUpColorReplacement;
                break;
        }

        AnalyticsManager.GainPowerupOrBooster(amount, resourceCurrenceType);
    }

    void OnPurchaseFinished(bool success, vcPurchaseCallbackInfo info, int amountPurchased)
    {
        if (success)
        {
            PlayerPrefs.SetInt("NeedCoins", 0);

            // The new total comes from amountPurchased reported by the callback, not from the pack
            // definition.
            int amount = SingletonGameObject<PersistentDataSystem>.Instance.GetPoweUpAmount(powerupType);
            int add = amount + amountPurchased;
            SingletonGameObject<PersistentDataSystem>.Instance.SetPowerUpAmount(powerupType, add);

            // Only the gameplay manager has a display. Its counter shows the new total; for
            // example, 2 owned plus 3 bought shows 5.
            if (manager is PopUpManagerPowerupGameplay)
                (manager as PopUpManagerPowerupGameplay).display.SetItemCount(add);

            ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_SUCCESSFUL);
        }
        else
        {
            PlayerPrefs.SetInt("NeedCoins", 1);
            ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_NEED_SUNSETS);
        }
    }
}
