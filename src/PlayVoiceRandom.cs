/*
 * Picks one random non-null clip from audioClips and plays it through PlaySource using the base
 * class's volume and pitch. If autoStart is set, it plays once on Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayVoiceRandom : PlayVoiceBase
{
    public AudioClip[] audioClips;

    /// <summary>
    /// Scratch list reused on each pick to avoid allocating; it is emptied before and after use.
    /// </summary>
    List<AudioClip> _audioClips;

    public PlayVoiceRandom() { }

    protected void Awake() {
        _audioClips = new List<AudioClip>();
    }

    void Start() {
        if (autoStart)
            PlayAudio();
    }

    private AudioClip GetRandomAudioClip() {
        AudioClip audioClip = null;
        // Null entries are filtered out, so an empty slot is never chosen. Integer Random.Range
        // excludes its upper bound, so three valid clips give indices 0 to 2. Returns null when
        // there are no clips.
        if (audioClips != null && audioClips.Length > 0) {
            _audioClips.Clear();
            for (int i = 0; i < audioClips.Length; i++) {
                if (audioClips[i] != null) {
                    _audioClips.Add(audioClips[i]);
                }
            }
            if (_audioClips.Count > 0) {
                audioClip = _audioClips[Random.Range(0, _audioClips.Count)];
            }
            _audioClips.Clear();
        }

        return audioClip;
    }

    public override void PlayAudio() {
        AudioClip audioClip = GetRandomAudioClip();
        if (audioClip != null) {
            PlaySource(audioClip, volume, pitch);
        }
    }
}
