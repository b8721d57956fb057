/*
 * Closing this pop-up may chain into a masked guided tutorial. With hasForcedTutorial set, the
 * mask tutorial type picks a pop-up group name. A one-shot tutorial shows only if persistent data
 * has not recorded it, unless the shooter data setting to ignore one-shot tutorials is on. Showing
 * it records it as shown; otherwise the pop-up just closes.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class TutorialPopUpLayer : PopUpLayer
{
    public bool hasForcedTutorial;
    public bool forceTutorialOneShot;
    public TutorialMaskType maskTutorialType;

    public void ClickClose()
    {

        if (hasForcedTutorial == true)
        {

            string popUpName = GetMaskedPopUpName();

            bool mayShow = true;
            if (forceTutorialOneShot)
            {
                // It may be shown only when it has not been shown
                // yet.
                mayShow = !SingletonGameObject<PersistentDataSystem>.Instance.IsTutorialShowed(popUpName);
            }

            // With forceTutorialOneShot off, mayShow stays true, so the tutorial opens on every
            // close and is marked shown each time.
            if ( mayShow || bShooterData.ignoreOneShotGuidedTutorialsSetting)
            {
                // The record is written before the group is requested, so it counts as shown from
                // that moment.
                SingletonGameObject<PersistentDataSystem>.Instance.SetTutorialShowed(popUpName, true);
                this.ShowPopUpGroup(popUpName);
            } else {
                BtnClose();
            }
        } else {
            BtnClose();
        }
        
    }

    /// <summary>
    /// Maps each mask tutorial type to its pop-up group name; an unlisted type returns an empty
    /// string, which ClickClose still marks and passes to ShowPopUpGroup.
    /// </summary>
    protected string GetMaskedPopUpName()
    {
        switch (maskTutorialType)
        {
            case TutorialMaskType.BALL_CHANGE:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_BALL_CHANGE;
            case TutorialMaskType.BOUNCING_WALL:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_BOUNCING_WALL;
            case TutorialMaskType.RAINBOW:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_RAINBOW;
            case TutorialMaskType.COLORREPLACE:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_COLORREPLACE;
            case TutorialMaskType.DESTROY_HORIZONTAL:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_DESTROY_H;
            case TutorialMaskType.ENERGYBALL:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_ENERGYBALL;
            case TutorialMaskType.TELEPORT:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_TELEPORT;
            case TutorialMaskType.MIMETIC:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_MIMETIC;
            case TutorialMaskType.AUTOROTATOR:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_AUTOROTATOR;
            case TutorialMaskType.DESTROY_VERTICAL:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_DESTROY_V;
            case TutorialMaskType.BOUNCER:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_BOUNCER;
            case TutorialMaskType.DESTROY_RATIO:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_DESTROY_R;
            case TutorialMaskType.CHAMELEON:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_CHAMELEON;
            default:
                return string.Empty; 
                    
        }
    }


}
