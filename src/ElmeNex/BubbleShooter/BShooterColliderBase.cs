using System.Collections.Generic;
using Settworks.Hexagons;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Base Class for every collidere recieved from the bubble bullet raycast.
    /// I is base for HexGrid and HexGridBorder, but conceptualy can be used by any other structure that need to halt the bullet's progress.
    /// </summary>
    public class BShooterColliderBase: BubbleShooterMonoBehaviour
    {
        protected HexGrid _hexGrid;
        public bool IsSolidToBullet = true;
        /// <summary>
        /// Cached from the grid's transform when the grid is set; stays the default matrix while no
        /// grid is assigned.
        /// </summary>
        protected Matrix4x4 localToWorldMatrix = new Matrix4x4();
        public bool DoTriggerTurnProccess = true;


        public HexGrid hexGrid
        {
            get
            {
                return _hexGrid;
            }
        }

        public virtual void SetHexGrid( HexGrid hg )
        {
            _hexGrid = hg;
            if( _hexGrid != null )
            {
                // Cached at assignment time, so later moves of the grid transform are not
                // reflected until SetHexGrid is called again.
                localToWorldMatrix = _hexGrid.nhc.transform.localToWorldMatrix;
            }
        }

        /// <summary>
        /// Turns need to be processed when bullet collide with objects that are solid to bubbleller,
        ///  BorderCollider is one example of that. Other objects that are trespassable should return false.
        /// </summary>
        public virtual bool TriggerTurnProccess
        {
            get
            {
                return DoTriggerTurnProccess;
            }
        }

        public virtual void ProccessLaserSightCollision( ref List<BounceData> bounceDatas, ref Vector3 vpos, float timeFromShoot, float distance )
        {
        }

        /// <summary>
        /// Picks the empty cell within 1.5 of the bullet near the hit point; if none is found,
        /// falls back to the cell under the bullet itself, which may be occupied.
        /// </summary>
        public virtual BSHexCoord GetBulletToBubblePosition( BubbleBullet b, BShooterColliderBase collided, Vector3 worldCollisionPoint )
        {
            BSHexCoord hc = hexGrid.nhc.GetHexCoordFromWorldPoint( worldCollisionPoint );
            BSHexCoord emptyTest;
            emptyTest = new BSHexCoord();
            bool found = hexGrid.nhc.GetClosestEmpty( hc, b.transform.position, 1.5f, out emptyTest );
            if( !found )
            {
                Vector3 pos = b.transform.position;
                emptyTest = hexGrid.nhc.GetHexCoordFromWorldPoint( pos );
            }
            return emptyTest;
        }

        public virtual void CollidedWithBulletNoTurn( BubbleBullet b, RaycastHit2D rh )
        {
        }


    }
}
