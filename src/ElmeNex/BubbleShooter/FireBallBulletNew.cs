/*
 * Fireball bullet that passes through solid bubbles, adding each NORMAL-state one it touches to a
 * single focus from the turns provider, and stops when it hits a bubble whose id is in ExploteIds.
 * checkBulletCollision makes this choice on each hit. The first qualifying hit creates focusData,
 * and later hits reuse it. BubbleHit sets flags on the collision handler before the base hit runs.
 * Die resets the focus's ignoreDestruction flag, hides the spawn effect created in DoOnSpawn and
 * clears the visited list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    //bullet that ignores first match condition
    public class FireBallBulletNew : BubbleBullet
    {

        [HideInInspector]
        protected FocusData focusData;

        /// <summary>
        /// Flag that doesn't allow to shoot again
        /// </summary>
        public bool deadOnCollision = false;
        /// <summary>
        /// Bubble ids that stop the fireball; this check runs before the solid-bubble case, so a
        /// listed bubble ends the shot even when it is solid.
        /// </summary>
        protected List<int> ExploteIds = new List<int>() { 19, 21, 24, 26, 27, 29, 30, 31, 32, 36 };
        bool died = false;

        /// <summary>
        /// Hash codes of hex coordinates already added to the focus, so a bubble at one coordinate
        /// is matched at most once per flight; cleared in Die.
        /// </summary>
        List<int> visitedHexCoords = new List<int>();
        BubbleExplosionFX tempExplosion;

        protected override bool checkBulletCollision(RaycastHit2D rh)
        {
            var target=rh.collider.GetComponent<Bubble>();
            if ((target != null) && ExploteIds.Contains( target.bubbleId))
            {
                // Reuses the focus from earlier pass-through hits; otherwise the focus starts at
                // this bubble's coordinate.
                if(focusData==null)
                {
                    focusData = main.turnsProvider.CreateFocusOnHexCoord( target.hexGrid,target.newHexCoord, true, "fireball", true);
                }
                // Ends the turn and kills the bullet right here; returning false means no normal
                // bubble hit follows.
                main.HandleShootEnded(nshooter, null, rh);
                Die();
                return false;
                
            }
            
             if ((target != null) && target.IsSolidToBullet)
            {
                // A coordinate already visited, or a bubble not in NORMAL state, falls through to
                // the return below without being matched.
                if(visitedHexCoords.Contains( target.newHexCoord.GetHashCode())==false)
                {
                if(target.bubbleState==BubbleState.NORMAL)
                {
                    visitedHexCoords.Add( target.newHexCoord.GetHashCode());
                    if(focusData==null)
                {
                    focusData = main.turnsProvider.CreateFocusOnHexCoord( target.hexGrid,target.newHexCoord, true, "fireball", true);
                    // Set only when the focus is created by a pass-through hit; Die sets it back
                    // to false.
                    focusData.ignoreDestruction=true;
                }
                    main.turnsProvider.AddMatched( focusData,target);
                     return true;//apply bubble hit, then normal logic
                }

                }
                // Skipped solid bubbles still return true, just like matched ones.
                return true;
            }
            
            // Non-bubble colliders and non-solid bubbles get the base bullet handling.
            return base.checkBulletCollision(rh);
        }
        protected override void BubbleHit(RaycastHit2D rh)
        {
            // Once Die has run, further hits are ignored.
            if (died) return;
            deadOnCollision = true;
            // Requires collisionsHandler to be an ExampleCollisionsHandler; both flags are set on
            // it before the base hit runs.
            ExampleCollisionsHandler exc = this.collisionsHandler as ExampleCollisionsHandler;
            BShooterColliderBase target = rh.collider.GetComponent<BShooterColliderBase>();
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
            // Keeps the spawn effect active every frame until Die clears the reference.
            if (tempExplosion != null)
            {
                if (!tempExplosion.isActiveAndEnabled)
                {
                    tempExplosion.gameObject.SetActive(true);
                }
            }
        }

        public override void Die()
        {
            if (!died)
            {
                // Resets ignoreDestruction on the shared focus, whichever branch created it.
                if(focusData!=null)
                {
                    focusData.ignoreDestruction=false;
                }
                //disable spawn Fx
                tempExplosion.gameObject.SetActive(false);
                tempExplosion = null;
                // Guards against running the teardown twice.
                died = true;
                
                
                visitedHexCoords.Clear();
                base.Die();
            }
        }

        /// <summary>
        /// Clears deadOnCollision for reuse before the base enable logic runs.
        /// </summary>
        protected override void OnEnable()
        {
            deadOnCollision = false;
            //have to be on enable because OnSpawn() is called before a new bubble was assigned to spawn position
            base.OnEnable();
        }

        public override void DoOnSpawn()
        {
            base.DoOnSpawn();
            //spawns effect
            var lbe = GetComponent<LPBulletEffect>();
            // Stored in tempExplosion so Update can keep it active and Die can hide it.
            tempExplosion = lbe.InstantiateEffects(LPEffectEvent.SPAWN
                , bubbleId, BubbleState.NORMAL, BubbleType.BASE, transform, null, null);
            tempExplosion.gameObject.SetActive(true);
        }

        /// <summary>
        /// Leaving the screen only ends the turn; Die is not called here.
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
