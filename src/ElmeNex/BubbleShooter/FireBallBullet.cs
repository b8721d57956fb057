using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    //bullet that ignores first match condition
    public class FireBallBullet : BubbleBullet
    {

        /// <summary>
        /// Flag that doesn't allow to shoot again
        /// </summary>
        public bool deadOnCollision = false;
        /// <summary>
        /// Hitting one of these bubble ids does not burn through.
        /// </summary>
        protected List<int> ExploteIds = new List<int>() { 19, 21, 24, 26, 27, 29, 30, 31, 32, 36 };
        bool died = false;

        List<int> visitedHexCoords = new List<int>();
        BubbleExplosionFX tempExplosion;
        protected override void BubbleHit(RaycastHit2D rh)
        {
            // Hits after Die are ignored, so one shot ends the turn once.
            if (died) return;
            deadOnCollision = true;
            ExampleCollisionsHandler exc = this.collisionsHandler as ExampleCollisionsHandler;
            BShooterColliderBase target = rh.collider.GetComponent<BShooterColliderBase>();
            // Only colliders that trigger the turn process switch the handler into fireball mode.
            if ((target != null) && target.TriggerTurnProccess)
            {
                //ignore first match condition, dont check matches
                exc.ignoreFirstMatches = true;
                //destroy bubble even if it's grey
                exc.DestroyLaunchedBall = true;
            }
            base.BubbleHit(rh);
           
        }
        
        protected override void Update()
        {
            base.Update();
            // Keeps the spawn effect shown while the bullet lives, even if something else
            // deactivates it.
            if (tempExplosion != null)
            {
                if (!tempExplosion.isActiveAndEnabled)
                {
                    tempExplosion.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Runs once; assumes DoOnSpawn set tempExplosion.
        /// </summary>
        public override void Die()
        {
            if (!died)
            {
                //disable spawn Fx
                tempExplosion.gameObject.SetActive(false);
                tempExplosion = null;
                died = true;
                // Post conditions are checked here only when no collision has already handled the
                // turn.
                if (!deadOnCollision)
                {
                    collisionsHandler.CheckGamePostConditions();
                }
                visitedHexCoords.Clear();
                collisionsHandler.DoCheckDisplacement();
                base.Die();
            }
        }

        /// <summary>
        /// Reset on enable, because a pooled bullet keeps its old flags.
        /// </summary>
        protected override void OnEnable()
        {
            deadOnCollision = false;
            died = false;
            //have to be on enable because OnSpawn() is called before a new bubble was assigned to spawn position
            base.OnEnable();
        }

        public override void DoOnSpawn()
        {
            base.DoOnSpawn();
            //spawns effect
            var lbe = GetComponent<LPBulletEffect>();
            tempExplosion = lbe.InstantiateEffects(LPEffectEvent.SPAWN
                , bubbleId, BubbleState.NORMAL, BubbleType.BASE, transform, null, null);
            tempExplosion.gameObject.SetActive(true);
        }

        /// <summary>
        /// Leaving the screen ends the shot without the usual die handling.
        /// </summary>
        public override void ExitScreenDestroy()
        {
            //we finish turn
            main.HandleShootEnded(nshooter, null, rh);
        }

        //no pool push, no die animation
        protected override void DieWhileShooting()
        {
            //dead once will be dead forever
        }


    }

}
