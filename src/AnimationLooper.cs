using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationLooper : MonoBehaviour {

	public Animator myAnimator;
	[HideInInspector]
	public float loopTo = -1f;						// this is a normalized value

	[HideInInspector]
	public int stateHash = -1;
	protected bool stateHashSetted = false;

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
		// The layer 0 state is captured on the first jump and reused after that.
		if (!stateHashSetted)
		{
			AnimatorStateInfo clipInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
			stateHash = clipInfo.nameHash;
			stateHashSetted = true;
		}
		myAnimator.Play(stateHash, 0, loopTo);
	}
}
