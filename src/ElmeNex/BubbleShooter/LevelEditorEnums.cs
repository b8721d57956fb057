namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// What a touch edits in the level editor.
    /// </summary>
    public enum BShooterLevelEditorMode {BUBBLES, HEXHOLDERS, HEXGRIDS, WALLS};

    /// <summary>
    /// In HEXHOLDERS mode: toggle blocked cells, anchors or objective anchors, or set a corner of
    /// the displacement limits.
    /// </summary>
    public enum BShooterLevelEditorHoldersMode {HOLDERS, PIVOTS, SET_BOTTOMRIGHT, SET_TOPLEFT, OBJECTIVE_PIVOTS};
}
