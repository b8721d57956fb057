/*
 * Turns the object every frame to face the same way the camera faces, using Camera.main when
 * allowed and no camera is set, then adds extraAngle to the resulting rotation.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Camera m_Camera;
    public Vector3 extraAngle;

    public bool UseCameraMainAsDefault = true;

    protected virtual void Start ()
    {
    }

    void Update ()
    {
        if (UseCameraMainAsDefault && m_Camera == null)
        {
            m_Camera = Camera.main;
        }

        if (m_Camera != null)
        {
            transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back,
                             m_Camera.transform.rotation * Vector3.up);
            transform.eulerAngles += extraAngle;
        }
    }
}
