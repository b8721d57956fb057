/*
 * Rainbow power-up. Selecting it loads its own bubble. Running it lowers the first match
 * condition's amount to one until RemoveAction or the end of gameplay restores the saved value.
 */
using UnityEngine;
using System.Collections.Generic;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

[System.Serializable]
public class RainbowPowerUp : BasePowerUp {
    int oldAmmountToMath;
    public bool alreadyActive;
    public List<BubbleMatchCondition> OldConditions = new List<BubbleMatchCondition>();
    public RainbowPowerUp() { }
   

    public override void OnSelect() {
        NewShooter shooter = SingletonGameObject<BubbleShooter>.Instance.newShootersManager.currentShooter;
        NewBulletsProvider bp = shooter.bulletsProvider;
        BubbleData bd =SingletonGameObject<BubbleShooter>.Instance.GetDataByName("Rainbow");
        bp.addFirst(bd.id);
        shooter.ReplaceCurrentBullet();
        base.OnSelect();
    }
    public override void DoAction() {
        SingletonGameObject<BubbleShooter>.Instance.OnGameplayFinishEvent.AddListener(HandleOnGameFinish);
        // The amount is saved before it is overwritten, and both restore paths write it back.
        oldAmmountToMath = SingletonGameObject<BubbleShooter>.Instance.conditions[0].ammountToMatch;

        SingletonGameObject<BubbleShooter>.Instance.conditions[0].ammountToMatch = 1;

        Debug.Log("RainbowExecuted");
        alreadyActive = true;
        base.DoAction();        
    }

    void HandleOnGameFinish (bool win, int score)
    {
        // alreadyActive stops this restore from running again after RemoveAction has already done
        // it. The listener also removes itself once it has been used.
        if(alreadyActive)
        {
        SingletonGameObject<BubbleShooter>.Instance.conditions[0].ammountToMatch = oldAmmountToMath;
        alreadyActive = false;
        SingletonGameObject<BubbleShooter>.Instance.OnGameplayFinishEvent.RemoveListener(HandleOnGameFinish);

        }
    }

    public override void RemoveAction() {
        // This also drops the game-finish listener, so a later finish does not write the old value
        // a second time.
        SingletonGameObject<BubbleShooter>.Instance.conditions[0].ammountToMatch = oldAmmountToMath;
        alreadyActive = false;
        SingletonGameObject<BubbleShooter>.Instance.OnGameplayFinishEvent.RemoveListener(HandleOnGameFinish);
        base.RemoveAction();
    }
}
