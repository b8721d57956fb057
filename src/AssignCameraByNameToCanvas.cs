/*
 * On Awake, finds the scene object named by cameraName and makes its Camera this canvas's
 * worldCamera.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssignCameraByNameToCanvas : MonoBehaviour
{
    public Canvas canvas;
    public string cameraName;

    void Awake()
    {
        GameObject go = GameObject.Find(this.cameraName);
        Camera cam = go.GetComponent<Camera>();

        canvas.worldCamera = cam;
    }
}
