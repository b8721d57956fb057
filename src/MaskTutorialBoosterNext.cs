/*
 * Ends the booster tutorial by pressing play on the level-confirm pop-up found under the manager.
 */
using UnityEngine;

public class MaskTutorialBoosterNext : MaskTutorialPopUpLayer
{
   
    public override void DoTutorialTapAction()
    {
        PlayLevelFromMapConfirmPopUpLayer pl = manager.transform.GetComponentInChildren<PlayLevelFromMapConfirmPopUpLayer>();
        pl.OnClickPlay();
    }

}
