namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// NORMAL bubbles sit on the grid and anchor their neighbours; MATCHED and ORPHAN ones are
    /// on their way out.
    /// </summary>
    public enum BubbleState {NORMAL, MATCHED, ORPHAN};

    /// <summary>
    /// Turn events a bubble can react to; a bubble's masks combine them and are read with HasFlag.
    /// </summary>
    [System.Flags]
    public enum BubbleAdvancedTriggered
    {
        ON_DIRECT_HIT = 1,
        ON_INDIRECT_HIT = 2,
        ON_MATCH = 4,
        ON_ORPHANED = 8,
        ON_SURROUNDING_MATCHED = 16
    }

    /// <summary>
    /// Fate of the shot bubble of a focus. NONE, the default, leaves it on the grid.
    /// </summary>
    public enum BubbleAdvancedTriggeredResult {NONE, BECOME_MATCHED, BECOME_ORPHAN};

    /// <summary>
    /// A focus is started by a shot (BULLET) or by game code on a cell (CUSTOM).
    /// </summary>
    public enum FocusDataType {BULLET, CUSTOM};
}
