using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Works out where its grid must stand inside the displacement limits and sends it there; the
    /// grid moves in FixedUpdate and reports its arrival, which is what switches the shooters on.
    /// A grid in DOWNWARDS mode hangs from the top edge: it comes down until its lowest bubble sits
    /// on the bottom edge, but never so far that its top row drops below the top edge. UPWARDS is
    /// the mirror. Child grids never move on their own; HexGrid pins them to the main grid.
    /// </summary>
    public class HexGridDisplacementControl : BubbleShooterMonoBehaviour
    {
        public RectTransform displacementRect;
        public HexGridDisplacementType typeOfGrid;
        public HexGrid parentHexGrid;
        protected HexGrid hexGrid;
        protected Vector3[] corners = new Vector3[4];

        protected override void Awake()
        {
            base.Awake();
            hexGrid = GetComponent<HexGrid>();
        }

        /// <summary>
        /// The level's first grid is the main one.
        /// </summary>
        public void SetAsChildHexgrid()
        {
            typeOfGrid = HexGridDisplacementType.CHILD_HEXGRID;
            parentHexGrid = level.hexGrids[0];
        }

        /// <summary>
        /// At level start the grid slides from its spawn point to its place.
        /// </summary>
        public void DisplacementPositionInitial()
        {
            DisplacementPositionToTarget();
        }

        public void DisplacementPositionToTarget()
        {
            if (typeOfGrid == HexGridDisplacementType.CHILD_HEXGRID)
            {
                return;
            }
            HexGridDisplacementMode mode = hexGrid.data.displacementMode;
            if (mode == HexGridDisplacementMode.NONE)
            {
                hexGrid.SetTargetPosition(hexGrid.data.pos);
                return;
            }
            if (hexGrid.bubbles.Count == 0)
            {
                return;
            }
            // Cell centres, so a wobbling or moving bubble does not shift the result.
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (Bubble b in hexGrid.bubbles)
            {
                float y = hexGrid.nhc.GetWorldPosition(b.newHexCoord).y;
                minY = Mathf.Min(minY, y);
                maxY = Mathf.Max(maxY, y);
            }
            // Corners: 0 bottom left, 1 top left.
            displacementRect.GetWorldCorners(corners);
            float toBottom = corners[0].y - minY;
            float toTop = corners[1].y - maxY;
            float shift = mode == HexGridDisplacementMode.DOWNWARDS ? Mathf.Max(toBottom, toTop) : Mathf.Min(toBottom, toTop);
            hexGrid.SetTargetPosition(transform.position + Vector3.up * shift);
        }

        /// <summary>
        /// Level editor: a child grid may only stand on a cell of the main grid, so its bubbles line
        /// up with the main grid's.
        /// </summary>
        public Vector3 GetPositionToSnap(Vector3 wp)
        {
            NewHexCoords parentCells = parentHexGrid.nhc;
            return parentCells.GetWorldPosition(parentCells.GetHexCoordFromWorldPoint(wp));
        }
    }
}
