using UnityEngine;

/// <summary>
/// Plays one clip in an AudioManager group (a pooled source of that group), with this component's
/// volume, pitch and loop.
/// </summary>
public class PlayAudioGroupClip : PlayAudioBase
{
	public AudioClip audioClip;
	public string groupId;

	void Start()
	{
		if (autoStart)
			PlayAudio();
	}

	public override void PlayAudio()
	{
		AudioManager.Instance.PlaySound(audioClip, groupId, volume, pitch, loop);
	}

	public override void StopAudio()
	{
		AudioManager.Instance.StopSound(audioClip, groupId);
	}
}
