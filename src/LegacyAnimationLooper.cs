using UnityEngine;

[RequireComponent(typeof(Animation))]
public class LegacyAnimationLooper : MonoBehaviour {

	public Animation myAnimation;
	[HideInInspector]
	public float loopTo = -1f;						// this is a normalized value

	[HideInInspector]
	private AnimationState clipInfo;

	protected bool animationSet = false;

	void LateUpdate()
	{
		if (loopTo != -1f)
		{
			goToFrame(loopTo);
			loopTo = -1f;
		}
	}

	/// <summary>
	/// go to a certain point on a cyclic animation
	/// </summary>
	/// <param name="loopTo">Normalized time</param>
	protected void goToFrame(float loopTo)
	{
		// Only the component's default clip is moved.
		myAnimation [myAnimation.clip.name].normalizedTime = loopTo;
	}
}
