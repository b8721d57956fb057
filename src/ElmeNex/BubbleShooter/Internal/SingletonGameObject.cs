using UnityEngine;

namespace ElmeNex.BubbleShooter.Internal
{
    /// <summary>
    /// The bubble shooter's name for the framework singleton; it shares its instance with
    /// com.CYNORIX.GameManagerFramework.SingletonGameObject of the same type.
    /// </summary>
    public class SingletonGameObject<T> : com.CYNORIX.GameManagerFramework.SingletonGameObject<T> where T : MonoBehaviour
    {
    }
}
