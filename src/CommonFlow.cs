/*
 * A singleton kept across scene loads that wraps the pop-up manager. Showing a pop-up group pauses
 * BubbleShooter's time counting. When the manager closes its current pop-up, Onclose is raised and
 * time counting resumes.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

public class CommonFlow : SingletonGameObject<CommonFlow>
{
    public CommonFlowPopUpsManager popUpsMgr;
    public GameConditionType currentPopUpGameCondition;
    public event System.Action Onclose;
    public GameConditionData loseCondition;

    public override void Initialize()
    {
        DontDestroyOnLoad(gameObject);
        Debug.Log("CommonFlow initialized");
        // Every close reported by the manager resumes the timer, whichever pop-up it was.
        popUpsMgr.OnCloseCurrentPopUp += HandleOnAllClosed;
    }

    public void ShowPopUpGroup(string popup,System.Action onIdleCallback = null)
    {
        popUpsMgr.ShowPopUpGroup(popup, onIdleCallback);
        SingletonGameObject<BubbleShooter>.Instance.pauseTimeCounting();
    }

    public void ShowPopUpGroup(string popup, float delay, System.Action onIdleCallback)
    {
        // Only the showing is delayed, so the timer pauses after the delay and not at this call.
        StartCoroutine(ShowPopupDelayed(popup, delay, onIdleCallback));
    }

    private System.Collections.IEnumerator ShowPopupDelayed(string popup, float delay, System.Action onIdleCallback)
    {
        yield return new WaitForSeconds(delay);
        ShowPopUpGroup(popup, onIdleCallback);
    }

    void HandleOnAllClosed()
    {
        if (Onclose != null)
        {
            Onclose();
        }
        SingletonGameObject<BubbleShooter>.Instance.playTimeCounting();
    }
}
