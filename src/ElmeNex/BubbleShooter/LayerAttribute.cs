using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Marks an int field that holds a layer index.
    /// </summary>
    public class LayerAttribute : PropertyAttribute
    {
    }
}
