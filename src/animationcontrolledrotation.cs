/*
 * Spins the object around its local Z axis, ramping speed up along easeIn and down along easeOut,
 * both scaled by maxSpeed and sampled at the seconds elapsed since StartToRotate or StartToBrake.
 */
using UnityEngine;

public class AnimationControlledRotation : MonoBehaviour
{
    public AnimationCurve easeIn;
    public AnimationCurve easeOut;
    public float maxSpeed;
    public float currentSpeed;
    public bool rotate;

    public float curveIndex;

    void Update()
    {
        if (rotate)
        {
            Rotate();
        } else if(currentSpeed > 0)
        {
            Brake();
        }
    }

    void Rotate()
    {
        // Sampling stops once speed reaches maxSpeed; e.g. easeIn(0.5) = 0.6 with maxSpeed 360
        // gives 216 degrees per second.
        if (currentSpeed < maxSpeed)
        {
            float acceleration = easeIn.Evaluate(curveIndex);
            acceleration = acceleration * maxSpeed;
            curveIndex += Time.deltaTime;
            currentSpeed = acceleration;
        }

        transform.Rotate(new Vector3(0, 0, currentSpeed * Time.deltaTime));
    }

    void Brake()
    {
        if (currentSpeed > 0)
        {
            float brake = easeOut.Evaluate(curveIndex);
            brake = brake * maxSpeed;
            curveIndex += Time.deltaTime;
            currentSpeed = brake;
        }

        transform.Rotate(new Vector3(0, 0, currentSpeed * Time.deltaTime));
    }

    public void StartToRotate()
    {
        curveIndex = 0;
        rotate = true;
    }

    public void StartToBrake()
    {
        rotate = false;
        // Restarting at zero makes braking follow easeOut from its start.
        curveIndex = 0;
    }

}
