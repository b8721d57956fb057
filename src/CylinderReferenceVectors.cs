/*
 * Holds two arcs in the YZ plane that the map pieces read: a visibility arc and a sky arc. Each
 * bound is rebuilt every frame, in the editor too, by rotating a base vector about X by an
 * inspector angle. SetAsMirrorY places a loaded piece one piece-arc away from its neighbour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CylinderReferenceVectors : MonoBehaviour {
   	 /// <summary>
   	 /// This field, not the component's own transform, is the origin of the debug lines; Awake
   	 /// points it at the CylinderInitializer.
   	 /// </summary>
   	 public Transform transform;
    	public bool debug;

    	[HideInInspector]
   	 public Vector3 forwardVector = Vector3.zero;

    	[HideInInspector]
    	public Vector3 backwardVector = Vector3.zero;

    	[HideInInspector]
    	public Vector3 SkyForwardVector = Vector3.zero;

    	[HideInInspector]
    	public Vector3 SkyBackwardVector = Vector3.zero;

    	public float OffsetAngleVisibilityBackward;
    	public float OffsetAngleVisibilityForward;
    	public float OffsetAngleSkyBack;
    	public float OffsetAngleSkyForward;

    	void Awake()
    	{
        		transform = FindObjectOfType<CylinderInitializer>().transform;
    	}

    	/// <summary>
    	/// Rotates toRotateVector by Angle degrees about referenceVector.
    	/// </summary>
    	public static Vector3 GetRotatedVector(float Angle, Vector3 referenceVector, Vector3 toRotateVector)
    	{
        		return Quaternion.AngleAxis(Angle, referenceVector) * toRotateVector;
    	}

    	public static void SetAsMirrorY(float sign, Transform referenceNode, Transform nodeToTransform)
    	{
        		// sign is ±1 and picks the direction, and PieceSize*360 is the arc of one whole
        		// piece.
        		float destAngle = sign * FindObjectOfType<CylinderInitializer>().PieceSize * 360;
        		nodeToTransform.position = referenceNode.position;
        		nodeToTransform.up = Quaternion.AngleAxis(destAngle, Vector3.right) * referenceNode.up;
        		// The parent is assigned after the world pose is set, and the default parent
        		// setter keeps that world pose.
        		nodeToTransform.parent = referenceNode.parent;
    	}

    	void Update()
    	{
        		// With zero offsets, forward is +Y and backward is -Z, so the arc spans a quarter
        		// turn.
        		forwardVector = GetRotatedVector(OffsetAngleVisibilityForward, Vector3.right, Vector3.up);
        		backwardVector = GetRotatedVector(OffsetAngleVisibilityBackward, Vector3.right, -Vector3.forward);

        		SkyForwardVector = GetRotatedVector(OffsetAngleSkyForward, Vector3.right, Vector3.up);
        		SkyBackwardVector = GetRotatedVector(OffsetAngleSkyBack, Vector3.right, -Vector3.forward);

        		if (debug)
        		{
            			Debug.DrawLine(transform.position, transform.position + 14f * forwardVector, Color.blue);
            			Debug.DrawLine(transform.position, transform.position + 14f * backwardVector, Color.red);
          
           			Debug.DrawLine(transform.position, transform.position + 14f * SkyForwardVector, Color.yellow);
            			Debug.DrawLine(transform.position, transform.position + 14f * SkyBackwardVector, Color.cyan);
        		}
    	}

}
