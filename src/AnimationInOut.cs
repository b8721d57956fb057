/*
 * Plays the assigned in or out clip by clip name on the referenced Animation component, which must
 * contain both clips.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class AnimationInOut : MonoBehaviour
{
	public AnimationClip InAnimation;

	public AnimationClip OutAnimation;

    public new Animation animation;

    public void DoIn()
	{	
        animation.Play (InAnimation.name);
	}

    public void DoOut()
	{
        animation.Play (OutAnimation.name);
	}
}
