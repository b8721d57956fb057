namespace ElmeNex.BubbleShooter
{
    // The numbers of these enums are stored in level files (gameConditions), so keep the order.

    /// <summary>
    /// Whether meeting a condition wins or loses the level.
    /// </summary>
    public enum BubbleGameConditionType {WIN, LOSE};

    /// <summary>
    /// What a condition measures. The level editor cycles through them in this order.
    /// </summary>
    public enum BubbleGameConditionMode
    {
        BUBBLES_IN_SCENE,
        MATCHED_BUBBLES,
        ORPHAN_BUBBLES,
        MATCHED_AND_ORPHAN_BUBBLES,
        MATCHES,
        SCORE,
        EMPTY_WIN_PIVOTS,
        BULLETS,
        TIME
    }

    /// <summary>
    /// How the measured value is compared with the condition's number.
    /// </summary>
    public enum BubbleGameConditionOperator
    {
        DIFFERENT,
        EQUAL_OR_LESSTHAN,
        EQUAL_OR_MORETHAN,
        EQUALS,
        LESSTHAN,
        MORETHAN
    }
}
