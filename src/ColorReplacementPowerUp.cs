/*
 * Colour-replacement power-up. Selecting it puts its own bubble first in the shooter's bullets
 * provider and loads it. Running it turns on the collision handler's replacement, using bubble
 * data chosen from the next reload slot or at random.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine.Events;
using ElmeNex.BubbleShooter;

[System.Serializable]
public class ColorReplacementPowerUp : BasePowerUp {

    public ColorReplacementPowerUp() { }
   
    public override void OnSelect() {
        NewShooter shooter = SingletonGameObject<BubbleShooter>.Instance.newShootersManager.currentShooter;
        NewBulletsProvider bp = shooter.bulletsProvider;
        BubbleData bd =SingletonGameObject<BubbleShooter>.Instance.GetDataByName("ColorReplacement");
        bp.addFirst(bd.id);
        shooter.ReplaceCurrentBullet();
        // The base call comes last so that it records the bubble loaded by ReplaceCurrentBullet
        // rather than the one that bubble displaced.
        base.OnSelect();
    }

    public override void DoAction() {
        ExampleCollisionsHandler ech = SingletonGameObject<BubbleShooter>.Instance.collisionHandler as ExampleCollisionsHandler;
        bool useRandomData = true;
        NewShooter shooter = SingletonGameObject<BubbleShooter>.Instance.newShootersManager.currentShooter;
        BubbleData data = null;
		// A joker waiting in the next reload slot supplies the replacement data itself. Any other
		// bubble, or an empty slot, falls back to a random pick.
		if( shooter.reloadSlot.nextReloadSlot != null && shooter.reloadSlot.nextReloadSlot.currentBullet != null )
		{
        	data = SingletonGameObject<BubbleShooter>.Instance.GetBubbleDataById( shooter.reloadSlot.nextReloadSlot.currentBullet.bubbleId );
            if (data.bubbleType == BubbleType.JOKER)
            {
                useRandomData = false;
            }
		}

        if(useRandomData)
        {
        BubbleShooter bShooter = SingletonGameObject<BubbleShooter>.Instance;
        // The random pick prefers data from bubbles already in the scene. When none remain, it
        // draws from the level setup instead.
        if (bShooter.NumBaseBubblesInScene() > 0)
        {
            ech.ReplacementData = bShooter.GetRandomBulletDataFromLevel(true, null);
        }
        else
        {
            ech.ReplacementData = bShooter.GetRandomBulletDataFromLevelSetup(true, null);

        }

        }
        else{

            ech.ReplacementData = data;
        }
        ech.UseReplacement = true;
        base.DoAction();        
    }

    public override void RemoveAction() {
      
        base.RemoveAction();
    }
}
