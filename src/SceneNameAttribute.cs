using UnityEngine;

/// <summary>
/// Marks a string field that holds a scene name.
/// </summary>
public class SceneNameAttribute : PropertyAttribute
{
}
