/*
 * Moves an object toward a target along a path bent by gravity, grows its scale as it goes, and
 * raises OnArrivedToPosition once on landing. StartMovement starts only when a target is set.
 * ResetValues clears the arrival flag and the timer for reuse, and started stays true.
 */
using UnityEngine;

public class ParabolToPosition : MonoBehaviour 
{
	public Transform target;
	public Vector3 velocity = Vector3.zero;

	public float snapThreshold = 0.15f;

	public float maxVelocity;
	public float gravity = 0.2f;
	public Vector3 gravityDirection = -Vector3.up;
	public AnimationCurve accelerationCurve;
	public float InTime = 1.0f;

	public float targetScale = 3;
	float curScale =1;
	Vector3 initscale;

	public event System.Action<ParabolToPosition> OnArrivedToPosition;
	public bool arrived = false;
	public bool started = false;

	protected float timeCounter;

	void Start()
	{
		initscale = this.transform.localScale;
	}

	void Update()
	{
		if(started)
		{
			UpdateMovement();
		}
	}

	public void StartMovement()
	{
		if(target != null)
		{
			started = true;
		}
	}

	void UpdateMovement()
	{
		if(!arrived)
		{
			var direction = (target.position - this.transform.position);

			// The speed follows accelerationCurve over normalized time timeCounter / InTime, and
			// gravity added afterwards bends the path.
			velocity = direction.normalized * accelerationCurve.Evaluate(timeCounter / InTime) * (maxVelocity);
			velocity += gravityDirection * gravity;

			// The velocity is a per-frame step, not scaled by deltaTime, and Translate applies it
			// in local space.
			velocity = Vector3.ClampMagnitude(velocity, maxVelocity);

			// Example: with targetScale 3, halfway through InTime adds 1.5 to each axis of the
			// starting scale.
			curScale = (timeCounter / InTime) * targetScale;

			this.transform.localScale = initscale + new Vector3(curScale, curScale, curScale);

			float curDistance = Vector3.Distance(target.position, this.transform.position);

			if(velocity.magnitude < curDistance)
			{
				this.transform.Translate(velocity);
			}

			// Snaps to the target when the next step would reach or pass it, or when InTime has
			// elapsed.
			if(velocity.magnitude >= curDistance || timeCounter >= InTime)
			{
				this.transform.position = target.position;
				arrived = true;
				if(OnArrivedToPosition != null)
				{
					OnArrivedToPosition(this);
				}
			}
			timeCounter += Time.deltaTime;
		}
	}

	bool MagnitudeCloseToZero(Vector3 dir)
	{
		return dir.sqrMagnitude < snapThreshold;
	}

	public void ResetValues()
	{
		arrived = false;
		timeCounter = 0.0f;
	}
}
