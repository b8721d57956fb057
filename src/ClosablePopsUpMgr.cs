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
                for (int j = 0; j < ppmgr.currentGroupPopUps.Count; j++)
                {
                    if (ClosableLayers.Contains(ppmgr.currentGroupPopUps[j].name))
                    {
                        ppmgr.CloseCurrentPopUp();
                    }
                }
            }
        }
    }
}
