/*
 * Sells one booster for in-game currency. OnOpen logs a store-open analytic, sets the SpecialItem
 * preference and takes the booster type from the CommonFlowPopUpsManager. It then shows only that
 * booster's icon with the shared vcp_boosters price. On success OnPurchaseFinished logs analytics
 * and adds the item's quantity to the stored count for the type. On failure it opens the
 * need-coins popup. Both close handlers go back to the play-level confirmation.
 */
using UnityEngine;
using ElmeNex;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter.PurchasesSystem;

using UnityEngine.UI;

public class PopUpBuyBooster : PopUpLayer
{
    public GameObject AddBubbleSlotGameObject;
    public GameObject ExtraBubblesGameObject;
    public GameObject ExtraTimeGameObject;
    public GameObject LongerLaserSightGameObject;

    public BOOSTER_TYPES boosterType;

    public Text priceText;

    protected VCPurchaseItem vcpItem;


    public override void OnOpen(PopUpGroupAsset asset)
    {
        // The analytic logs boosterType before it is refreshed from the manager below, so it
        // reports the value from the inspector or the previous open.
        AnalyticsManager.NavigationStoreWindowOpen(boosterType.ToString() );

        PlayerPrefs.SetInt("SpecialItem", 1);

        base.OnOpen(asset);
        // If manager is not a CommonFlowPopUpsManager, the as-cast yields null and reading booster
        // throws.
        boosterType = (manager as CommonFlowPopUpsManager).booster;
        ActivateBooster();
    }

    public void CheckCloseRedirection()
    {
        GoTo(CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM);
    }

    /// <summary>
    /// Every booster type uses the same vcp_boosters item, so the price label is the same for all.
    /// Everything is hidden first, so a type outside the four listed leaves no icon shown.
    /// </summary>
    void ActivateBooster()
    {
        vcpItem = ManagerPurchases.Instance.GetVCItem(vcPurchaseItemID.vcp_boosters);
        priceText.text = vcpItem.vcpPrice.ToString();

        DeactivateAllPowerUps();

        if (boosterType == BOOSTER_TYPES.ADD_BUBBLE_SLOT)
        {
            AddBubbleSlotGameObject.SetActive(true);
        }
        else if (boosterType == BOOSTER_TYPES.EXTRA_BUBBLES)
        {
            ExtraBubblesGameObject.SetActive(true);
        }
        else if (boosterType == BOOSTER_TYPES.EXTRA_TIME)
        {
            ExtraTimeGameObject.SetActive(true);
        }
        else if (boosterType == BOOSTER_TYPES.ACCURACY)
        {
            LongerLaserSightGameObject.SetActive(true);
        }
    }

    private void DeactivateAllPowerUps()
    {
        AddBubbleSlotGameObject.SetActive(false);
        ExtraBubblesGameObject.SetActive(false);
        ExtraTimeGameObject.SetActive(false);
        LongerLaserSightGameObject.SetActive(false);
    }

    public void CheckCoins()
    {
        ManagerPurchases.Instance.purchaseVCItem(vcPurchaseItemID.vcp_boosters, OnPurchaseFinished);
    }

    void OnPurchaseFinished(bool success, vcPurchaseCallbackInfo info, int amountPurchased)
    {
        if (success)
        {
            PlayerPrefs.SetInt("NeedCoins", 0);

            // EXTRA_TIME is rewritten to EXTRA_BUBBLES before logging and storing, so the
            // EXTRA_BUBBLES count grows. The field keeps that value until the next OnOpen.
            if(boosterType == BOOSTER_TYPES.EXTRA_TIME)
            {
                boosterType = BOOSTER_TYPES.EXTRA_BUBBLES;
            }

            // Coins spent equal price times quantity; for example, a price of 5 with 3 items logs
            // 15.
            int amountOfCoinsSpead = vcpItem.vcpPrice * vcpItem.numberOfItemsToPurchase;
            
            AnalyticsManager.SinkCoinsPurchaseBooster(amountOfCoinsSpead, vcpItem.vcpID + " " + boosterType.ToString());
            SendPurchaseAnalytic(vcpItem.numberOfItemsToPurchase);

            int amount = SingletonGameObject<PersistentDataSystem>.Instance.GetBoosterAmount(boosterType);
            // The stored count grows by the item's numberOfItemsToPurchase; the callback's
            // amountPurchased is not used.
            int add = amount + vcpItem.numberOfItemsToPurchase;
            SingletonGameObject<PersistentDataSystem>.Instance.SetBoosterAmount(boosterType, add);
            ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_SUCCESSFUL);
        }
        else
        {
            PlayerPrefs.SetInt("NeedCoins", 1);
            ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_NEED_SUNSETS);
        }
    }

    /// <summary>
    /// Only ADD_BUBBLE_SLOT changes the reported resource. Every other type, ACCURACY included, is
    /// reported as BoosterExtraBubbles.
    /// </summary>
    private void SendPurchaseAnalytic(int amount)
    {
        AnalyticsManager.RESOURCE_CURRENCIES resourceCurrenceType = AnalyticsManager.RESOURCE_CURRENCIES.BoosterExtraBubbles;
        switch (boosterType)
        {
            case BOOSTER_TYPES.ADD_BUBBLE_SLOT:
                resourceCurrenceType = AnalyticsManager.RESOURCE_CURRENCIES.BoosterAddBubbleSlot;
                break;
            case BOOSTER_TYPES.EXTRA_BUBBLES:
                resourceCurrenceType = AnalyticsManager.RESOURCE_CURRENCIES.BoosterExtraBubbles;
                break;
        }
        AnalyticsManager.GainPowerupOrBooster(amount, resourceCurrenceType);
    }

    public void CheckCloseButton()
    {
        GoTo(CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM);
    }
}
