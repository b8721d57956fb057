/*
 * An input layer that adds a power-up to main's power-up manager and selects it, at most one per
 * turn. Each add sets locked, which blocks further adds until main raises OnFocusDatasDepleted and
 * clears it.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;

public class CreatePowerUp : InputPriorityLayer
{

    public bool locked;
    protected override void Awake()
    {
        base.Awake();
        main.OnFocusDatasDepleted.AddListener(HandleOnShootTurnSolved);
    }

    private void HandleOnShootTurnSolved(bool shoots)
    {
        locked = false;
    }

    public void CreateFireBall()
    {
        AddPowerUp(new FireBallPowerUp());
    }

    public void CreateRainbow()
    {
        AddPowerUp(new RainbowPowerUp());
    }

    public void CreateColorReplacement()
    {
        AddPowerUp(new ColorReplacementPowerUp());
    }

    protected override void OnDestroy()
    {
        // Skips unsubscribing when main is gone, for example during teardown.
        if (main != null)
        {
            main.OnFocusDatasDepleted.RemoveListener(HandleOnShootTurnSolved);
        }

		base.OnDestroy();
    }

    protected void AddPowerUp(BasePowerUp PowerUp)
    {
        if (locked)
        {
            return;
        }
        locked = true;
        // Input cools down so that the tap that chose the power-up is not also taken as a shot.
        inputManager.InputCoolDown();
        main.powerUpMgr.AddPowerUp(PowerUp);
        main.powerUpMgr.SelectPowerUp(PowerUp);
    }
}
