/*
 * Sells coin packs for real money through UcSend. Buy(string) shows a loading indicator, remembers
 * the pack id in ItemID and sends a display name and price string for that pack. BuyCompleted and
 * BuyFail hide the indicator and show a result popup. BuyCompleted also grants coins by ItemID and
 * reports the gain together with the player's last unlocked level. OnClickClose picks where to go
 * back to based on whether a game is running and which manager opened the popup.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.PurchasesSystem;

using ElmeNex.BubbleShooter.Internal;

using System.Collections.Generic;

public class PopUpBuySunsets : PopUpLayer
{
    [SerializeField]
    public GameObject loadingGO;

    public string ItemID = string.Empty;

    public void OnClickClose()
    {
        if (SingletonGameObject<BubbleShooter>.Instance.bubbleShooterGameStarted)
        {
            if (manager is PopUpManagerPowerupGameplay)
                GoTo(CommonFlowPopUpsManager.POPUP_BUY_POWERUP);
            else
            {
                // A present Retry key is consumed and leads to lose-confirm. An absent one reopens
                // add-movements, and PopUpAddMovements deletes that key whenever it opens.
                bool hasRetry = false;
                //Already saw the popup once?
                if (PlayerPrefs.HasKey("Retry"))
                {
                    PlayerPrefs.DeleteKey("Retry");
                    hasRetry = true;
                }
                if (!hasRetry)
                    ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_ADD_MOVEMENTS);
                else
                    GoTo(CommonFlowPopUpsManager.POPUP_LOSE_CONFIRM);
            }
                
        }
        else if (manager == SingletonGameObject<CommonFlow>.Instance.popUpsMgr)
        {
            GoTo(CommonFlowPopUpsManager.POPUP_PLAYLEVELFROMMAP_CONFIRM);
        }
        else
            BtnClose();
	}

    public override void OnOpen(PopUpGroupAsset asset)
    {
        base.OnOpen(asset);

    }

    /// <summary>
    /// Both failure kinds lead to the same error popup.
    /// </summary>
    protected void OnInitializedStore(bool success, StoreInitCallbackInfo info)
    {
        if (success)
        {
            loadingGO.SetActive(false);
        }
        else
        {
            if (info == StoreInitCallbackInfo.STORE_ERROR)
                ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_ERROR);
            else
                ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_ERROR);
        }
    }

    /// <summary>
    /// Only logs the button; no purchase starts.
    /// </summary>
    public void Buy(ButtonPurchase btn)
    {
        Debug.Log(btn);
    }

    public void Buy(string localID)
    {
        Debug.Log(localID);
        loadingGO.SetActive(true);
        string name = string.Empty;
        string price = string.Empty;
        ItemID = localID;
        // An unrecognised id still goes to UcSend, with the name Unknown and price 0.
        switch (localID)
        {
            case "coins_pack_1":
                name = "流浪猫咪10";
                price = "2";
                break;
            case "coins_pack_2":
                name = "流浪猫咪33";
                price = "6";
                break;
            case "coins_pack_3":
                name = "流浪猫咪72";
                price = "12";
                break;
            case "coins_pack_4":
                name = "流浪猫咪117";
                price = "18";
                break;
            case "coins_pack_5":
                name = "流浪猫咪210";
                price = "30";
                break;
            default:
                name = "Unknown";
                price = "0";
                break;
        }

        UcSend.PurshItems(name, price);
    }

    /// <summary>
    /// The coin amount comes from ItemID saved by Buy, not from localID, which is only logged. An
    /// unknown ItemID adds 0 yet still shows success. For example, coins_pack_3 with 100 coins
    /// stored gives 172.
    /// </summary>
    public void BuyCompleted(string localID)
    {
        loadingGO.SetActive(false);
        int currentCoin = SingletonGameObject<PersistentDataSystem>.Instance.GetCoins();
        int addCoin = 0;
        switch (ItemID)
        {
            case "coins_pack_1":
                addCoin = 10;
                break;
            case "coins_pack_2":
                addCoin = 33;
                break;
            case "coins_pack_3":
                addCoin = 72;
                break;
            case "coins_pack_4":
                addCoin = 117;
                break;
            case "coins_pack_5":
                addCoin = 210;
                break;
            default:
                break;
        }
        SingletonGameObject<PersistentDataSystem>.Instance.SetCurrencyAmount(currentCoin + addCoin);
        // Remove(0, 6) drops the first six characters and int.Parse reads the rest. A value
        // shorter than six characters throws ArgumentOutOfRangeException, and a non-integer
        // remainder throws FormatException.
        string level = (SingletonGameObject<PersistentDataSystem>.Instance.GetLastLevelUnblocked()).Remove(0, 6);

        UcSend.GainCoins(string.Empty, string.Empty, int.Parse(level), "Coin", "Purchase", addCoin);

        ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_SUCCESSFUL);

        Debug.Log("购买成功" + localID);
    }
    public void BuyFail(string localID)
    {
        loadingGO.SetActive(false);
        ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_ERROR);

        Debug.Log("购买失败" + localID);
    }
    /// <summary>
    /// Hides the loading indicator in every case; any failure info leads to the error popup.
    /// </summary>
    void OnPurchasedCompleted(bool success, PurchaseCallbackInfo info)
    {
        loadingGO.SetActive(false);
        if (success)
        {
            ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_SUCCESSFUL);
        }
        else
        {
            if (info == PurchaseCallbackInfo.STORE_ERROR)
                ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_ERROR);
            else
                ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_ERROR);
        }
    }

    /// <summary>
    /// Returns to the add-movements offer only during a started game opened by the CommonFlow
    /// manager; otherwise it closes.
    /// </summary>
    public void CheckOnCloseRedirection()
    {
        if (main.bubbleShooterGameStarted && manager == SingletonGameObject<CommonFlow>.Instance.popUpsMgr)
        {
            ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_ADD_MOVEMENTS);
        }
        else
        {
            BtnClose();
        }
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so Escape closes this popup only while an
    /// active object with that clone name exists.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (GameObject.Find("Popup_buy_sunsets(Clone)") != null)
            {
                Debug.Log("closepopup");
                BtnClose();
            }
            
        }
    }
}
