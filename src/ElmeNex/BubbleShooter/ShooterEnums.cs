namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// What a shooter's bullet does when it leaves the screen.
    /// </summary>
    public enum BSShooterExitScreenAction {DESTROY};

    /// <summary>
    /// Side of the shooter where the current touch began; NOT_SET until the touch moves far
    /// enough from the shooter.
    /// </summary>
    public enum BSShooterTouchHemisfere {NOT_SET, TOP, BOTTOM};
}
