using System.Collections.Generic;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;

public class AudioGroupLayered : AudioGroup
{
    /// <summary>
    /// Indica si se deshabilita el sistema de inicia el más tarde posible, cuando algún cliente lo pide.
    /// </summary>
    public bool autoStart = true;
    /// <summary>
    /// Indica la capa donde las herramientas de edición podrán saber en qué capa estaban.
    /// </summary>
    public int currentLayer = -1;

    /// <summary>
    /// Identificado en el proyecto de Bubble Shooter para manejar los volúmenes de los Audios en el PersistentDataSystem
    /// </summary>
    public string id = string.Empty;
    [Range(0, 1)]
    public float volume = 1;
    [Range(0, 1)]
    public float pitch = 1;
    public bool forceTimeSamples = false;

    public AudioClip[] audioClips;

    protected AudioSource[] audioSources;
    protected bool _isPlaying = false;

    public AudioGroupLayered() { }

    void Awake() {
        // The pool holds one source per clip, so clip i always maps to layer i.
        config = new AudioGroupConfig(id, audioClips.Length, volume, pitch);
    }

    protected override void Start() {
        base.Start();
        // Builds the pool here directly, without InitializeAudioGroup, so the saved mute state is
        // not read.
        pool = new AudioSourcePool(config.poolSize, gameObject);
        audioSources = new AudioSource[audioClips.Length];

        LinkedList<AudioSource> _pool = pool.GetPool();
        var enumerator = _pool.GetEnumerator();
        int i = 0;
        while (enumerator.MoveNext()) {
            // Relies on the pool list having exactly audioClips.Length entries.
            audioSources[i] = enumerator.Current;
            i++;
        }

        if (autoStart) {
            // All layers start looping at volume zero together so they stay aligned; AddLayer then
            // makes the first one audible.
            StartLayeredAudio();
            AddLayer();
        }
    }

    protected override void Initialize() {
        base.Initialize();

        AudioManager.Instance.RegisterPrivateAudioGroup(this);
    }

    protected virtual void StartLayeredAudio() {
        if (!_isPlaying) {
            for (int i = 0; i < audioClips.Length; i++) {
                // Zero volume keeps each layer silent until AddLayer raises it.
                PlaySound(audioClips[i], 0, pitch, true);
            }
            _isPlaying = true;
        }
    }

    /// <summary>
    /// Stops at the last layer, so extra calls do nothing. currentLayer -1 means no audible layer.
    /// </summary>
    public void AddLayer() {
        if (!_isPlaying)
            StartLayeredAudio();

        if (currentLayer < audioSources.Length - 1) {
            currentLayer++;
            SetLayerVolume(currentLayer, config.volume);
        }
    }

    public void RemoveLayer() {
        if (_isPlaying && currentLayer >= 0) {
            SetLayerVolume(currentLayer, 0f);
            currentLayer--;
        }
    }

    public void SetLayerVolume(int layer, float volume) {
        if (layer >= 0 && layer < audioSources.Length) {
            // The group volume is not part of this product, only master times the given value.
            audioSources[layer].volume = AudioManager.Instance.masterVolume * volume;
        }
    }

    public void SetVolumeAll(float volume) {
        for (int i = 0; i < audioSources.Length; i++) {
            audioSources[i].volume = AudioManager.Instance.masterVolume * volume;
        }
    }

    /// <summary>
    /// Only layers up to currentLayer get the group volume; higher ones stay silent.
    /// </summary>
    public override void UpdateVolume() {
        for (int i = 0; i <= currentLayer; i++) {
            SetLayerVolume(i, config.volume);
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (SingletonGameObject<AudioManager>.exists) {
            AudioManager.Instance.UnRegisterPrivateAudioGroup(this);
        }
    }

    protected virtual void Update() {
        // Esta línea ha sido activada para evitar picos de voz cuando se vuelve a
        // reanudar y los diferentes AudioManager no estén sincronizados.
        if (forceTimeSamples && _isPlaying) {
            // Copies the first layer's sample position to the others each frame to keep every
            // layer in step.
            int _timeSamples = audioSources[0].timeSamples;
            for (int i = 1; i < audioSources.Length; i++) {
                audioSources[i].timeSamples = _timeSamples;
            }
        }
    }
}
