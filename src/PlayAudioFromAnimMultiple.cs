using UnityEngine;

/// <summary>
/// Several effects on one object, played by index (for example one clip per star reached).
/// </summary>
public class PlayAudioFromAnimMultiple : PlayAudioBase
{
	public AudioClip[] audioClips;
	public string groupId = "SFX";

	public void PlayAudio(int index)
	{
		AudioManager.Instance.PlaySound(audioClips[index], groupId, volume, pitch, loop);
	}
}
