namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// A PopUpsManager starts IDLE.
    /// </summary>
    public enum PopUpsManagerState
    {
        IDLE,
        OPENING,
        CLOSING
    }

    public enum PopUpActionType
    {
        OPEN,
        CLOSE
    }

    /// <summary>
    /// What a pop-up layer does to the buttons of the layer below it: DISABLED turns them off,
    /// ENABLED turns them on.
    /// </summary>
    public enum PopUpBlock
    {
        DISABLED,
        ENABLED
    }
}
