/*
 * Tilts the object left or right toward fixed targets set in Awake, driven by the gyro attitude's
 * z angle measured against a constant 90, and eases back to its starting forward otherwise.
 */
using UnityEngine;

public class TiltWithAccelerometer : MonoBehaviour 
{
	public float maxAngle=10;
	
	public float rotationSpeed=5;
	public float initialY;
	public float initialGyroY;
	public bool showGizmos=true;
	
	private Vector3 tiltLookRight, tiltLookLeft, initialForward;
	public Vector3 gyroCoords;
    public float diffy;
	// Use this for initialization
	void Awake () 
	{
		Input.gyro.enabled=true;
		initialY=transform.rotation.eulerAngles.y;
		initialGyroY = 90f;
		gyroCoords = Input.gyro.attitude.eulerAngles;
		initialForward=transform.forward;
		// Mathf.Deg2Rad converts degrees to radians, since RotateTowards takes radians. Both targets
		// are fixed at wake from the starting orientation.
		tiltLookLeft=Vector3.RotateTowards(transform.forward, -transform.right, Mathf.Deg2Rad*maxAngle, 1);
		tiltLookRight=Vector3.RotateTowards(transform.forward, transform.right, Mathf.Deg2Rad*maxAngle, 1);
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color=Color.green;
		Gizmos.DrawLine(transform.position, transform.position+tiltLookLeft);
		Gizmos.DrawLine(transform.position, transform.position+tiltLookRight);
	}
	
	// Update is called once per frame
	void Update () 
	{
        gyroCoords = Input.gyro.attitude.eulerAngles;
        Quaternion gyroquat = Input.gyro.attitude;
        
        // The z Euler angle lies in 0 to 360, so diffy ranges from just above -270 up to 90.
        diffy = (initialGyroY - gyroquat.eulerAngles.z);
        Quaternion rot;
        float baseCorrector = 50;
        
        float diffAbsy = Mathf.Abs(diffy);
        // Between 20 and 90 degrees off it tilts; at or below 20, and at or beyond 90, it returns
        // to initialForward at 4 degrees per second.
        if(diffAbsy>20 && diffAbsy<90)
        {
	        if(diffy>0)
	        {        
	            rot = Quaternion.LookRotation(tiltLookRight, transform.up);
	        }
	        else
	        {        
	            rot = Quaternion.LookRotation(tiltLookLeft, transform.up);
	        }
	        // The blend grows with the offset: diffy 50 at 0.02 s per frame gives a lerp factor of
	        // 0.02.
	        transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * Mathf.Abs(diffy) /baseCorrector);
	    }
	    else
	    {
            rot = Quaternion.LookRotation(initialForward, transform.up);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, 4 * Time.deltaTime);
	    }
	}
}
