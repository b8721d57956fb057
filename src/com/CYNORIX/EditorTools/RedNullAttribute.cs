using UnityEngine;

namespace com.CYNORIX.EditorTools
{
    /// <summary>
    /// Marks a field that must be set in the inspector.
    /// </summary>
    public class RedNullAttribute : PropertyAttribute
    {
    }
}
