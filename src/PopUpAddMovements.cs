/*
 * Shows the offer to keep playing after a loss, fitted to whether the lose condition counts
 * bullets or time. OnOpen decides whether the rewarded-video option applies. When it does, OnOpen
 * subscribes to SponsorPayMgr events that enable or disable the watch-video button. It then
 * switches item groups and fills the price and amount labels from ManagerPurchases items.
 * CheckCoins and CheckCoins2 store the chosen item in vcpItemPurchasing before starting a
 * purchase, and OnPurchaseFinished reads it for analytics. On success the game resumes with the
 * purchased amount. Closing instead costs one life and ends the gameplay as lost.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

using ElmeNex.BubbleShooter.PurchasesSystem;

public class PopUpAddMovements : PopUpLayer
{
    public Text price;
    public Text amountToPurchase;
    public Text price2;
    public Text amountToPurchase2;
    public Text amountVideo;
    public Text op;
    public Text opVideo;
    public Localization loc;
    public List<GameObject> ItemsForAddMovements = new List<GameObject>();
    public List<GameObject> ItemsForAddTime = new List<GameObject>();
    public List<GameObject> ItemsWithVideoEnabled = new List<GameObject>();
    public List<GameObject> ItemsWithOutVideoEnabled = new List<GameObject>();
    /// <summary>
    /// vcpItem backs the price and amountToPurchase labels, and vcpItem2 backs price2 and
    /// amountToPurchase2. vcpItemPurchasing holds whichever of the two CheckCoins or CheckCoins2
    /// last started buying.
    /// </summary>
    protected VCPurchaseItem vcpItem;
    protected VCPurchaseItem vcpItem2;
    protected VCPurchaseItem vcpItemPurchasing;
    public ButtonSound WatchVideoButton;
    public ButtonSound BuyMovesButton;
    /// <summary>
    /// Looked up in the scene only when OnOpen finds the video option enabled; it stays null
    /// otherwise.
    /// </summary>
    private SponsorPayMgr Fyber;

 

    public override void OnOpen(PopUpGroupAsset asset)
    {
        base.OnOpen(asset);

        // mustShowFyberVideoButton returns false whenever the game runs in the editor, so this is
        // false there.
        bool mustShowVideo = mustShowFyberVideoButton();
        Debug.Log("OnOpen addmovements "+mustShowVideo);
        if (!mustShowVideo)
        {
            // With no video to request, the watch-video button is disabled right away instead of
            // waiting for a SponsorPayMgr event.
            OnOffersError(null);
        }
        else
        {
        Fyber = FindObjectOfType<SponsorPayMgr>();

        if (Fyber != null)
        {
            // Only OnOffersAvaible enables the button; each of the other three events disables it.
            // Subscribing before RequestVideo means a response raised during that call still
            // reaches the handlers.
            Fyber.OnOffersAvaible += OnOffersAvaible;
            Fyber.OnOffersError += OnOffersError;
            Fyber.OnNotOffersAvaible += OnOffersError;
            Fyber.OnInternalError += OnOffersError;

            Fyber.RequestVideo();
        }
        }


        
        

        
        // PopUpBuySunsets.OnClickClose reopens this popup when the Retry key is absent and goes to
        // lose-confirm when it is present. Deleting it here makes the next close from that popup
        // return here.
        PlayerPrefs.DeleteKey("Retry");
        // Exactly one of the two item groups ends up active: moves items in BULLETS mode, time
        // items otherwise.
        bool isBullets = SingletonGameObject<CommonFlow>.Instance.loseCondition.cMode == BubbleGameConditionMode.BULLETS;
        ActivateList(this.ItemsForAddMovements, isBullets);
        ActivateList(this.ItemsForAddTime, !isBullets);

        if (SingletonGameObject<CommonFlow>.Instance.loseCondition.cMode == BubbleGameConditionMode.BULLETS)
        {
            // loc.items must hold at least one entry, or this index throws.
            loc.items[0].textKey = "KEY_ADD_MOVEMENTS";
            vcpItem = ManagerPurchases.Instance.GetVCItem(vcPurchaseItemID.vcp_keepplaying_moves);

            // In bullets mode a false mustShowVideo shows the video-group items with the button
            // disabled and the bubble gift amount. A true mustShowVideo shows the second purchase
            // offer instead.
            if (!mustShowVideo)
            {
                ActivateList(this.ItemsWithVideoEnabled, true);
                ActivateList(this.ItemsWithOutVideoEnabled, false);
                ActivateWatchVideoButton(false);
                op.text = "X";
                opVideo.text = "X";
                amountVideo.text = SingletonGameObject<ManagerAppConfig>.Instance.configData.bubblesGiftForWatchVideo.ToString();
            }
            else
            {
                
                ActivateList(this.ItemsWithVideoEnabled, false);
                ActivateList(this.ItemsWithOutVideoEnabled, true);
                // vcpItem2 is assigned only in the second-offer branches, so when the video group
                // is shown it keeps whatever it held before.
                vcpItem2 = ManagerPurchases.Instance.GetVCItem(vcPurchaseItemID.vcp_keepplaying_moves2);
                price2.text = vcpItem2.vcpPrice.ToString();
                amountToPurchase2.text = vcpItem2.numberOfItemsToPurchase.ToString();



            }
        }
        else
        {
            loc.items[0].textKey = "KEY_POP_UP_ADD_TIME";
            vcpItem = ManagerPurchases.Instance.GetVCItem(vcPurchaseItemID.vcp_keepplaying_time);
            // In time mode the test runs the other way round: a true mustShowVideo shows the
            // video-group items with the seconds gift, and a false one shows the second purchase
            // offer.
            if (mustShowVideo)
            {
                ActivateList(this.ItemsWithVideoEnabled, true);
                ActivateList(this.ItemsWithOutVideoEnabled, false);
                ActivateWatchVideoButton(false);
                op.text = "+";
                opVideo.text = "+";
                amountVideo.text = SingletonGameObject<ManagerAppConfig>.Instance.configData.secondsGiftForWatchVideo.ToString();
            }
            else
            {
                ActivateList(this.ItemsWithVideoEnabled, false);
                ActivateList(this.ItemsWithOutVideoEnabled, true);
                vcpItem2 = ManagerPurchases.Instance.GetVCItem(vcPurchaseItemID.vcp_keepplaying_time2);
                price2.text = vcpItem2.vcpPrice.ToString();
                amountToPurchase2.text = vcpItem2.numberOfItemsToPurchase.ToString();
            }
            
        }

        // Both mode branches assign vcpItem, so the first offer's labels are filled on every open.
        price.text = vcpItem.vcpPrice.ToString();
        amountToPurchase.text = vcpItem.numberOfItemsToPurchase.ToString();
    }

    private void OnOffersAvaible(SponsorPayMgr obj)
    {
        ActivateWatchVideoButton(true);
    }
    private void OnOffersError(SponsorPayMgr obj)
    {
        ActivateWatchVideoButton(false);
    }

    /// <summary>
    /// Besides toggling interactable, each child Text's alpha is set to the button's normal or
    /// disabled color alpha so the labels fade with the button. With a disabled alpha of 0.5, every
    /// label drops to alpha 0.5 while keeping its RGB.
    /// </summary>
    private void ActivateWatchVideoButton(bool yes)
    {
        // A missing WatchVideoButton makes this a no-op.
        if (this.WatchVideoButton != null)
        {
            this.WatchVideoButton.interactable = yes;
            Text[] textsFromButton = this.WatchVideoButton.GetComponentsInChildren<Text>();
            foreach (Text t in textsFromButton)
            {
                Color c = t.color;
                c.a = yes ? WatchVideoButton.colors.normalColor.a : WatchVideoButton.colors.disabledColor.a;
                t.color = c;
            }
        }
    }
    
    /// <summary>
    /// An empty list does nothing; every element is switched to the same active state.
    /// </summary>
    protected void ActivateList(List<GameObject> items, bool yes)
    {
        foreach(GameObject i in items)
        {
            i.SetActive(yes);
        }
    }

    /// <summary>
    /// The stored lives count is read, reduced by one and written back, with no lower bound applied
    /// here. The gameplay is then reported as failed with the current score.
    /// </summary>
    public void OnPressCloseButton()
    {
        GoTo(CommonFlowPopUpsManager.POPUP_LOSE_TIMED);
        PersistentDataSystem pdata = SingletonGameObject<PersistentDataSystem>.Instance;

        int lives = pdata.GetLives();
        pdata.SetLives(--lives);
        main.HandleGameplayFinished(false, gameConditionsManager.score);

        AnalyticsManager.LoseOneLife();
    }

    /// <summary>
    /// vcpItemPurchasing is set before the purchase starts, so OnPurchaseFinished reports this
    /// item's price. The purchased item id follows the current mode, matching the item OnOpen
    /// displayed.
    /// </summary>
    public void CheckCoins()
    {
        vcpItemPurchasing = vcpItem;
        if (SingletonGameObject<CommonFlow>.Instance.loseCondition.cMode == BubbleGameConditionMode.BULLETS)
        {

            ManagerPurchases.Instance.purchaseVCItem(vcPurchaseItemID.vcp_keepplaying_moves, OnPurchaseFinished);
        }
        else
        {
            ManagerPurchases.Instance.purchaseVCItem(vcPurchaseItemID.vcp_keepplaying_time, OnPurchaseFinished);
        }
    }
    /// <summary>
    /// Same as CheckCoins but for the second offer, so it relies on vcpItem2 having been fetched in
    /// OnOpen.
    /// </summary>
    public void CheckCoins2()
    {
        vcpItemPurchasing = vcpItem2;
        if (SingletonGameObject<CommonFlow>.Instance.loseCondition.cMode == BubbleGameConditionMode.BULLETS)
        {

            ManagerPurchases.Instance.purchaseVCItem(vcPurchaseItemID.vcp_keepplaying_moves2, OnPurchaseFinished);
        }
        else
        {
            ManagerPurchases.Instance.purchaseVCItem(vcPurchaseItemID.vcp_keepplaying_time2, OnPurchaseFinished);
        }
    }

    /// <summary>
    /// NeedCoins is stored as 1 on failure and 0 on success. On success amountPurchased goes
    /// straight to ContinueBulletsLimitedGame or ContinueTimedGame depending on the mode, and the
    /// analytics use the price of vcpItemPurchasing.
    /// </summary>
    void OnPurchaseFinished(bool success, vcPurchaseCallbackInfo info, int amountPurchased)
    {
        if (!success)
        {
            PlayerPrefs.SetInt("NeedCoins", 1);
            ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_NEED_SUNSETS);
        }
        else
        {
            PlayerPrefs.SetInt("NeedCoins", 0);

            AnalyticsManager.SinkCoinsPurchaseMoves(vcpItemPurchasing.vcpPrice);
            AnalyticsManager.MovesGainedByPurchase(amountPurchased);
            if (SingletonGameObject<CommonFlow>.Instance.loseCondition.cMode == BubbleGameConditionMode.BULLETS)
            {
                SingletonGameObject<BubbleShooter>.Instance.ContinueBulletsLimitedGame(amountPurchased);
            }
            else
            {
                SingletonGameObject<BubbleShooter>.Instance.ContinueTimedGame(amountPurchased);
            }
            ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_SUCCESSFUL);
        }
    }

    public void OnPressVideo()
    {
        ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_VIDEO);
    }


    /// <summary>
    /// True only when the app config enables video for retry and the game is not running in the
    /// editor.
    /// </summary>
    protected bool mustShowFyberVideoButton()
    {
        return SingletonGameObject<ManagerAppConfig>.Instance.VideoForRetryEnabled() && !Application.isEditor;
    }
}
