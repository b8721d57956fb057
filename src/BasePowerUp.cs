/*
 * Base class for power-ups that a manager selects, runs on a shot and retires. OnSelect records
 * the shooter's loaded bubble. ExecuteBegin runs DoAction only when the shot bubble is that
 * recorded one and turns remain, and it counts one turn down. ExecuteEnd undoes the effect with
 * RemoveAction if the last begin matched. Consumed turns true at zero turns, so with the default
 * of one turn a power-up lasts a single matching shot.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

public abstract class BasePowerUp {
    protected BubbleBullet bullet;
    public int numTurns = 1;
    public bool IsActive = true;
    protected BasePowerUp() { }
   

    public virtual int powerUpId {
        get {
            return 0;
        }
    }
    
    public void ExecuteBegin(BubbleBullet bullet) {
        // This is recomputed on every begin, so ExecuteEnd undoes the effect only after a shot
        // made with the recorded bullet.
        IsActive = bullet == this.bullet;
        if (IsActive && numTurns > 0) {
            SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.UsingPowerUps = true;
            DoAction();
            numTurns--;
        }
    }


    public void ExecuteEnd() {
        if (IsActive) {
            RemoveAction();
        }
    }
   
    public virtual void DoAction() {
        Debug.Log("Activate PowerUp " + this.GetType());
    }

    public virtual void RemoveAction() {
        Debug.Log("Disactivate PowerUp " + this.GetType());       
    }

    public virtual void OnSelect() {
        Debug.Log("Selected PowerUp:" + this.GetType());
        bullet = SingletonGameObject<BubbleShooter>.Instance.newShootersManager.currentShooter.selectedBubble;
    }

    /// <summary>
    /// Undoes OnSelect: while the shooter still has this power-up's bullet loaded, a new bullet
    /// takes its place.
    /// </summary>
    public virtual void OnDeselect() {
        NewShooter shooter = SingletonGameObject<BubbleShooter>.Instance.newShootersManager.currentShooter;
        if (shooter.selectedBubble == bullet) {
            shooter.ReplaceCurrentBullet();
        }
    }
    public bool Consumed() {
        return numTurns == 0;
    }
}
