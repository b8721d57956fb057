using UnityEngine;
using System.Collections.Generic;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

/// <summary>
/// Audio manager by scene. If a scene need especial audio macenges this is his component
/// </summary>
public class AudioManagerPerScene : BubbleShooterMonoBehaviour
{
    public AudioGroupLayered audioGroupLayered;
    public AudioClip SceneBackgroundMusic;
    protected Dictionary<string, PlayAudioBase> audioDict;
	
    #region Mono

    /// <summary>
    /// Collects the PlayAudioBase components under this object by audioId, then starts the scene's
    /// music or fades out the current one when none is set.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        audioDict = new Dictionary<string, PlayAudioBase>();

        // Gets PlayAudioBase from this objectf
        PlayAudioBase[] _aAudio = GetComponents<PlayAudioBase>();
        if (_aAudio != null)
        {
            // This pass only warns and never adds. The children pass below uses
            // GetComponentsInChildren, which also includes components on this object, so those get
            // added there.
            foreach (PlayAudioBase _audio in _aAudio) {
                if (audioDict.ContainsKey(_audio.audioId))
                {
                    Debug.LogWarning(string.Format("[AudioManagerPerScene] PlayAudioBase {0} already exists!!", _audio.audioId));
                }
            }
        }

	
        // Gets PlayAudioBase from Children
        _aAudio = GetComponentsInChildren<PlayAudioBase>();
        if (_aAudio != null)
        {
            foreach (PlayAudioBase _audio in _aAudio) {
                if (audioDict.ContainsKey(_audio.audioId))
                {
                    Debug.LogWarning(string.Format("[AudioManagerPerScene] PlayAudioBase {0} already exists!!", _audio.audioId));
                    // With a duplicate audioId the first one found is kept and later ones are
                    // skipped.
                    continue;
                }
                audioDict.Add(_audio.audioId, _audio);
            }
        }
		
        // Resolves the layered group before any AddAudioLayer or RemoveAudioLayer call uses the
        // field.
        GetAudioLayered();		
        if (SceneBackgroundMusic != null)
        {
            SingletonGameObject<AudioManager>.Instance.PlayBackgroundMusic(SceneBackgroundMusic,true);
        }
        else
        {
            SingletonGameObject<AudioManager>.Instance.StopBackgroundMusic();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        
    }

    #endregion
    /// <summary>
    /// Gets if exists the  PlayAudioBase by id 
    /// </summary>
    /// <param name="audioId"></param>
    /// <returns></returns>
    public PlayAudioBase GetPlayAudioBase(string audioId) {
        // Returns null for an unknown id. Before Start the dictionary is still null, so calling
        // this earlier throws.
        if(!audioDict.ContainsKey(audioId)) {
            return null;
        }
        return audioDict[audioId];
    }
    /// <summary>
    /// Plays audio by id
    /// </summary>
    /// <param name="audioId"></param>
    public void PlayAudio(string audioId) {
        PlayAudioBase _paudio = GetPlayAudioBase(audioId);
        if (_paudio != null)
        {
            _paudio.PlayAudio();
        }
    }
    /// <summary>
    /// Stops audio by id
    /// </summary>
    /// <param name="audioId"></param>
    public void StopAudio(string audioId)
    {
        PlayAudioBase _paudio = GetPlayAudioBase(audioId);
        if (_paudio != null)
        {
            _paudio.StopAudio();
        }
    }
    /// <summary>
    /// gets the audioGroupLayered, looking for it in the children if it is not set
    /// </summary>
    /// <returns></returns>
    public AudioGroupLayered GetAudioLayered()
    {
        if (audioGroupLayered == null)
        {
            audioGroupLayered = GetComponentInChildren<AudioGroupLayered>();
        }
        return audioGroupLayered;
    }
	/// <summary>
    /// Adds a layer to the audioGroupLayered
    /// </summary>
    public void AddAudioLayer()
    {
		Debug.Log("ENTRA ADDLAYER");
        if (audioGroupLayered != null)
        {
            audioGroupLayered.AddLayer();
        }	
    }
    /// <summary>
    /// Removes a layer from the audioGroupLayered
    /// </summary>
    public void RemoveAudioLayer()
    {
        if (audioGroupLayered != null)
        {
            audioGroupLayered.RemoveLayer();
        }
    }
}
