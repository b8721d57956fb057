using UnityEngine;

/// <summary>
/// Base of the voice players. Voices share AudioManager's single voices channel, so a new line is
/// dropped while another one is still playing.
/// </summary>
public abstract class PlayVoiceBase : PlayAudioBase
{
	protected void PlaySource(AudioClip clip, float volume, float pitch)
	{
		AudioManager.Instance.PlayVoices(clip, volume, pitch);
	}

	public override void StopAudio()
	{
		AudioManager.Instance.StopVoices();
	}
}
