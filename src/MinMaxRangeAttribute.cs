using UnityEngine;

/// <summary>
/// Limits a Vector2 range field (x = min, y = max) to the given bounds.
/// </summary>
public class MinMaxRangeAttribute : PropertyAttribute
{
    public float min;
    public float max;

    public MinMaxRangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
