/*
 * Central audio controller that survives scene loads and sends playback to named audio groups,
 * per-GameObject source pools, a two-channel background music player and a single voices source.
 * Initialize builds one AudioGroup child per config and then applies the persisted mute flags, so
 * the groups must exist before those flags are read. Background music switches between sources A
 * and B: a track change fades out the active channel, swaps channels, and fades the new clip in,
 * while a polling coroutine raises OnBgMusicLoopFinished. Master volume and pitch are stored here
 * and pushed to every group and to the playing channel whenever they change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;
using com.CYNORIX.EditorTools;

/// <summary>
/// <para> AudioManager is a singleton pattern class that manages the sound system. </para>
/// <para> Check the <see cref="AudioGroupConfig"/> class to configure new behaviours</para>
/// <para> Manage background music and audio clips grouped json like categories. </para>
/// <para> eg: AudioGroup named "backgroundMusic" will manage everything about the BGM </para>
/// <para> Check the <see cref="AudioGroup"/> class to find out how audio sources are managed</para>
/// <para> Create a specific <see cref="AudioGroup"/> for the most common sound types and assign a pool of audioSources for each one.</para>
/// <para> You can register an "Private" audioGroup if you want to manage specific things</para>
/// <para> eg:</para>
/// <para> AudioGroup "pickableSound" will only reproduce one AudioSource at the same time. </para>
/// <para> AudioGroup "buttonClicks" will have a pool of 10 AudioSources to reproduce all sounds of button clicking</para>
/// Note: Don't put an AudioListener Component in the prefabs
/// </summary>
/// 
public class AudioManager : BubbleShooterSingleton<AudioManager>
{
    #region Properties

    /// <summary>
    /// Master volume in 0..1. It is the target of background fade-ins and a multiplier on voice
    /// volume. Only SetMasterVolume also updates the groups and the playing music channel.
    /// </summary>
    [RangeAttribute(0f, 1f)]
    public float masterVolume = 1.0f;

    [RangeAttribute(0f, 5f)]
    public float masterPitch = 1.0f;
    /// <summary>
    /// Fade time given to group volume changes when callers use the overloads without a fade
    /// argument.
    /// </summary>
    [Range(0f, 5f)]
    public float defaultFadeTime = 1.0f;

    /// <summary>
    /// Group definitions edited in the inspector. Initialize turns each one into a live AudioGroup,
    /// so entries added after that produce no group.
    /// </summary>
    [HideInInspector]
    public List<AudioGroupConfig> audioGroupConfigs = new List<AudioGroupConfig>();
    /// <summary>
    /// Groups built from audioGroupConfigs at startup. GetAudioGroup searches them before
    /// privateAudioGroups.
    /// </summary>
    [HideInInspector]
    public List<AudioGroup> audioGroups = new List<AudioGroup>();
    /// <summary>
    /// Groups added at runtime through RegisterPrivateAudioGroup. Master volume, pitch, pause, mute
    /// and free calls reach them as well.
    /// </summary>
    [HideInInspector]
    public List<AudioGroup> privateAudioGroups = new List<AudioGroup>();

    /// <summary>
    /// Global mute flag loaded from the persisted "ALL" entry. PlayBackgroundMusic, the fade-in and
    /// PlayVoices read it.
    /// </summary>
    public bool _isMute = false;
    public bool isMute { get { return _isMute; } }

    /// <summary>
    /// Duration in seconds of both the background fade-in and the fade-out.
    /// </summary>
    [Range(1f, 5f)]
    public float backgroundMusicFadeTime = 3.5f;
    /// <summary>
    /// Handles are kept so that a new fade can stop the previous fade of the same kind before it
    /// starts.
    /// </summary>
    private Coroutine FadeOutCor;
    private Coroutine FadeInCor;
    /// <summary>
    /// Handle of the loop-end polling coroutine. While it is non-null, that coroutine's loop keeps
    /// running.
    /// </summary>
    protected Coroutine currentMusicC;



    /// <summary>
    /// Live background mute flag, checked before music is played or resumed. The isMuteBGMusic
    /// property reads the persisted value instead. MuteBackgroundMusic and UnMuteBackgroundMusic
    /// write both.
    /// </summary>
    public bool _isMuteBGMusic = false;
	
    public bool isMuteBGMusic { get { return isGroupMute("backgroundMusic");}}
    [RedNull]
    public AudioSource backgroundAudioSourceA;
    [RedNull]
    public AudioSource backgroundAudioSourceB;
    /// <summary>
    /// Holds whichever of channel A or B is active. Initialize sets it to A and
    /// SwapBackgroundChannels flips it, so isBackgroundPlaying can only be read after Initialize.
    /// </summary>
    private AudioSource backgroundAudioSource;
    protected bool isBackgroundPlaying
    {
        get
        {
            return backgroundAudioSource.isPlaying;
        }
    }

    [RedNull]
    public AudioSource voicesAudioSource;
    public bool isVoicesPlaying
    {
        get
        {
            return voicesAudioSource.isPlaying;
        }
    }

    private bool _isVoicesActive = true;
    /// <summary>
    /// When false, PlayVoices ignores new clips. A voice that is already playing is not stopped.
    /// </summary>
    public bool isVoicesActive
    {
        get
        {
            return _isVoicesActive;
        }
        set
        {
            _isVoicesActive = value;
        }
    }
    /// <summary>
    /// Target of the current voice fade. It is kept in a field so that a fade restarted by
    /// SetVoicesVolume heads for the latest value.
    /// </summary>
    private float _voicesTargetVolume;
    private bool _isVoicesFading;

    private float oldVolume = 0;

    #endregion
    #region Audio Dictionaries

    /// <summary>
    /// Pools are keyed by the GameObject reference passed to CreateObPool, not by its name.
    /// </summary>
    private Dictionary<GameObject, AudioSourcePool> obPools = new Dictionary<GameObject, AudioSourcePool>();
    #endregion

    #region Event Handling

    /// <summary>
    /// Raised with the clip name when the loop-end watcher sees the playhead reach the clip length.
    /// </summary>
    public BSStringEvent OnBgMusicLoopFinished = new BSStringEvent();
    #endregion

    #region Getters

    /// <summary>
    /// Order matters here. Groups are created before the persisted mutes are applied, so MuteGroup
    /// can find them. The active channel is assigned before MuteBackgroundMusic runs, so that call
    /// mutes channel A instead of skipping it. The global flag is only stored; Mute() is not
    /// called, so it does not mute the groups at startup.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        DontDestroyOnLoad(gameObject);
        SetupInternalAudioGroups();

        _isMute = ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.GetSoundGroupMuted("ALL");
        backgroundAudioSourceA.volume = 0f;
        backgroundAudioSourceB.volume = 0f;

        backgroundAudioSource = backgroundAudioSourceA;

        InitializeMutesFromPersistenDataSystem();
    }

    private void InitializeMutesFromPersistenDataSystem()
    {
        bool mute;
        // MuteBackgroundMusic writes the flag back to persisted data, which here stores the value
        // that was just read.
        mute = SingletonGameObject<PersistentDataSystem>.Instance.GetSoundGroupMuted("backgroundMusic");
        if (mute)
        {
            MuteBackgroundMusic();
        }

        // Groups are looked up by their GameObject name. Groups built in SetupInternalAudioGroups
        // take their config id as their name, so GetAudioGroup's lookup by config id matches them.
        for (int i = 0; i < audioGroups.Count; i++)
        {
            mute = SingletonGameObject<PersistentDataSystem>.Instance.GetSoundGroupMuted(audioGroups[i].name);
            if (mute)
            {
                MuteGroup(audioGroups[i].name);
            }
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            mute = SingletonGameObject<PersistentDataSystem>.Instance.GetSoundGroupMuted(privateAudioGroups[i].name);
            if (mute)
            {
                MuteGroup(privateAudioGroups[i].name);
            }
        }
    }

    /// <summary>
    /// Creates one child GameObject per config, named by its id and parented under the manager so
    /// it shares the manager's lifetime. Duplicate ids create duplicate groups, and GetAudioGroup
    /// finds only the first of them.
    /// </summary>
    private void SetupInternalAudioGroups()
    {
        for (int i = 0; i < audioGroupConfigs.Count; i++)
        {
            GameObject _newAudioGroup = new GameObject(audioGroupConfigs[i].id);
            _newAudioGroup.transform.SetParent(this.transform);

            AudioGroup _g = _newAudioGroup.AddComponent<AudioGroup>();
            _g.InitializeAudioGroup(audioGroupConfigs[i]);

            audioGroups.Add(_g);
        }
    }

    // ---------------------------------- AUDIO GROUPS MANAGERMENT ---------------
    /// <summary>
    /// Adds a new AudioGroupConfig to the internal list
    /// </summary>
    public void AddAudioGroupConfig()
    {
        audioGroupConfigs.Add(new AudioGroupConfig("New AudioGroup"));
    }
    /// <summary>
    /// Gets an audio_group_config by its ID
    /// </summary>
    /// <param name="id"></param>
    public AudioGroupConfig GetAudioGroupConfig(string id)
    {
        // Linear search that stops at the first match. It returns null when no config has the id.
        AudioGroupConfig _c = null;
        for (int i = 0; i < audioGroupConfigs.Count && _c == null; i++)
        {
            if (audioGroupConfigs[i].id == id)
            {
                _c = audioGroupConfigs[i];
            }
        }
        return _c;
    }
    /// <summary>
    /// Removes an audio_group_config by its ID
    /// </summary>
    /// <param name="id"></param>
    public void RemoveAudioGroupConfig(string id)
    {
        AudioGroupConfig _c = GetAudioGroupConfig(id);
        if (_c != null)
        {
            audioGroupConfigs.Remove(_c);
        }
    }
    /// <summary>
    /// Gets an audio_group by its ID
    /// </summary>
    /// <param name="id"></param>
    public AudioGroup GetAudioGroup(string id)
    {
        // Public groups are searched before private ones, so a private group that shares an id
        // with a public group is never returned. It returns null when neither list has the id. The
        // wrappers below then either log a warning or do nothing.
        AudioGroup _g = null;
        for (int i = 0; i < audioGroups.Count && _g == null; i++)
        {
            if (audioGroups[i].config.id == id)
            {
                _g = audioGroups[i];
            }
        }

        if (_g == null)
        { // Looking for it in the privateAudioGroups List
            for (int i = 0; i < privateAudioGroups.Count && _g == null; i++)
            {
                if (privateAudioGroups[i].config.id == id)
                {
                    _g = privateAudioGroups[i];
                }
            }
        }
        return _g;
    }

    /// <summary>
    /// Adds an audio_group to the privateAudioGroups List
    /// </summary>
    public void RegisterPrivateAudioGroup(AudioGroup audioGroup)
    {
        // Null groups and groups already registered are ignored, so registering the same group
        // twice leaves one entry.
        if (audioGroup != null && !privateAudioGroups.Contains(audioGroup))
        {
            privateAudioGroups.Add(audioGroup);
        }
    }
    /// <summary>
    /// Removes an audio_group to the privateAudioGroups List
    /// </summary>
    public void UnRegisterPrivateAudioGroup(AudioGroup audioGroup)
    {
        if (audioGroup != null && privateAudioGroups.Contains(audioGroup))
        {
            privateAudioGroups.Remove(audioGroup);
        }
    }

    /// <summary>
    /// Gets the AudioPools GameObjects of the different AudioGroups
    /// </summary>
    public GameObject[] GetObPoolsGameObjects()
    {
        // Snapshot of the pool keys, in the dictionary's enumeration order.
        GameObject[] _gameObjects = new GameObject[obPools.Keys.Count];
        int i = 0;
        foreach(GameObject _go in obPools.Keys)
        {
            _gameObjects[i] = _go;
            i++;
        }
        return _gameObjects;
    }
    #endregion
    #region AudioPool
    /// <summary>
    /// Creates and register <see cref="AudioSourcePool"/> by the game object. This method is used by <see cref="AudioSourcePooledDispatcher"/>
    /// </summary>
    /// <param name="_go">GameObject. Its name is used as obPool's key in the internal Dictionary</param>
    /// <param name="_poolSize"> Number of AudioSources that will be created</param>
    /// <param name="_refAudioSource">if is setted the new audioSources will have the same values as this AudioSource reference</param>
    public void CreateObPool(GameObject _go, int _poolSize, AudioSource _refAudioSource = null)
    {
        // A second call for the same object only logs a warning and keeps the first pool, even if
        // the size differs. Each pooled source gets its own child GameObject.
        if (!obPools.ContainsKey(_go))
        {
            obPools.Add(_go, new AudioSourcePool(_poolSize, _go, true, _refAudioSource));
        }
        else
        {
            Debug.LogWarning(string.Format("[AudioManager] {0} already has its own AudioSourcePool",_go.name));
        }
    }
    #endregion


    #region Playing SFX
    public AudioSource PlaySound(AudioClip _audioClip, string groupId)
    {
        AudioGroup _g = GetAudioGroup(groupId);
        if (_g == null)
        {
            Debug.LogWarning(string.Format("[AudioManager] PlaySound groupId {0} does not exist", groupId));
            return null;
        }
        else
        {
            // Plays with volume 1, pitch 1 and no loop. It returns null when the group id is
            // unknown.
            return _g.PlaySound(_audioClip, 1f, 1f, false);
        }
    }

	
    public AudioSource PlaySound(AudioClip _audioClip, string groupId, float _volume, float _pitch, bool _loop)
    {
        AudioGroup _g = GetAudioGroup(groupId);
        if (_g == null)
        {
            Debug.LogWarning(string.Format("[AudioManager] PlaySound groupId {0} does not exist", groupId));
            return null;
        }
        else
        {
            return _g.PlaySound(_audioClip, _volume, _pitch, _loop);
        }
    }

    /// <summary>
    /// Passes a source owned by the caller on to the group's PlayCustomSound. It returns null when
    /// the group id is unknown.
    /// </summary>
    public AudioSource PlayCustomSound(AudioClip _audioClip, string groupId, float _volume, float _pitch, bool _loop, AudioSource _audioSource)
    {
        AudioGroup _g = GetAudioGroup(groupId);
        if (_g == null)
        {
            Debug.LogWarning(string.Format("[AudioManager] PlaySound groupId {0} does not exist", groupId));
            return null;
        }
        else
        {
            return _g.PlayCustomSound(_audioClip, _volume, _pitch, _loop, _audioSource);
        }
    }
    public void RemoveCustomSound(GameObject _gameObject, string groupId)
    {
        AudioGroup _g = GetAudioGroup(groupId);
        if (_g == null)
        {
            Debug.LogWarning(string.Format("[AudioManager] PlaySound groupId {0} does not exist", groupId));
            return;
        }
        else
        {
            _g.RemoveCustomSound(_gameObject);
        }
    }
    // Plays an audio on a given gameObject using the AudioSourcePool registered for it
    public AudioSource PlaySound(AudioClip _audioClip, float _volume, float _pitch, bool _loop, GameObject _go)
    {
        // Uses a max distance of 500, a min distance of 1, no explicit source, and Vector3.zero,
        // which the core overload treats as "leave the position unchanged". It returns null when
        // no pool is registered for the object.
        return PlaySound(_audioClip, _volume, _pitch, _loop, 500f, 1f, null, Vector3.zero, _go);
    }

    /// <summary>
    /// Core playback path. When no source is given it takes one from the object's pool, restarts it
    /// with the new clip and returns it. It returns null when the clip is null or no source can be
    /// found.
    /// </summary>
    private AudioSource PlaySound(AudioClip _audioClip, float _volume, float _pitch, bool _loop, float _maxVolDist, float _minVolDist, AudioSource _audioSource, Vector3 _position, GameObject _go)
    {
        if (_audioClip == null)
        {
            return null;
        }
        bool _fromObPool = false;
        if (_audioSource == null)
        {
            if (_go != null && obPools.ContainsKey(_go))
            {
                _audioSource = obPools[_go].GetAudioSource();
                _fromObPool = true;

                // Pooled sources keep the distances copied from the reference source; only these
                // settings are forced.
                _audioSource.playOnAwake = false;
                _audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
                _audioSource.volume = masterVolume;
            }
        }
        if (_audioSource != null)
        {
            _audioSource.enabled = true;
            // set Position
            if (_position != Vector3.zero)
            {
                // A zero vector means no position was given, so this path cannot move a sound to
                // the exact world origin.
                _audioSource.transform.position = _position;
            }

            // Stop if it is playing
            if (_audioSource.isPlaying)
            {
                _audioSource.Stop();
            }
            // Play Audio
            _audioSource.clip = _audioClip;
            _audioSource.pitch = _pitch;
            _audioSource.loop = _loop;
            _audioSource.volume = _volume;
            if (!_fromObPool)
            {
                _audioSource.maxDistance = _maxVolDist;
                _audioSource.minDistance = _minVolDist;
                _audioSource.gameObject.SetActive(true);
            }
            // Playback only starts on an active GameObject. A pooled source whose object is
            // inactive is configured but stays silent.
            if (_audioSource.gameObject.activeSelf)
            {
                _audioSource.Play();
            }
        }
        return _audioSource;
    }


    #endregion

    #region Audio Actions

    /// <summary>
    /// Sets master volume
    /// </summary>
    public void SetMasterVolume(float volume)
    {
        // The field is set first, and then every public and private group is told to update. The
        // background channel is changed only while it is playing, so a paused channel keeps its
        // old volume until the next fade-in.
        masterVolume = volume;
        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].UpdateVolume();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].UpdateVolume();
        }

        if (isBackgroundPlaying)
        {
            backgroundAudioSource.volume = masterVolume;
        }
    }

    /// <summary>
    /// Sets master pitch
    /// </summary>
    public void SetMasterPitch(float pitch)
    {
        // Follows the same pattern as SetMasterVolume, applied to pitch.
        masterPitch = pitch;
        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].UpdatePitch();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].UpdatePitch();
        }
        if (isBackgroundPlaying)
        {
            backgroundAudioSource.pitch = masterPitch;
        }
    }
    /// <summary>
    /// Sets groupId volume
    /// </summary>
    public void SetGroupVolume(string groupId, float volume)
    {
        // Change volume setting
        SetGroupVolume(groupId, volume, defaultFadeTime);
    }
    /// <summary>
    /// Unknown ids are ignored silently, unlike the play wrappers, which log a warning.
    /// </summary>
    public void SetGroupVolume(string groupId, float volume, float fadeTime)
    {
        AudioGroup _g = GetAudioGroup(groupId);
        if (_g != null)
        {
            _g.SetVolume(volume, fadeTime);
        }
    }
    /// <summary>
    /// Sets privateGroups volume
    /// </summary>
    public void SetPrivateGroupsVolume(float volume)
    {
        SetPrivateGroupsVolume(volume, defaultFadeTime);
    }
    public void SetPrivateGroupsVolume(float volume, float fadeTime)
    {
        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].SetVolume(volume, fadeTime);
        }
    }
    /// <summary>
    /// Sets groupId pitch
    /// </summary>
    public void SetGroupPitch(string groupId, float pitch)
    {
        AudioGroup _g = GetAudioGroup(groupId);
        if (_g != null)
        {
            _g.SetPitch(pitch);
        }
    }
    /// <summary>
    /// Free resources of AudioSource in given groupId
    /// </summary>
    public void FreeGroupResources(string groupId)
    {
        AudioGroup _g = GetAudioGroup(groupId);
        if (_g != null)
        {
            _g.FreeResources();
        }
    }
    /// <summary>
    /// Free resources of AudioSource in private  groups
    /// </summary>
    public void FreePrivateGroupResources()
    {
        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].FreeResources();
        }
    }
    // Pause all audio managed by this component
    public void Pause()
    {
        // Pauses music, voices and every group. Resume reverses this in the same order.
        PauseBackgroundMusic();
        PauseVoices();
        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].Pause();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].Pause();
        }
    }

    /// <summary>
    /// Unlike Pause, this leaves voices playing. Music is faded out over backgroundMusicFadeTime
    /// rather than cut.
    /// </summary>
    public void Stop()
    {
        StopBackgroundMusic();
        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].Stop();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].Stop();
        }
    }
    // Stop all sounds in specific group
    public void Stop(string groupId)
    {
        AudioGroup _g = GetAudioGroup(groupId);
        if (_g != null)
        {
            _g.Stop();
        }
    }
	
    // Stop All Sound with his own Clip in a group
    public void StopSound(AudioClip _audioClip, string groupId)
    {
        // Logs a warning and does nothing for an unknown group.
        AudioGroup _g = GetAudioGroup(groupId);
        if (_g == null)
        {
            Debug.LogWarning(string.Format("[AudioManager] PlaySound groupId {0} does not exist", groupId));
        }
        else
        {
            _g.StopSound(_audioClip);
        }
    }
    // Resume all audio managed by this component
    public void Resume()
    {
        // Music stays paused while the global or background mute flag is set, but voices and
        // groups are still resumed.
        ResumeBackgroundMusic();
        ResumeVoices();
        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].Resume();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].Resume();
        }


    }
    /// <summary>
    /// Mutes a sound group
    /// </summary>
    /// <param name="name">Name of the sound group</param>
	
    public void MuteGroup(string name)
    {
        AudioGroup _g = GetAudioGroup(name);
        if (_g != null)
        {
            _g.Mute();
        }
    }

    public void UnMuteGroup(string name)
    {
        AudioGroup _g = GetAudioGroup(name);
        if (_g != null)
        {
            _g.UnMute();
        }
    }

    /// <summary>
    /// Reads the persisted flag, not the group's live state.
    /// </summary>
    public bool isGroupMute(string groupID) {
        return SingletonGameObject<PersistentDataSystem>.Instance.GetSoundGroupMuted(groupID);
    }

    // Mute All audio managed by this component

    public void Mute()
    {
        // MuteBackgroundMusic also persists the background flag as true. A later UnMute then
        // persists it as false, overwriting any earlier background-only setting.
        MuteBackgroundMusic();
        MuteVoices();
        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].Mute();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].Mute();
        }


        // The global flag is saved after every channel has been muted.
        _isMute = true;
        SingletonGameObject<PersistentDataSystem>.Instance.SetSoundGroupMuted("ALL", _isMute);
    }

    // UnMute All audio managed by this component
    public void UnMute()
    {
        UnMuteBackgroundMusic();
        UnMuteVoices();
        for (int i = 0; i < audioGroups.Count; i++)
        {
            audioGroups[i].UnMute();
        }

        for (int i = 0; i < privateAudioGroups.Count; i++)
        {
            privateAudioGroups[i].UnMute();
        }


        _isMute = false;

        SingletonGameObject<PersistentDataSystem>.Instance.SetSoundGroupMuted("ALL", _isMute);
    }

    #endregion

    #region Background Music

    /// <summary>
    /// When muted, the clip is only stored, so UnMuteBackgroundMusic can start it later through
    /// this method. Otherwise a clip with a different name triggers a crossfade. For example, with
    /// X playing on A and Y requested, FadeOut starts on A, the channels swap to B, and Y fades in
    /// on B. A null current clip or a clip with the same name only starts playback when nothing is
    /// playing.
    /// </summary>
    public void PlayBackgroundMusic(AudioClip clip, bool loop = true)
    {
        if (_isMute || _isMuteBGMusic)
        {
            backgroundAudioSource.clip = clip;
            return;
        }
        // If the same clip, just resume
        if (backgroundAudioSource.clip != null && backgroundAudioSource.clip.name != clip.name)
        {
            if (isBackgroundPlaying)
            {
                // FadeOut must run before the swap. Its coroutine captures backgroundAudioSource
                // on its first pass, which runs inside StartCoroutine.
                FadeOut();
                SwapBackgroundChannels();
            }
            FadeIn(clip, loop);
        }
        else
        {
            if (!isBackgroundPlaying)
            {
                FadeIn(clip, loop);
            }
        }
    }

    /// <summary>
    /// Polls once per frame until FadeIn stops it. It keeps running after playback ends for as long
    /// as currentMusicC is set.
    /// </summary>
    IEnumerator bgMusicLoopEndCallbackCaller()
    {
        // The threshold is the clip length passed through Truncate(1). The event fires on each
        // frame where the playhead is at or past that threshold.
        float bgMusicDuration = backgroundAudioSource.clip.length.Truncate(1);

        do {
            if (backgroundAudioSource.time >= bgMusicDuration)
            {
                // The first pass runs inside StartCoroutine, before FadeIn assigns currentMusicC,
                // so this check is false then and the event cannot fire on that frame.
                if (currentMusicC != null)
                {
                    OnBgMusicLoopFinished.Invoke(backgroundAudioSource.clip.name);
                }
            }
            yield return new WaitForEndOfFrame();
        } while (backgroundAudioSource.isPlaying || currentMusicC != null);
    }
    public void PauseBackgroundMusic()
    {
        // The null check has to come first, because isBackgroundPlaying dereferences
        // backgroundAudioSource.
        if (backgroundAudioSource != null && isBackgroundPlaying)
        {
            backgroundAudioSource.Pause();
        }
    }

    public void ResumeBackgroundMusic()
    {
        if (_isMute || _isMuteBGMusic)
        {
            return;
        }
        if (backgroundAudioSource != null)
        {
            backgroundAudioSource.UnPause();
        }
    }

    /// <summary>
    /// Stops at once with no fade, unlike StopBackgroundMusic.
    /// </summary>
    public void ForceStopBackgroundMusic()
    {
        if (isBackgroundPlaying)
        {
            backgroundAudioSource.Stop();
        }
    }

    public void StopBackgroundMusic()
    {
        if (isBackgroundPlaying)
        {
            FadeOut();
        }
    }
	
    /// <summary>
    /// Sets the live flag, persists it, and mutes only the active channel; the inactive channel is
    /// left unchanged.
    /// </summary>
    public void MuteBackgroundMusic()
    {
        _isMuteBGMusic = true;
        SingletonGameObject<PersistentDataSystem>.Instance.SetSoundGroupMuted("backgroundMusic", _isMuteBGMusic);

        if (backgroundAudioSource != null)
        {
            backgroundAudioSource.mute = true;
        }
    }

    /// <summary>
    /// Replays the stored clip through PlayBackgroundMusic. That method still returns early if the
    /// global mute flag is set.
    /// </summary>
    public void UnMuteBackgroundMusic()
    {
        _isMuteBGMusic = false;
        SingletonGameObject<PersistentDataSystem>.Instance.SetSoundGroupMuted("backgroundMusic", _isMuteBGMusic);

        if (backgroundAudioSource != null)
        {
            backgroundAudioSource.mute = false;
            PlayBackgroundMusic(backgroundAudioSource.clip);
        }
    }

    #endregion

    #region FadeTransition

    /// <summary>
    /// A running fade-out is stopped and restarted from the current volume.
    /// </summary>
    protected void FadeOut()
    {
        if (FadeOutCor != null)
        {
            StopCoroutine(FadeOutCor);
        }
        FadeOutCor = StartCoroutine("_FadeOutCor");
    }

    protected IEnumerator _FadeOutCor()
    {
        // The channel is captured once, so a later swap does not redirect this fade.
        AudioSource _current = backgroundAudioSource;

        float initVolume = _current.volume;
        float targetVolume = 0;
        _current.volume = initVolume;

        float _time = 0f;
        while (_time < backgroundMusicFadeTime)
        {
            // Unscaled time keeps the fade moving while Time.timeScale is zero. For example, with
            // a fade time of 3.5 and a start volume of 1, the volume after 0.7 s is Lerp(1, 0,
            // 0.2) = 0.8. Mathf.Lerp clamps t, so the last frame cannot overshoot.
            _time += Time.unscaledDeltaTime;
            _current.volume = Mathf.Lerp(initVolume, targetVolume, _time / backgroundMusicFadeTime);
            yield return new WaitForEndOfFrame();
        }

        // This sets the volume to exactly zero before the source is stopped.
        _current.volume = targetVolume;
        _current.Stop();

    }


    /// <summary>
    /// The loop-end watcher is restarted so that it tracks the new clip. The previous fade-in is
    /// stopped so that two fade-ins never compete over the volume.
    /// </summary>
    protected void FadeIn(AudioClip clip, bool loop = true)
    {
        backgroundAudioSource.clip = clip;
        backgroundAudioSource.loop = loop;
	
        if (currentMusicC != null)
        {
            StopCoroutine(currentMusicC);
            currentMusicC = null;
        }
        currentMusicC = StartCoroutine(bgMusicLoopEndCallbackCaller());

        if (FadeInCor != null)
        {
            StopCoroutine(FadeInCor);
        }
        FadeInCor = StartCoroutine("_FadeInCor");
 
    }

    /// <summary>
    /// Starts from silence and ramps to the masterVolume read at the start. A master volume change
    /// during the fade is overwritten on the next frame. The mute applied after Play follows only
    /// the global flag.
    /// </summary>
    protected IEnumerator _FadeInCor()
    {
        AudioSource _current = backgroundAudioSource;
        float initVolume = 0;
        float targetVolume = masterVolume;
        _current.volume = initVolume;
        _current.Play();
        _current.mute = _isMute;
		
        float _time = 0f;
        while (_time < backgroundMusicFadeTime)
        {
            _time += Time.unscaledDeltaTime;
            _current.volume = Mathf.Lerp(initVolume, targetVolume, _time / backgroundMusicFadeTime);
            yield return new WaitForEndOfFrame();
        }

        _current.volume = targetVolume;
    }

    /// <summary>
    /// Flips the active channel and stops the channel being left, clearing its clip, so the old
    /// channel holds no clip afterwards.
    /// </summary>
    protected void SwapBackgroundChannels()
    {
        if (backgroundAudioSource == backgroundAudioSourceA)
        {
            backgroundAudioSource = backgroundAudioSourceB;
            if (backgroundAudioSourceA.isPlaying)
            {
                backgroundAudioSourceA.Stop();
            }
            backgroundAudioSourceA.clip = null;
        }
        else
        {
            backgroundAudioSource = backgroundAudioSourceA;
            if (backgroundAudioSourceB.isPlaying)
            {
                backgroundAudioSourceB.Stop();
            }
            backgroundAudioSourceB.clip = null;
        }
    }

    #endregion
    #region Voices

    #region PublicMembersVoices

    /// <summary>
    /// Does nothing while a voice is playing, so PlayVoices never interrupts a voice. For example,
    /// masterVolume 0.8 and volume 0.5 give 0.4; pitch is scaled the same way by masterPitch.
    /// </summary>
    public void PlayVoices(AudioClip clip, float volume, float pitch)
    {
        if (clip == null)
        {
            return;
        }
        if (isVoicesActive && !isVoicesPlaying)
        {
            voicesAudioSource.clip = clip;
            voicesAudioSource.volume = masterVolume * volume;
            voicesAudioSource.pitch = masterPitch * pitch;
            voicesAudioSource.Play();
            voicesAudioSource.mute = this.isMute;
        }
    }

    /// <summary>
    /// Sets the raw volume without masterVolume scaling, unlike PlayVoices.
    /// </summary>
    public void ForceVoicesVolume(float volume)
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.volume = volume;
        }
    }

    /// <summary>
    /// The string form of StartCoroutine lets the matching StopCoroutine cancel a running fade by
    /// name. A time of zero or less applies the volume at once.
    /// </summary>
    public void SetVoicesVolume(float volume, float time)
    {
        _voicesTargetVolume = volume;
        if (time > 0)
        {
            StopCoroutine("_SetVoicesVolumeCor");
            StartCoroutine("_SetVoicesVolumeCor", time);
        }
        else
        {
            ForceVoicesVolume(volume);
        }
    }

    #endregion
    #region CoroutinesVoices

    /// <summary>
    /// Ramps from whatever the volume is at the start. _isVoicesFading is cleared one frame after
    /// the final value is written.
    /// </summary>
    protected IEnumerator _SetVoicesVolumeCor(float time)
    {
        _isVoicesFading = true;
        float _t = 0;
        float _v = voicesAudioSource.volume;

        while (_t < time)
        {
            _t += Time.unscaledDeltaTime;
            voicesAudioSource.volume = Mathf.Lerp(_v, _voicesTargetVolume, _t / time);
            yield return new WaitForEndOfFrame();
        }
        voicesAudioSource.volume = _voicesTargetVolume;
        yield return new WaitForEndOfFrame();
        _isVoicesFading = false;
    }

    #endregion
    #region InnerMethodsVoices

    public void PauseVoices()
    {
        if (voicesAudioSource != null && isVoicesPlaying)
        {
            voicesAudioSource.Pause();
        }
    }
    /// <summary>
    /// Unpauses without checking any mute flag, unlike ResumeBackgroundMusic.
    /// </summary>
    public void ResumeVoices()
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.UnPause();
        }
    }
    public void StopVoices()
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.Stop();
        }
    }

    public void MuteVoices()
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.mute = true;
        }
    }
    public void UnMuteVoices()
    {
        if (voicesAudioSource != null)
        {
            voicesAudioSource.mute = false;
        }
    }
    /// <summary>
    /// The clip is cleared after stopping, so the source no longer references it.
    /// </summary>
    public void FreeVoicesResources()
    {
        if (voicesAudioSource != null)
        {
            StopVoices();
            voicesAudioSource.clip = null;
        }
    }

    #endregion
    #endregion
    #region Free Resources

    /// <summary>
    /// Frees every group whose GameObject name is not listed, and frees voices unless the voices id
    /// is listed. With no arguments, everything is freed. Background music is not touched.
    /// </summary>
    public void FreeResourcesIgnore(params string[] ignoreIds)
    {
        for (var i = 0; i < audioGroups.Count; i++)
        {
            if (!ignoreIds.Contains(audioGroups[i].name))
            {
                audioGroups[i].FreeResources();
            }
        }

        for (var i = 0; i < privateAudioGroups.Count; i++)
        {
            if (!ignoreIds.Contains(privateAudioGroups[i].name))
            {
                privateAudioGroups[i].FreeResources();
            }
        }

        if (!ignoreIds.Contains(AudioGroupConst.AUDIOGROUP_VOICES))
        {
            FreeVoicesResources();
        }
    }

    /// <summary>
    /// The inverse of FreeResourcesIgnore: only the listed groups are freed, so a call with no
    /// arguments frees nothing.
    /// </summary>
    public void FreeResources(params string[] groupIds)
    {
        for (var i = 0; i < audioGroups.Count; i++)
        {
            if (groupIds.Contains(audioGroups[i].name))
            {
                audioGroups[i].FreeResources();
            }
        }

        for (var i = 0; i < privateAudioGroups.Count; i++)
        {
            if (groupIds.Contains(privateAudioGroups[i].name))
            {
                privateAudioGroups[i].FreeResources();
            }
        }

        if (groupIds.Contains(AudioGroupConst.AUDIOGROUP_VOICES))
        {
            FreeVoicesResources();
        }
    }
    #endregion
}
