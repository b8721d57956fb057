/*
 * Pop-up manager behind a power-up button. Each valid press spends one stored power-up of the
 * chosen type, or offers the purchase group when none are left. It tracks the bubble game's
 * finish, start-ready and continue events. During a started game, it blocks use after the game has
 * finished, while a shot is in flight, or while the creator is locked.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class PopUpManagerPowerupGameplay : PopUpsManager
{
    public POWERUP_TYPES powerup;
    public string buyPowerupPopUpGroup;
    [com.CYNORIX.EditorTools.RedNull]
    public PowerUpCountDisplay display;
    public CreatePowerUp powerUpCreator;
    public bool enabled = true;

    protected bool finishedGame = false;

    public Dictionary<POWERUP_TYPES, System.Type> typesByEnum = new Dictionary<POWERUP_TYPES, System.Type>
        {
            { POWERUP_TYPES.Fireball, typeof(FireBallPowerUp) },
            { POWERUP_TYPES.ColorReplacement, typeof(ColorReplacementPowerUp) },
            { POWERUP_TYPES.Rainbow, typeof(RainbowPowerUp) }
        };

    /// <summary>
    /// Display count is set only when the display is active at start; later changes come from
    /// CheckPowerupAmount.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameFinished.AddListener(OnGameFinish);
        SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.AddListener(HandleOnBubbleGameStartReady);
        SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameContinued.AddListener(HandleOnBubbleGameContinued);

        if (display.isActiveAndEnabled) {
            display.SetItemCount(SingletonGameObject<PersistentDataSystem>.Instance.GetPoweUpAmount(powerup));
        }

        
    }


    /// <summary>
    /// A continued or newly ready game allows power-ups again.
    /// </summary>
    void HandleOnBubbleGameContinued()
    {
        finishedGame = false;
    }

    void HandleOnBubbleGameStartReady()
    {
        finishedGame = false;
    }


    protected override void OnDestroy()
    {

        if (SingletonGameObject<BubbleShooter>.exists)
        {
            SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameFinished.RemoveListener(OnGameFinish);
            SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameStartReady.RemoveListener(HandleOnBubbleGameStartReady);
            SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameContinued.RemoveListener(HandleOnBubbleGameContinued);
        }
         base.OnDestroy();
    }
    void HandleOnShootStart(NewShooter obj)
    {
       finishedGame = false;
    }

    /// <summary>
    /// Blocks power-up use until the game starts again or continues.
    /// </summary>
    void OnGameFinish()
    {
        finishedGame = true;
    }

    public void CheckPowerupAmount()
    {
        if (enabled)
        {
            if (newShootersManager.enabled == false) {
                return;
            }

            // The lock, shot and finished checks apply only once a game has started.
            if (SingletonGameObject<BubbleShooter>.Instance.bubbleShooterGameStarted)
            {
                if (powerUpCreator.locked || 
                        SingletonGameObject<BubbleShooter>.Instance.newShootersManager.shootInProgress || finishedGame)
                    return;
            }

            int amount = SingletonGameObject<PersistentDataSystem>.Instance.GetPoweUpAmount(powerup);
            TLPScene scene = com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.currentScene as TLPScene;

            // Example: with 3 stored, the store and display become 2 before the power-up is
            // created.
            if (amount > 0)
            {
                SingletonGameObject<PersistentDataSystem>.Instance.SetPowerUpAmount(powerup, amount -1);
                display.SetItemCount(amount - 1);
                UsePowerUp();
                if (scene != null)
                {
                    scene.PlayAudio("powerup_select");
                }
            }
            else
            {
                // With 0 stored, the purchase group opens only if no manager has layers showing.
                ShowPopUpMgrIfAllPopUpsAreClosed(buyPowerupPopUpGroup);
                if (scene != null)
                {
                    scene.PlayAudio("btn_click");
                }
            }
        }
    }

    public void UsePowerUp()
    {

        // Recorded only if a UserGameplayStats object is found.
        UserGameplayStats stats = FindObjectOfType<UserGameplayStats>();
        if (stats != null) {
            stats.SetPowerupAsUsed();
        }
        
        // Each type gets its own creator call and analytics resource; any other type creates
        // nothing.
        switch(powerup) {
            case POWERUP_TYPES.ColorReplacement:
                powerUpCreator.CreateColorReplacement();
                AnalyticsManager.UsePowerupOrBooster(AnalyticsManager.RESOURCE_CURRENCIES.PowerUpColorReplacement);
                break;
            case POWERUP_TYPES.Fireball:
                powerUpCreator.CreateFireBall();
                AnalyticsManager.UsePowerupOrBooster(AnalyticsManager.RESOURCE_CURRENCIES.PowerUpFireball);
                break;
            case POWERUP_TYPES.Rainbow:
                powerUpCreator.CreateRainbow();
                AnalyticsManager.UsePowerupOrBooster(AnalyticsManager.RESOURCE_CURRENCIES.PowerUpRainbow);
                break;
        }


        // Drops the first six characters of the level file name and parses the rest as an integer;
        // int.Parse throws if the rest is not numeric.
        string level = SingletonGameObject <BubbleShooter>.Instance.levelFileName.Remove(0, 6);

        UcSend.UseItems(
            string.Empty,
            string.Empty,
            int.Parse(level),
            powerup.ToString(),
            "Use",
            1
            );

    }
}
