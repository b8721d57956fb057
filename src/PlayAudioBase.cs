/*
 * Base class for audio components. It holds the audio id, volume, pitch, auto-start and loop
 * settings and records them in Awake. Reset and ResetPitch restore those recorded values after
 * runtime changes. PlayAudio and StopAudio are empty virtual methods for subclasses to override.
 */
using UnityEngine;

public abstract class PlayAudioBase : CustomMono {
  public string audioId = string.Empty;

  [Range(0F, 1F)]
  public float volume = 1f;

  [Range(0F, 5F)]
  public float pitch = 1f;

  public bool autoStart;

  public bool loop;

  protected float initialPitch;

  protected bool initialLoop;

  protected float initialVolume;

  protected bool initialAutoStart;

  protected override void Awake () {
    // The values are recorded before base.Awake runs, so Reset restores the serialized values.
    this.initialPitch = this.pitch;
    this.initialLoop = this.loop;
    this.initialVolume = this.volume;
    this.initialAutoStart = this.autoStart;
    base.Awake ();
  }

  protected void PlayAudioFromAnim () {
    PlayAudio ();
  }

  public virtual void Reset () {
    this.pitch = this.initialPitch;
    this.loop = this.initialLoop;
    this.volume = this.initialVolume;
    this.autoStart = this.initialAutoStart;
  }

  public virtual void ResetPitch () {
    this.pitch = this.initialPitch;
  }

  public virtual void PlayAudio () {}

  public virtual void StopAudio () {}
}
