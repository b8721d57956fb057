/// <summary>
/// Sound effect of a button, an animation (through the animation event PlayAudioFromAnim) or the
/// map. It plays in the "SFX" group unless another group is set, so the settings pop-up mutes it.
/// </summary>
public class PlayAudioFromAnim : PlayAudioGroupClip
{
	public PlayAudioFromAnim()
	{
		groupId = "SFX";
	}
}
