namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Called with the IDie that has just died.
    /// </summary>
    public delegate void OnDieCallback(IDie die);
}
