/*
 * Lets an animation event choose, by index into a serialized list, which Animator to play and
 * which state it plays.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

#region animation events
[Serializable]
public class AnimEventDefinition
{
	public Animator animatedObject;
	public string state;
}
#endregion

public class AnimatorEventControl : MonoBehaviour
{
	public List<AnimEventDefinition> animationEvents = new List<AnimEventDefinition>();
	public void AnimationEvent(int index)
	{
		animationEvents[index].animatedObject.Play(animationEvents[index].state);
	}
}
