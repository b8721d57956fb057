namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Marks what can take part in a bubble collision, a bubble or a bullet (BSCollisionDataEvent).
    /// Nothing is called through it.
    /// </summary>
    public interface IBubble
    {
    }
}
