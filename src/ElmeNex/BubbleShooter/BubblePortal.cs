using System.Collections;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Bubble that catches a bullet and moves it to the portal whose bubbleId equals
    /// exitBubblePortalId, keeping the bullet's rotation.
    /// </summary>
    public class BubblePortal : Bubble
    {
        /// <summary>
        /// For feedack only
        /// </summary>
        public BubbleExplosionFX portalIn;
        /// <summary>
        /// For feedack only
        /// </summary>
        public BubbleExplosionFX portalOut;

        public float portalTime = 1;

        public int exitBubblePortalId;

        private BubbleBullet bullet;

        public BubblePortal()
        {
        }

        /// <summary>
        /// Searches every hex grid of the level for a BubblePortal other than this one with the
        /// given bubbleId; returns null when none exists.
        /// </summary>
        protected BubblePortal FindOtherPortal(int pId)
        {
            HexGrid grid = null;
            for (int j = 0; j < level.hexGrids.Count; j++)
            {
                grid = level.hexGrids[j];
				List<Bubble> bubbles = grid.nhc.bubbles;
                using (var it = bubbles.GetEnumerator())
                {
                    while (it.MoveNext())
                    {
                        if (it.Current is BubblePortal &&
                            it.Current != this)
                        {
                            var portal = it.Current as BubblePortal;

                            if (portal.bubbleId == pId)
                            {
                                return portal;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public override void CollidedWithBulletNoTurn(BubbleBullet b, RaycastHit2D rh)
        {
            // A second bullet reached this portal while one is still in transit: the stored one
            // ends its shot and dies before the new one is taken.
            if (bullet != null)
            {
                var portal = FindOtherPortal(exitBubblePortalId);
                // Re-enables the exit collider that the stopped coroutine would otherwise leave
                // disabled.
                portal.GetComponent<Collider2D>().enabled = true;
                // Stopping by name only works because the coroutine was started with the same
                // string.
                StopCoroutine("doPortalThingProccess");
                //finish shoot
                main.HandleShootEnded(newShootersManager.currentShooter, null, rh);
                collisionsHandler.CheckGamePostConditions();
                bullet.Die();
                bullet = null;
            }
            base.CollidedWithBulletNoTurn(b, rh);
            //turn the bullet and go to the other portal since it doesn't collide with any bubbles
            FindOtherPortal(exitBubblePortalId);
            Debug.Log("collided with portal");
            bullet = b;
            DoPortalThing();
        }

        /// <summary>
        /// Shows feedback effects in the portals for a while
        /// </summary>
        protected void DoPortalThing()
        {
            StartCoroutine("doPortalThingProccess");
        }

        /// <summary>
        /// Holds the bullet hidden on the exit portal for portalTime seconds, then waits until it
        /// has left both that portal's collider and three times its radius before re-enabling both
        /// colliders.
        /// </summary>
        protected IEnumerator doPortalThingProccess()
        {
            var exitPortal = FindOtherPortal(exitBubblePortalId);
			main.OnBubbleEnterPortal.Invoke(bullet);
            // Both colliders are off so the hidden bullet does not hit either portal again during
            // transit.
            exitPortal.GetComponent<Collider2D>().enabled = false;
            GetComponent<Collider2D>().enabled = false;
            //portal effect disabling bullet renderer
            Quaternion bRot = bullet.transform.rotation;
            Vector3 pos = exitPortal.transform.position;
            //to avoid overlapping with other bullets and colliding
            bullet.setPosition(pos);
            //finally we proceed to the FX
            if (portalIn != null)
            {
                Instantiate(portalIn, transform.position, Quaternion.identity);
            }

            // Example: portalTime 1 at Time.time 10 keeps the bullet hidden until 11.
            float endTime = Time.time + portalTime;
            bullet.setVisible( false);
            //PortalFXmove the bullet to the portal 
            //during the portal time
            while (Time.time < endTime)
            {
                pos = exitPortal.transform.position;
                yield return new WaitForEndOfFrame();
                // The bullet can be cleared by another hit during any yield, so each resume checks
                // it again.
                if (bullet != null)
                {
                    bullet.setPosition(pos);
                    //so the portal doesn't move the bullet to the chosen direction
                    bullet.transform.rotation = bRot;
                }
            }
            // Stays 0 if the bullet is gone, which makes the distance test below never hold.
            float oldRadius=0;
            if (bullet != null)
            {
                //bullet feedback over
                oldRadius = bullet.circleVirtualRadius;
                //bullet to exit in the middle of the portal
                pos = exitPortal.transform.position;
                bullet.setPosition(pos);
                //so the portal out doesn't move the bullet to the chosen direction
                bullet.transform.rotation = bRot;
                bullet.setVisible( true);
                
				// The shrunk radius lets the overlap test below report the exit portal less often
				// while the bullet is still close to it.
				main.OnBubbleExitPortal.Invoke(bullet);
                //to be able to exit bullet after all needed collision checks
                bullet.circleVirtualRadius /= 1.5f;
                //to avoid overlapping bullet and portal
                //end of PortalFX
            }
            var overlaps = new Collider2D[8];
            var n = 0;
            var check = false;
            var dist = 0f;
            
            // Runs at least one frame and ends when the bullet is gone, or neither overlaps the
            // exit collider nor lies within 3 * oldRadius of its centre.
            do
            {

                yield return new WaitForEndOfFrame();
                check = false;
                if (bullet == null)
                {
                    check = true;
                }
                else
                {
                    check = true;

                    // At most 8 colliders are reported; others past that are not checked.
                    n = Physics2D.OverlapCircleNonAlloc(bullet.transform.position, bullet.circleVirtualRadius, overlaps);

                    for (var i = 0; i < n; i++)
                    {
                        if (overlaps[i] == exitPortal.GetComponent<Collider2D>())

                        {
                            check = false;
                            break;
                        }
                    }
                    if (check)
                    {
                    dist=Vector2.Distance(bullet.transform.position, exitPortal.transform.position);
			               
				    	// Example: oldRadius 0.5 keeps waiting while the bullet is within 1.5
				    	// units of the exit portal.
				    	if(dist< oldRadius * 3)
    				        {

                            check = false;
                        }
                    }
                }


                //wait until we don't have collisions
            } while (!check);

            if (bullet != null)
            {
                // Puts back the radius divided by 1.5 above.
                bullet.circleVirtualRadius = oldRadius;
            }


            exitPortal.GetComponent<Collider2D>().enabled = true;
            GetComponent<Collider2D>().enabled = true;
            bullet = null;
            //PortalFXokay portal out, you can shoot again
            //in this case we put bullet out
            if (portalOut != null)
            {
                Instantiate(portalOut, pos, Quaternion.identity);
            }
            yield break;
        }

        /// <summary>
        /// When this portal is matched or orphaned, the exit portal is pooled too, unless no other
        /// portal carries this one's id or the exit portal is already matched or orphaned.
        /// </summary>
        public override void SendToPool(bool updateData, bool updateNhc)
        {
           
            var portal = FindOtherPortal(bubbleId);
            if (portal == null)
            {
                //this portal has died so should other
                //if it hasn't died as destructor bullet or bubble
                var exitPortal = FindOtherPortal(exitBubblePortalId);
                if ((bubbleState == BubbleState.ORPHAN ||
                     bubbleState == BubbleState.MATCHED))
                {
                    exitPortal = FindOtherPortal(exitBubblePortalId);
                    while (exitPortal != null &&
                           (exitPortal.bubbleState != BubbleState.MATCHED &&
                            exitPortal.bubbleState != BubbleState.ORPHAN))
                    {
                        // The pooled portal is no longer found on the next search, so the loop
                        // ends once its pair is gone.
                        exitPortal.SendToPool(updateData, updateNhc);
                        exitPortal = null;
                        exitPortal = FindOtherPortal(exitBubblePortalId);
                    }
                }
            }
            base.SendToPool(updateData, updateNhc);
        }

        public override void ProccessLaserSightCollision(ref List<BounceData> bounceDatas,
            ref Vector3 vpos, float timeFromShoot, float distance)
        {
            var portalExit = FindOtherPortal(exitBubblePortalId);
            // The aim line records a bounce here and continues from the exit portal's position.
            bounceDatas.Add(new BounceData(vpos, timeFromShoot, distance,true));
            vpos = portalExit.transform.position;
        }

        /// <summary>
        /// Portals never let another bubble overlap them, whatever the id.
        /// </summary>
        public override bool CanBeOverlapped(int overlapId)
        {
            return false;
        }
    }
}
