/*
 * Applies the chosen transparency sort mode to a camera once at start, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraTransparencySortMode : MonoBehaviour
{
    void Start()
    {
        // An unassigned camera falls back to this object's own; if none exists, nothing changes.
        if (camera == null)
            camera = GetComponent<Camera>();
        if (camera != null)
            camera.transparencySortMode = transparencySortMode;
    }

    public Camera camera;
    public TransparencySortMode transparencySortMode;
}
