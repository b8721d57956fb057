/*
 * Handles the tutorial tap for a gameplay power-up. Every power-up pop-up manager in the scene
 * whose type matches runs its amount check, then the shoot step for that power-up opens.
 */
using UnityEngine;

public class MaskTutorialGameplayPow : MaskTutorialPopUpLayer
{
    public POWERUP_TYPES powerup;

    public override void DoTutorialTapAction()
    {
        PopUpManagerPowerupGameplay[] pms = GameObject.FindObjectsOfType<PopUpManagerPowerupGameplay>();
        foreach (PopUpManagerPowerupGameplay pm in pms)
        {
            if (pm.powerup == powerup)
            {
                pm.CheckPowerupAmount();
            }
        }

        string popUpName = GetPopUpName();

        this.ShowPopUpGroup(popUpName);

    }

    /// <summary>
    /// Maps the three handled power-ups to their shoot steps; any other type returns an empty name,
    /// which is passed on to ShowPopUpGroup as is.
    /// </summary>
    protected string GetPopUpName()
    {
        switch (powerup)
        {
            case POWERUP_TYPES.ColorReplacement:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_COLORREPLACE_SHOOT;
            case POWERUP_TYPES.Fireball:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_ENERGYBALL_SHOOT;
            case POWERUP_TYPES.Rainbow:
                return CommonFlowPopUpsManager.MASK_TUTORIAL_RAINBOW_SHOOT;
            default:
                return string.Empty;
        }
    }
}
