/*
 * Fire-ball power-up. Selecting it queues its own bubble first in the shooter's provider and loads
 * it in place of the current bubble. Running and removing it only log, through the base class.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine.Events;
using ElmeNex.BubbleShooter;

[System.Serializable]
public class FireBallPowerUp : BasePowerUp {
	
    public FireBallPowerUp() { }
   

    public override void OnSelect() {
        NewShooter shooter = SingletonGameObject<BubbleShooter>.Instance.newShootersManager.currentShooter;
        NewBulletsProvider bp = shooter.bulletsProvider;
        BubbleData bd = SingletonGameObject<BubbleShooter>.Instance.GetDataByName("FireBall");
        bp.addFirst(bd.id);
        shooter.ReplaceCurrentBullet();
        base.OnSelect();
    }

    public override void DoAction() {
        base.DoAction();
    }

    public override void RemoveAction() {
        base.RemoveAction();
       
    }
}
