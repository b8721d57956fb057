namespace ElmeNex.BubbleShooter
{
    public enum InputType {Mouse, Keyboard};

    public enum InputMouseType {MouseDown, MouseMove, MouseUp, MouseClick};

    /// <summary>
    /// Ordered levels: a subscription is served only while its priority is at or above the input
    /// manager's minimum, and a minimum of UI (30) or more means the UI holds the input.
    /// </summary>
    public enum InputPriority
    {
        VERY_LOW = 0,
        HIGH = 20,
        UI = 30,
        VERY_HIGH = 40
    }
}
