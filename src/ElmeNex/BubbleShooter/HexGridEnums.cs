namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Kind of a cell: NORMAL, an anchor that keeps bubbles from falling (SPECIAL_PIVOT), an
    /// anchor the player must clear (OBJECTIVE_PIVOT), or a cell no bubble may take (BLOCKED).
    /// </summary>
    public enum BSHexCoordType {NORMAL, SPECIAL_PIVOT, OBJECTIVE_PIVOT, BLOCKED};

    /// <summary>
    /// Type of a special holder in the level data. The numbers are stored in level files, so keep
    /// the order.
    /// </summary>
    public enum HexHolderType {SPECIALPIVOT, OBJECTIVEPIVOT, BLOCKED};

    /// <summary>
    /// A wall either reflects the bullet or stops it so it sticks there. The numbers are stored in
    /// level files, so keep the order.
    /// </summary>
    public enum BShooterWallType {BOUNCER, STICKY};

    /// <summary>
    /// How a grid moves inside the displacement limits. The numbers are stored in level files, so
    /// keep the order.
    /// </summary>
    public enum HexGridDisplacementMode {NONE, DOWNWARDS, UPWARDS};

    /// <summary>
    /// A main grid moves by itself; a child grid is pinned to its parent grid.
    /// </summary>
    public enum HexGridDisplacementType {MAIN_HEXGRID, CHILD_HEXGRID};

    /// <summary>
    /// Inspector field type of HexGrid.type; no value is used by code.
    /// </summary>
    public enum HexGridType {};
}
