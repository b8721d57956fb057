using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Something that scores as a bubble and tells when it dies (bubbles and the win-party
    /// explosions): the conditions manager reads its type and state and shows its points where it
    /// is when OnDie is called.
    /// </summary>
    public interface IDie
    {
        BubbleType GetType();
        BubbleState bubbleState { get; }
        Vector3 GetPosition();
        OnDieCallback OnDie { get; set; }
    }
}
