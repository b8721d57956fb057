/*
 * Error popup that, on close, returns to the add-movements offer during a started game opened by
 * the CommonFlow manager and otherwise closes. Escape closes it only while an active
 * Popup_error(Clone) object exists.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class PopUpError : PopUpLayer {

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

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (GameObject.Find("Popup_error(Clone)") != null)
            {
                Debug.Log("closepopup");
                BtnClose();
            }

        }
    }

	
}
