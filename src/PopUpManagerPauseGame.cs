/*
 * Settings pop-up manager that parents the layer named exactly "PopUp_pause_game" under
 * PauseParent. Other layers go to placeholder.
 */
using UnityEngine;

public class PopUpManagerPauseGame : PopUpManagerSettings
{
    public Transform PauseParent;
    protected override Transform onOverrideLayerParent(string prefabId)
    {
        if (prefabId == "PopUp_pause_game")
            return this.PauseParent;
        else
            return base.onOverrideLayerParent(prefabId);
    }
}
