/*
 * Fixed-size pool of AudioSources handed out in rotation. GetAudioSource returns the first idle
 * source or, when all are busy, the least recently handed out one, then moves it to the back of
 * the list. Sources are created only in the constructor and this class never destroys them;
 * FreeResources only stops them and clears their clips.
 */
using System.Collections.Generic;
using UnityEngine;


public class AudioSourcePool
{
    private LinkedList<AudioSource> audioSources;

    public AudioSourcePool(int _maxsounds, GameObject _parent, bool createAsSeparateGameObjects = false, AudioSource _refAudioSource = null)
    {
        audioSources = new LinkedList<AudioSource>();
        for (int i = 0; i < _maxsounds; i++)
        {
            GameObject _obj;
            // With separate objects, each source gets its own child at the parent's position;
            // otherwise all sources sit on the parent itself.
            if (createAsSeparateGameObjects)
            {
                _obj = new GameObject("AudioSource_" + i);
                _obj.transform.position = _parent.transform.position;
                _obj.transform.SetParent(_parent.transform);
            }
            else
            {
                _obj = _parent;
            }

            AudioSource a = _obj.AddComponent(typeof(AudioSource)) as AudioSource;
            // The reference's values are copied onto each new source, except for the three named
            // properties.
            if (_refAudioSource != null)
            {
                a = ComponentUtils.CopyComponentValues<AudioSource>(_refAudioSource, a, new List<string> {
                    "minVolume","maxVolume","rolloffFactor"
                });
            }
            audioSources.AddLast(a);
        }
    }	

    // Get the private AudioSource in the currently AudioSource Pool
    public AudioSource GetAudioSource()
    {
        AudioSource _src = null;
        foreach (AudioSource aSrc in audioSources)
        {
            if (!aSrc.isPlaying)
            {
                _src = aSrc;
                break;
            }
        }
        // For example, with [a, b, c] all playing, a is taken and the list becomes [b, c, a]. A
        // pool built with size zero has no First node.
        if (_src == null)
        {
            _src = audioSources.First.Value;
        }

        // Move it to the end, so when these are used up again, we start using other sound sources (in order)
        audioSources.Remove(_src);
        audioSources.AddLast(_src);

        return _src; 
    }

    public void FreeResources()
    {
        if (audioSources != null)
        {
            foreach (AudioSource aSrc in audioSources)
            {
                if (aSrc != null)
                {
                    if (aSrc.isPlaying)
                    {
                        aSrc.Stop();
                    }
                    aSrc.clip = null;
                }
            }
        }
    }

    /// <summary>
    /// Returns the live list, so changes made through it affect the pool.
    /// </summary>
    public LinkedList<AudioSource> GetPool()
    {
        return audioSources;
    }
}
