/*
 * Plays the booster tutorial tap. It clicks the first booster element under the manager whose
 * unlockable type matches boosterType, then opens the next booster step whether or not one
 * matched.
 */
using UnityEngine;

public class MaskTutorialBooster : MaskTutorialPopUpLayer {

    public UnlockableTypes boosterType;

    public override void DoTutorialTapAction()
    {
        UnlockableUIBooster[] bosters = manager.GetComponentsInChildren<UnlockableUIBooster>();
        foreach (UnlockableUIBooster b in bosters)
        {
            if (b.typeOfUnlockable == boosterType)
            {
                b.OnClickBooster();
                break;
            }
        }

        this.ShowPopUpGroup(CommonFlowPopUpsManager.MASK_TUTORIAL_BOOSTER_NEXT);
    }
}
