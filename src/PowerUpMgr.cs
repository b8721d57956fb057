/*
 * Holds the player's power-ups and drives the selected ones through each shot. Selecting a
 * power-up adds it to the selected list, where it stays owned as well, and calls its OnSelect.
 * When a bullet is shot, each selected power-up gets ExecuteBegin with the shooter's loaded
 * bubble. When the shot ends, consumed power-ups get ExecuteEnd and leave both lists. A new game
 * clears only the selection and keeps the owned power-ups.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using System.Collections.Generic;
using UnityEngine.Events;
using ElmeNex.BubbleShooter;
using DepthSortTransparency.ElmeNex;

public class PowerUpMgr : BubbleShooterMonoBehaviour {

    protected BubbleShooter Shooter;
    public List<BasePowerUp> PowerUps = new List<BasePowerUp>();
    protected List<BasePowerUp> SelectedPowerUps = new List<BasePowerUp>();
    protected override void Start(){
        base.Start();
        main.OnBulletShot.AddListener(OnBeginTurn);
        main.OnShootEnded.AddListener(OnEndTurn);
        main.OnBubbleGameStartReady.AddListener(HandleOnBubbleGameStartReady);
    }
    void HandleOnBubbleGameStartReady ()
    {
        this.SelectedPowerUps.Clear();
        this.SelectedPowerUps.TrimExcess();
    }
    protected override void OnDestroy() {
        // Listeners are removed only while the game singleton still exists.
        if (SingletonGameObject<BubbleShooter>.exists) {
            main.OnBulletShot.RemoveListener(OnBeginTurn);
            main.OnShootEnded.RemoveListener(OnEndTurn);
            main.OnBubbleGameStartReady.RemoveListener(HandleOnBubbleGameStartReady);
        }
        base.OnDestroy();
    }

    void OnBeginTurn(NewShooter shooter , BubbleBullet bullet) {
        if (SelectedPowerUps != null) {
            foreach (BasePowerUp powerUp in SelectedPowerUps) {
                // This passes the shooter's loaded bubble, not the event's bullet. Each power-up
                // compares it with the bubble it recorded when it was selected.
                powerUp.ExecuteBegin(shooter.selectedBubble);
            }
        }
    }
    void OnEndTurn(NewShooter ns, BShooterColliderBase c , RaycastHit2D rh) {
        for (int i = 0; i < SelectedPowerUps.Count; i++) {
            BasePowerUp b = SelectedPowerUps[i];
            if (b != null && b.Consumed()) {
                Debug.Log("PowerUp Consumed:" + b);
                b.ExecuteEnd();
                // The power-up also leaves the owned list, so a spent power-up cannot be selected
                // again.
                PowerUps.Remove(b);
                SelectedPowerUps.RemoveAt(i);
            }
        }
        PowerUps.TrimExcess();
        SelectedPowerUps.TrimExcess();

    }

    public void AddPowerUp(BasePowerUp powerUp) {
        PowerUps.Add(powerUp);
    }

    public bool HasPowerUps() {
        return PowerUps.Count > 0;
    }
	
    /// <summary>
    /// Picks the first owned power-up of type T. Returns false if none is owned or if it cannot be
    /// selected.
    /// </summary>
    public bool SelectPowerUp<T>() {
        for (int i = 0; i < PowerUps.Count; i++) {
            if (PowerUps[i] is T) {
                return ActivatePowerUp(PowerUps[i]);
            }
        }
        return false;
    }

    protected bool ActivatePowerUp(BasePowerUp powerUp) {
        if (CanUsePowerUp(powerUp)) {
			SelectedPowerUps.Add(powerUp);
            powerUp.OnSelect();
           
            return true;
        }
        return false;
    }
    private bool CanUsePowerUp(BasePowerUp powerUp) {
        for (int i = 0; i < SelectedPowerUps.Count; i++) {
            if (SelectedPowerUps[i].GetType() == powerUp.GetType()) {
                return false;
            }
        }
        // Besides the same-type check above, selection succeeds only when nothing is selected, so
        // at most one power-up is active at a time.
        bool canUse = SelectedPowerUps.IndexOf(powerUp) < 0 && SelectedPowerUps.Count == 0;
       
        return canUse;             
    }

    /// <summary>
    /// Only a power-up found in the owned list, compared by reference, can be selected.
    /// </summary>
    public bool SelectPowerUp( BasePowerUp powerUp) {
        Debug.Log("Selected powerUp");
        for (int i = 0; i < PowerUps.Count; i++) {
            if (PowerUps[i] == powerUp) {
                return ActivatePowerUp(powerUp);
            }
        }
		
        return false;
    }
    /// <summary>
    /// The power-up unloads the bullet its OnSelect loaded, so that bullet is not shot for free.
    /// </summary>
    public void DeselectPowerUp(BasePowerUp powerUp) {
        Debug.Log("DeSelected powerUp");
        if (powerUp != null &&  SelectedPowerUps.IndexOf(powerUp) >= 0) {            
            SelectedPowerUps.Remove(powerUp);
            SelectedPowerUps.TrimExcess();
            powerUp.OnDeselect();
        }
    }

    void Update() {
    }
}
