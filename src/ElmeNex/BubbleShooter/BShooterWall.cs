/*
 * A wall inside a hex grid. When runtimeBlockedHexHoldersScan is on, it marks the grid cells under
 * its 2D collider as BLOCKED dynamic special pivots and records them in affectedHexHolders. A
 * rescan or OnDestroy releases those cells, except any that another wall of the same grid still
 * covers. data mirrors the transform and type as set through the SetInitial and ChangeType
 * methods, and InitializeWall rebuilds the transform from it. Only STICKY walls trigger the turn
 * process when a bullet hits them.
 */
using System.Collections.Generic;
using UnityEngine;
using Settworks.Hexagons;
using ElmeNex.BubbleShooter.Internal;
namespace ElmeNex.BubbleShooter
{
    public class BShooterWall : BShooterColliderBase
    {
        /// <summary>
        /// When false, UpdateBlockedHolders does nothing and no cells are blocked.
        /// </summary>
        public bool runtimeBlockedHexHoldersScan;
        public BShooterWallType type;
        public bool visualActive;
        [SerializeField]
        private MeshRenderer editorModeGizmo;
        /// <summary>
        /// Cells this wall currently covers; other walls of the grid read this list in
        /// UnblockAffected.
        /// </summary>
        public List<BSHexCoord> affectedHexHolders = new List<BSHexCoord>();
        public GameObject visualGameObject;

        /// <summary>
        /// Source of size and rotation for InitializeWall, kept in step with the transform by the
        /// setter methods.
        /// </summary>
        public WallData data;

        public override bool TriggerTurnProccess
        {
            get
            {
                return type == BShooterWallType.STICKY;
            }
        }

        #region original methods
        /// <summary>
        /// Gizmo visibility follows the grid's last gizmo setting before the transform is rebuilt
        /// and the cells are scanned.
        /// </summary>
        public void Initialize()
        {
            ShowEditingVisuals();
            InitializeWall();
        }

        /// <summary>
        /// Scale z is fixed at 1, so only the x and y of data.size take effect.
        /// </summary>
        protected void InitializeWall()
        {
            if(visualGameObject != null) visualGameObject.SetActive(visualActive);
            transform.localScale = new Vector3(data.size.x, data.size.y, 1);
            transform.localEulerAngles = new Vector3(data.rotation.x, data.rotation.y, data.rotation.z);
            UpdateBlockedHolders();
        }


        public void UpdateBlockedHolders()
        {
            if (runtimeBlockedHexHoldersScan)
            {
                if (hexGrid != null)
                {
                    SetBlocked();
                }
            }
        }

        /// <summary>
        /// Clears this wall's previous cells first. It then samples points inside the collider's
        /// axis-aligned bounds, stepping by checkZoneRadio and staying at least that far from each
        /// edge. Example: bounds x from 0 to 10 with radius 2 give x samples 2, 4 and 6, since 8 is
        /// not below 10 - 2. A wall no wider than twice the radius gets no samples and blocks
        /// nothing. Each sampled cell is recorded only once.
        /// </summary>
        protected void SetBlocked()
        {
            UnblockAffected();
            Vector2 topLeft = new Vector2(GetComponent<Collider2D>().bounds.center.x - GetComponent<Collider2D>().bounds.extents.x, GetComponent<Collider2D>().bounds.center.y + GetComponent<Collider2D>().bounds.extents.y);
            Vector2 bottomRight = new Vector2(GetComponent<Collider2D>().bounds.center.x + GetComponent<Collider2D>().bounds.extents.x, GetComponent<Collider2D>().bounds.center.y - GetComponent<Collider2D>().bounds.extents.y);
            for (float i = topLeft.x + main.bShooterData.checkZoneRadio; i < bottomRight.x - main.bShooterData.checkZoneRadio; i += main.bShooterData.checkZoneRadio)
            {
                for (float j = bottomRight.y + main.bShooterData.checkZoneRadio; j < topLeft.y - main.bShooterData.checkZoneRadio; j += main.bShooterData.checkZoneRadio)
                {
                    BSHexCoord hc = hexGrid.nhc.GetHexCoordFromWorldPoint(new Vector3(i, j));
                    if (!BSHexCoord.CheckIfExistInList(affectedHexHolders, hc))
                    {
                        // A cell that already has a special pivot is still listed as affected.
                        if (!BSHexCoord.CheckIfExistInList(hexGrid.nhc.specialPivots, hc))
                        {
                            hexGrid.nhc.AddDynamicSpecialPivot(hc, BSHexCoordType.BLOCKED);
                        }
                        affectedHexHolders.Add(hc);
                    }
                }
            }
        }

        /// <summary>
        /// Needs hexGrid assigned whenever a gizmo renderer is set.
        /// </summary>
        public void ShowEditingVisuals()
        {
            if(editorModeGizmo != null) editorModeGizmo.enabled = hexGrid.lastGizmosEnabledValue;
        }
        #endregion original methods

        public void SetInitialPos(Vector2 pos)
        {
            transform.localPosition = pos;
            data.pos = pos;
        }

        public void SetInitialSize(Vector2 size)
        {
            transform.localScale = size;
            data.size = size;
        }
        /// <summary>
        /// Rotation is stored around z only, replacing any x or y rotation with zero.
        /// </summary>
        public void SetInitialRotation(float a)
        {
            transform.localEulerAngles = new Vector3(0, 0, a);
            data.rotation = new Vector3(0, 0, a);
        }
        /// <summary>
        /// DoTriggerTurnProccess picks up the new type on the next Update.
        /// </summary>
        public void ChangeType(BShooterWallType t)
        {
            type = t;
            data.type = t;
        }

        /// <summary>
        /// The list is emptied afterwards, so a second call releases nothing.
        /// </summary>
        protected void UnblockAffected()
        {
            if (affectedHexHolders.Count > 0)
            {
                for (int i = 0; i < affectedHexHolders.Count; i++)
                {
                    BSHexCoord hc = affectedHexHolders[i];
                    // A cell another wall of the grid also covers stays blocked for that wall.
                    if (!hexGrid.walls.Exists(w => w != this && BSHexCoord.CheckIfExistInList(w.affectedHexHolders, hc)))
                    {
                        hexGrid.nhc.DestroyDynamicSpecialPivot(hc);
                    }
                }
                affectedHexHolders.Clear();
            }
        }

        /// <summary>
        /// Cells are released after the base teardown has run.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnblockAffected();
        }

        /// <summary>
        /// Recomputed every frame, so a type change, including one made directly on the public
        /// field, takes effect within a frame.
        /// </summary>
        void Update()
        {
            DoTriggerTurnProccess = type == BShooterWallType.STICKY;
        }
    }
}
