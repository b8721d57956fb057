/*
 * Rotates the object about axis, either at a steady rotationSpeed or from drag input. Each frame
 * InputRotation turns touch or mouse movement into dragVector, RotateElastic turns that into an
 * angle, and UpdateTimer counts brakeTimer down. Every drag sample resets brakeTimer to
 * secondsToBrake; once input stops, Brake scales the last drag by elasticityCurve as the timer
 * runs out, easing the spin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinAroundAxis : MonoBehaviour {

    public Text uiText;
    public bool rotateOnItsOwn;
    public Vector3 axis;
    public float rotationSpeed;
    public AnimationCurve elasticityCurve;

    Quaternion targetRotation;
    private Vector2 oldDragPoint;
    public Vector2 dragVector;
    public float maxAnglesPerFrame = 2;
    private Vector2 lastDragVector;

    private float brakeTimer;
    public float brakeSpeed=5;
    public float minimumDistance=2;
    public float maxDistance=5;
    public float sensibility=1f;
    public float secondsToBrake = 1;

    void Update()
    {
        uiText.text = lastDragVector.y.ToString();
        if (rotateOnItsOwn)
        {
            RotateOnItsOwn();
        }
        else
        {
            InputRotation();
            if (dragVector.magnitude > 0)
            {
                RotateElastic();
            }
        }
        UpdateTimer();
    }

    void UpdateTimer()
    {
        if(brakeTimer>0)
        {
            brakeTimer -= Time.deltaTime;
        } 
        else if(brakeTimer<0)
        {
            brakeTimer = 0;
        }
    }



    /// <summary>
    /// Touch positions are divided by screen height while mouse positions stay in pixels, so
    /// maxDistance and minimumDistance act on different units for each input.
    /// </summary>
    Vector2 NormalizeByScreen(Vector2 vec)
    {
        return vec / Screen.height;
    }

    void InputRotation()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                oldDragPoint = NormalizeByScreen(touch.position);
            }
            else if (
                touch.phase == TouchPhase.Moved ||
                touch.phase == TouchPhase.Canceled ||
                touch.phase == TouchPhase.Stationary ||
                touch.phase == TouchPhase.Ended)
            {
                dragVector = (NormalizeByScreen(touch.position) - oldDragPoint)*sensibility;
                dragVector = Vector2.ClampMagnitude(dragVector, maxDistance);
                lastDragVector = dragVector;
                oldDragPoint = NormalizeByScreen(touch.position);
                brakeTimer = secondsToBrake;

                // A stationary finger gives a zero drag, so lastDragVector becomes zero and Brake
                // leaves dragVector at zero, halting the spin.
                if (touch.phase == TouchPhase.Stationary)
                {
                    Brake();
                }
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            oldDragPoint = Input.mousePosition;
        }
        else if (
            Input.GetMouseButton(0) ||
            Input.GetMouseButtonUp(0))
        {
            Vector2 actualPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            dragVector = actualPos - oldDragPoint;
            dragVector = Vector2.ClampMagnitude(dragVector, maxDistance);
            lastDragVector = dragVector;
            oldDragPoint = actualPos;
            brakeTimer = secondsToBrake;

            // Only mouse drags use this threshold; touch drags of any size still rotate.
            if (dragVector.magnitude < minimumDistance)
            {
                dragVector = Vector2.zero;
            }
        }
        else
        {
            Brake();
        }

    }

    void Brake()
    {
        // The curve is sampled from 0 at release toward 1 as the timer empties; with
        // secondsToBrake 1 and brakeTimer 0.25 it reads the curve at 0.75.
        float ease = elasticityCurve.Evaluate((secondsToBrake-brakeTimer)/secondsToBrake);
        dragVector = lastDragVector * ease;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(Camera.main.transform.position + Camera.main.transform.forward * 1, Camera.main.transform.position + Camera.main.transform.forward * 1 + new Vector3(dragVector.x, dragVector.y, 0));
    }


    void RotateElastic()
    {
        // Only the sign of y sets direction while the full magnitude sets speed, so a purely
        // sideways drag turns negatively because Mathf.Sign(0) is 1.
        float speed = Mathf.Clamp(dragVector.magnitude, 0, maxAnglesPerFrame);
        transform.RotateAround(axis, -Mathf.Sign(dragVector.y) * speed * Time.deltaTime);
    }

    void RotateOnItsOwn()
    {
        transform.RotateAround(axis, rotationSpeed * Time.deltaTime);
    }
}
