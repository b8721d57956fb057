/*
 * Handles the aftermath of a bullet collision: it checks every hex grid against its limits, runs
 * the game condition checks in a fixed order, returns bubbles to their pool and animates a ripple
 * outward through the bubbles around the hit. The ripple is built from HexLayer layers up to the
 * configured depth, and each bubble is pushed away from its parent in the layer tree by an amount
 * that shrinks with depth. Teardown stops this component's coroutines before the base class cleans
 * up.
 */
using System.Collections.Generic;
using Settworks.Hexagons;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    public class BShooterCollisionsHandler : BubbleShooterMonoBehaviour
    {
        public OrphansSetup OrphansSetup = new OrphansSetup();

        public BubbleBullet collidingBullet;
        public BShooterColliderBase collidingObject;
        public RaycastHit2D raycastHit2d;
        protected float acummulatedTime = 0;
        public bool InProcess = false;
        public int processCount = 0;

        protected bool ready = true;

        public bool DoCheckDisplacement()
        {
            bool displaced = false;
            // Every grid is checked with no early exit, so each CheckHexGridLimits call runs even
            // after one has returned true.
            for( int t = 0; t < level.hexGrids.Count; t++ )
            {
                if( level.hexGrids[ t ].CheckHexGridLimits() )
                {
                    displaced = true;
                }
            }
            return displaced;
        }

        public void CheckGamePostConditions()
        {
            // The order is fixed: empty pivots first, then post conditions, then FinishRules.
            gameConditionsManager.CheckEmptyPivots();
            gameConditionsManager.CheckPostConditions();
            gameConditionsManager.FinishRules();
        }

        protected void DestroyBubble( Bubble b )
        {
            b.SendToPool( true );
        }

        public override void PrepareForDestroyCurrentGame()
        {
            StopAllCoroutines();
            base.PrepareForDestroyCurrentGame();
        }

        /// <summary>Starts the collosion process, for a bubble that has just colided with another ones</summary>
        /// <param name="hg">Hexgrid desired</param>
        /// <param name="origin">Collided bubble</param>
        /// <param name="direction">The direction into the collision happend</param>
        public void bubbleCollisionMovement( HexGrid hg, Bubble origin, Vector2 direction )
        {
            // Without a grid there is nothing to animate, so the call only logs a warning.
            if( hg == null )
            {
                Debug.LogWarning( "hexgrid null" );
                return;
            }
            // Converts the incoming direction from the grid's local space to world space before it
            // is used as a fallback.
            direction = hg.transform.TransformDirection( direction );
            Parents p = new Parents();
            // BuildLayers fills p with each bubble's parent in the layer tree, up to
            // AnimationDepth layers out from origin.
            List<HexLayer> hLayers = HexLayer.BuildLayers( structureProvider, hg, origin, p, bShooterData.AnimationDepth );
            for( int i = 0; i < hLayers.Count; i++ )
            {
                HexLayer layer = hLayers[ i ];
                for( int j = 0; j < layer.Holders.Count; j++ )
                {
                    Color _color = Color.white;
                    float st = ( layer.Depth / ( float ) hLayers.Count );
                    _color.r = st;
                    _color.g = st;
                    _color.b = st;
                    Bubble cb = layer.Holders[ j ];
                    // Bubbles with a parent are pushed away from that parent; a live bubble
                    // without one is pushed away from its grid's centre.
                    bool contains = p.dictionary.ContainsKey( cb ) && p.dictionary[ cb ] != null;
                    if( contains )
                    {
                        Bubble parent = p.dictionary[ layer.Holders[ j ] ];
                        direction = cb.transform.position - parent.transform.position;
                    }
                    else if( !cb.isDead )
                    {
                        // A dead bubble without a parent keeps whatever direction the previous
                        // bubble used, or the transformed input for the first one.
                        direction = cb.transform.position - cb.hexGrid.transform.position;
                    }
                    cb.AnimationCurveOnCollide = bShooterData.AnimationCurveOnCollide;
                    cb.AnimationDirection = direction.normalized;
                    // With 3 layers, depth 1, DistancePerLayer 0.1 and ExtraIntensityToMainLayer
                    // 2, a bubble with a parent gets (3 - 1) * 0.1 = 0.2 and one without gets (3 -
                    // 1 + 2) * 0.1 = 0.4.
                    cb.AnimationIntensity = ( contains ? ( hLayers.Count - layer.Depth ) : ( hLayers.Count - layer.Depth + bShooterData.ExtraIntensityToMainLayer ) ) * bShooterData.DistancePerLayer;
                    cb.AnimationMaxTime = bShooterData.AnimationMaxTime;
                    cb.StartCollisionMove();
                }
            }
        }

        private void Update()
        {
            if( Input.GetKeyUp( KeyCode.KeypadMinus ) )
            {
                // Releasing keypad minus slows the game to 5% speed.
                Time.timeScale = 0.05f;
            }
        }

    }
}
