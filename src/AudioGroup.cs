/*
 * Plays audio clips through a pool of reusable audio sources and through "custom" sources that
 * callers pass in, and sets each source's volume and pitch to the manager's master value times the
 * group's config value times any per-call value. InitializeAudioGroup creates the pool, stores the
 * config and reads the group's saved mute state, so it has to run before PlaySound. Group-wide
 * calls (fade, pitch, stop, pause, resume, mute) go through the pooled sources and then the custom
 * list. The mute flag is saved per config id in PersistentDataSystem. AudioGroupConfig holds the
 * id, pool size and base volume and pitch.
 */
using ElmeNex.BubbleShooter.Internal;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioGroup : CustomMono
{
    /// <summary>
    /// Being a class, the config passed to InitializeAudioGroup is shared by reference, so
    /// ForceVolume, the fade and SetPitch change that same object in place.
    /// </summary>
    public AudioGroupConfig config;
    /// <summary>
    /// At play time this is OR-ed with the manager-wide mute, so either flag silences a new sound.
    /// </summary>
    public bool IsMuted;

    protected AudioSourcePool pool;

    /// <summary>
    /// Parallel lists: the same index always refers to one source and its GameObject. Both are
    /// created together on the first PlayCustomSound, so they are null until then and every reader
    /// checks for that.
    /// </summary>
    protected List<GameObject> customGameObjects;
    protected List<AudioSource> customAudioSources;

    /// <summary>
    /// The fade coroutine reads this field each frame, so a later SetVolume changes where a running
    /// fade ends.
    /// </summary>
    private float targetVolume;
    private float targetPitch;

    public AudioGroup() { }

    protected override void Awake() {
        base.Awake();
        // The ready flag stays false until InitializeAudioGroup has built the pool.
        _ready = false;
    }

    protected virtual void Start() {
        Initialize();
    }

    /// <summary>
    /// Hook called from Start, from InitializeAudioGroup and on every PlaySound, so an override
    /// runs many times and must allow repeat calls.
    /// </summary>
    protected virtual void Initialize() { }

    public virtual void InitializeAudioGroup(AudioGroupConfig config) {
        Initialize();
        this.config = config;
        IsMuted = PersistentDataSystem.Instance.GetSoundGroupMuted(config.id);
        pool = new AudioSourcePool(config.poolSize, gameObject);
        _ready = true;
    }

    /// <summary>
    /// Example: master 0.8, config 0.5 and volume 1 give 0.4. Returns null if the clip is null or
    /// the pool hands back no source.
    /// </summary>
    public virtual AudioSource PlaySound(AudioClip _audioClip, float volume, float pitch, bool loop) {
        Initialize();
        if (_audioClip == null) return null;

        AudioSource audioSource = pool.GetAudioSource();
        if (audioSource != null) {
            // Se parametrizan los elementos del AudioSource
            audioSource.playOnAwake = false;
            audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
            audioSource.volume = AudioManager.Instance.masterVolume * config.volume * volume;
            audioSource.enabled = true;
            // A reused source may still be playing an older clip, so it is stopped before its clip
            // is swapped.
            if (audioSource.isPlaying)
                audioSource.Stop();
            audioSource.clip = _audioClip;
            audioSource.pitch = AudioManager.Instance.masterPitch * config.pitch * pitch;
            audioSource.loop = loop;

            // Se activa el objeto y se reproduce
            audioSource.gameObject.SetActive(true);
            audioSource.Play();
            // Mute is set right after Play, so each new sound follows the current manager and
            // group flags.
            audioSource.mute = AudioManager.Instance.isMute || IsMuted;
        }
        return audioSource;
    }

    /// <summary>
    /// The source is only registered, so later group-wide volume, pitch and mute calls reach it.
    /// Unlike pooled sources it is not enabled or activated here, and its rolloff mode is left as
    /// it is.
    /// </summary>
    public virtual AudioSource PlayCustomSound(AudioClip _audioClip, float volume, float pitch, bool loop, AudioSource _audioSource) {
        if (_audioClip == null) return null;
        if (_audioSource == null) return null;
        if (customAudioSources == null) {
            customAudioSources = new List<AudioSource>();
            customGameObjects = new List<GameObject>();
        }

        GameObject audioSourceGameObject = _audioSource.gameObject;
        // Duplicates are found by GameObject, so playing again on the same source does not
        // register it twice.
        if (!customGameObjects.Contains(audioSourceGameObject)) {
            customGameObjects.Add(audioSourceGameObject);
            customAudioSources.Add(_audioSource);
        }

        // Se parametrizan los elementos del AudioSource
        if (_audioSource.isPlaying)
            _audioSource.Stop();
        _audioSource.clip = _audioClip;
        _audioSource.volume = AudioManager.Instance.masterVolume * config.volume * volume;
        _audioSource.pitch = AudioManager.Instance.masterPitch * config.pitch * pitch;
        _audioSource.loop = loop;

        _audioSource.Play();
        _audioSource.mute = AudioManager.Instance.isMute || IsMuted;
        return _audioSource;
    }

    /// <summary>
    /// Removing the same index from both lists keeps them aligned.
    /// </summary>
    public virtual void RemoveCustomSound(GameObject _gameObject) {
        if (customGameObjects != null && customGameObjects.Contains(_gameObject)) {
            int _index = customGameObjects.IndexOf(_gameObject);
            customGameObjects.RemoveAt(_index);
            customAudioSources.RemoveAt(_index);
        }
    }

    public virtual void CleanCustomAudioSources() {
        if (customAudioSources != null) {
            // The index moves on only when nothing was removed, because RemoveAt shifts later
            // items down. Destroyed Unity objects compare equal to null, so this drops sources
            // whose objects are gone.
            for (int i = 0; i < customAudioSources.Count;) {
                if (customAudioSources[i] == null) {
                    customAudioSources.RemoveAt(i);
                    if (customGameObjects != null)
                        customGameObjects.RemoveAt(i);
                }
                else i++;
            }
        }
    }

    #region Audio UpdateMethods

    /// <summary>
    /// Running fades are stopped first; otherwise the next frame of a fade would overwrite the
    /// forced value.
    /// </summary>
    public virtual void ForceVolume(float volume) {
        StopAllCoroutines();
        config.volume = volume;
        UpdateVolume();
    }

    public virtual void SetVolume(float volume, float time) {
        targetVolume = volume;

        if (time > 0) {
            StopAllCoroutines();
            // The coroutine is started by name, so the string must match the method name.
            // StopAllCoroutines can cancel it.
            StartCoroutine("_SetVolumeCor", time);
        }
        else {
            ForceVolume(volume);
        }
    }

    /// <summary>
    /// Interpolates from the volume at the start of the fade. Example: 1 to 0 over 2 s gives 0.75
    /// after 0.5 s. Unscaled time keeps the fade going while Time.timeScale is 0. The exact target
    /// is set again after the loop.
    /// </summary>
    protected IEnumerator _SetVolumeCor(float time) {
        float _t = 0f;
        float _v = config.volume;
        while (_t < time) {
            _t += Time.unscaledDeltaTime;
            config.volume = Mathf.Lerp(_v, targetVolume, _t / time);
            UpdateVolume();
            yield return new WaitForEndOfFrame();
        }
        config.volume = targetVolume;
        UpdateVolume();
        yield return new WaitForEndOfFrame();
    }

    //SETPITCH

    public virtual void SetPitch(float pitch) {
        config.pitch = pitch;
        UpdatePitch();
    }

    /// <summary>
    /// Every source gets master × config only, so a sound played with a per-call volume of 0.5 goes
    /// back to full group level after this runs.
    /// </summary>
    public virtual void UpdateVolume() {
        float _volume = AudioManager.Instance.masterVolume * config.volume;
        if (pool != null) {
            LinkedList<AudioSource> _pool = pool.GetPool();
            foreach (AudioSource audioSource in _pool) {
                if (audioSource != null) {
                    audioSource.volume = _volume;
                }
            }
        }
        if (customAudioSources != null) {
            for (int i = 0; i < customAudioSources.Count; i++) {
                if (customAudioSources[i] != null) {
                    customAudioSources[i].volume = _volume;
                }
            }
        }
    }

    /// <summary>
    /// As with volume, any per-call pitch factor is replaced by master × config.
    /// </summary>
    public virtual void UpdatePitch() {
        float _pitch = AudioManager.Instance.masterPitch * config.pitch;
        if (pool != null) {
            LinkedList<AudioSource> _pool = pool.GetPool();
            foreach (AudioSource audioSource in _pool) {
                audioSource.pitch = _pitch;
            }
        }
        if (customAudioSources != null) {
            for (int i = 0; i < customAudioSources.Count; i++) {
                if (customAudioSources[i] != null) customAudioSources[i].pitch = _pitch;
            }
        }
    }

    /// <summary>
    /// Sources stay in both lists after stopping, so later calls still reach them.
    /// </summary>
    public virtual void Stop() {
        if (pool != null) {
            LinkedList<AudioSource> _pool = pool.GetPool();
            foreach (AudioSource audioSource in _pool) {
                if (audioSource != null) {
                    audioSource.Stop();
                }
            }
        }
        if (customAudioSources != null) {
            for (int i = 0; i < customAudioSources.Count; i++) {
                if (customAudioSources[i] != null) customAudioSources[i].Stop();
            }
        }
    }

    /// <summary>
    /// Pooled sources are matched by clip reference, custom ones by clip name.
    /// </summary>
    public virtual void StopSound(AudioClip _audioClip) {
        if (pool != null) {
            LinkedList<AudioSource> _pool = pool.GetPool();
            foreach (AudioSource audioSource in _pool) {
                if (audioSource != null && audioSource.clip == _audioClip) {
                    audioSource.Stop();
                }
            }
        }
        if (customAudioSources != null) {
            for (int i = 0; i < customAudioSources.Count; i++) {
                if (customAudioSources[i] != null && customAudioSources[i].clip.name == _audioClip.name) {
                    customAudioSources[i].Stop();
                }
            }
        }
    }

    public virtual void Pause() {
        if (pool != null) {
            LinkedList<AudioSource> _pool = pool.GetPool();
            foreach (AudioSource audioSource in _pool) {
                if (audioSource != null) {
                    audioSource.Pause();
                }
            }
        }
        if (customAudioSources != null) {
            for (int i = 0; i < customAudioSources.Count; i++) {
                if (customAudioSources[i] != null) customAudioSources[i].Pause();
            }
        }
    }

    /// <summary>
    /// UnPause continues only the paused sources; stopped or finished ones stay silent.
    /// </summary>
    public virtual void Resume() {
        // UnPause resumes only sources that are paused; stopped sources stay silent.
        LinkedList<AudioSource> _pool = pool.GetPool();
        foreach (AudioSource audioSource in _pool) {
            if (audioSource != null) {
                audioSource.UnPause();
            }
        }
        if (customAudioSources != null) {
            for (int i = 0; i < customAudioSources.Count; i++) {
                if (customAudioSources[i] != null) customAudioSources[i].UnPause();
            }
        }
    }

    /// <summary>
    /// The mute state is saved before the sources change, so it persists even if no sound is
    /// playing. Paused pooled sources are muted too, so Resume keeps them silent; PlaySound sets the
    /// flag again on each play.
    /// </summary>
    public virtual void Mute() {
        IsMuted = true;
        PersistentDataSystem.Instance.SetSoundGroupMuted(config.id, IsMuted);

        LinkedList<AudioSource> _pool = pool.GetPool();
        foreach (AudioSource audioSource in _pool) {
            if (audioSource != null) {
                audioSource.mute = true;
            }
        }
        if (customAudioSources != null) {
            for (int i = 0; i < customAudioSources.Count; i++) {
                if (customAudioSources[i] != null) customAudioSources[i].mute = true;
            }
        }
    }

    /// <summary>
    /// Unmuting likewise reaches paused pooled sources, so they are heard again on Resume.
    /// </summary>
    public virtual void UnMute() {
        IsMuted = false;
        PersistentDataSystem.Instance.SetSoundGroupMuted(config.id, IsMuted);

        LinkedList<AudioSource> _pool = pool.GetPool();
        foreach (AudioSource audioSource in _pool) {
            if (audioSource != null) {
                audioSource.mute = false;
            }
        }
        if (customAudioSources != null) {
            for (int i = 0; i < customAudioSources.Count; i++) {
                if (customAudioSources[i] != null) customAudioSources[i].mute = false;
            }
        }
    }

    #endregion

    /// <summary>
    /// The pool releases its own sources; the custom lists only drop their references.
    /// </summary>
    public virtual void FreeResources() {
        StopAllCoroutines();

        if (pool != null)
            pool.FreeResources();
        if (customAudioSources != null) {
            for (int i = 0; i < customAudioSources.Count; i++) {
                customAudioSources[i] = null;
                customGameObjects[i] = null;
            }
            customAudioSources.Clear();
            customGameObjects.Clear();
        }
    }

    /// <summary>
    /// Destroyed custom sources are dropped before Stop, then everything is released.
    /// </summary>
    protected virtual void OnDestroy() {
        CleanCustomAudioSources();
        Stop();
        FreeResources();
    }
}

[System.Serializable]
public class AudioGroupConfig
{
    public string id;
    public int poolSize = 10;
    public float volume = 1;
    public float pitch = 1;

    /// <summary>
    /// The other fields keep their defaults: pool size 10, volume 1 and pitch 1.
    /// </summary>
    public AudioGroupConfig(string id) {
        this.id = id;
    }

    public AudioGroupConfig(string id, int poolSize, float volume, float pitch) {
        this.id = id;
        this.poolSize = poolSize;
        this.volume = volume;
        this.pitch = pitch;
    }
}
