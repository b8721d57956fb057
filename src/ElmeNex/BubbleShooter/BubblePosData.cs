namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// A cell of a given grid. Two are equal when they name the same grid and the same q and r,
    /// whatever bubble sits there now.
    /// </summary>
    public class BubblePosData
    {
        public HexGrid hexGrid;
        public BSHexCoord hexCoord;

        public BubblePosData()
        {
        }

        public BubblePosData(HexGrid hexGrid, BSHexCoord hexCoord)
        {
            this.hexGrid = hexGrid;
            this.hexCoord = hexCoord;
        }

        public override bool Equals(object obj)
        {
            BubblePosData other = obj as BubblePosData;
            return other != null && ReferenceEquals(hexGrid, other.hexGrid) && hexCoord.Equals(other.hexCoord);
        }

        public override int GetHashCode()
        {
            return hexCoord.GetHashCode();
        }
    }
}
