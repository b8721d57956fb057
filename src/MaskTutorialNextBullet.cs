/*
 * Handles the tutorial tap that rotates the current shooter's bullets right and closes this step.
 */
using UnityEngine;

public class MaskTutorialNextBullet : MaskTutorialPopUpLayer
{

    public override void DoTutorialTapAction()
    {
        newShootersManager.currentShooter.RotateBulletsRight();
        BtnClose();
    }

}
