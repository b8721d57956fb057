using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ClosablePopsUpMgr : MonoBehaviour
{
    private EventSystem eventSys;

    public List<ElmeNex.BubbleShooter.PopUpsManager> ClosablePopUpsList = new List<ElmeNex.BubbleShooter.PopUpsManager>();

    public List<string> ClosableLayers = new List<string>();

    // Update is called once per frame
    void Update()
    {
        // The EventSystem is found lazily, since it may not exist yet on the first frames.
        if (eventSys == null)
        {
            eventSys = FindObjectOfType<EventSystem>();
        }
        else if (eventSys.currentSelectedGameObject == null)
        {
            for (int i = 0, l = ClosablePopUpsList.Count; i < l; i++)
            {
                var ppmgr = ClosablePopUpsList[i];
                // Only the current (top) pop-up is closed, and only once: not again while its close
                // is queued or running.
                int j = ppmgr.currentGroupPopUps.Count - 1;
                if (j >= 0 && ppmgr.state == ElmeNex.BubbleShooter.PopUpsManagerState.IDLE && ppmgr.intentions.Count == 0 && ClosableLayers.Contains(ppmgr.currentGroupPopUps[j].name))
                {
                    ppmgr.CloseCurrentPopUp();
                }
            }
        }
    }
}
