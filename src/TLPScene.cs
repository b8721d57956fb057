/*
 * Forwards audio play and stop requests to a per-scene audio manager and skips them when none is
 * assigned. On enable it reports a level start to analytics before the base enable. On the first
 * run it seeds lives and the sign reward time before the base start.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;

public class TLPScene : BaseScene {
    [SerializeField]
    [com.CYNORIX.EditorTools.RedNull]
    protected AudioManagerPerScene audioManagerPerScene;
    
    public void PlayAudio(string audioId)
    {
        if (audioManagerPerScene != null){
            audioManagerPerScene.PlayAudio(audioId);
        }
    }

    public AudioManagerPerScene GetAudioManagerPerScene(){
        return this.audioManagerPerScene;
    }

    public void StopAudio(string audioId){
        if (audioManagerPerScene != null){
            audioManagerPerScene.StopAudio(audioId);
        }
    }
    
    protected override void Awake()
    {
        Debug.Log("PersistentDataPath:" + Application.persistentDataPath + 
            " TempDataPath:" + Application.temporaryCachePath);

        base.Awake();
    }

    protected override void OnEnable()
    {
        AnalyticsOnEnable();
        base.OnEnable();
    }

    /// <summary>
    /// Subclasses may override this to report another level name; this one sends the world menu.
    /// </summary>
    protected virtual void AnalyticsOnEnable()
    {
        AnalyticsManager.LevelStarted("Menu_World");
    }

    protected override void Start()
    {
        // -1 is returned only while the key is missing, so this block runs once and then the
        // stored 0 skips it.
        if (PlayerPrefs.GetInt("FIRST_RUN", -1) == -1)
        {
            PlayerPrefs.SetInt("FIRST_RUN", 0);

            // Establecemos vidas del usuario a la máxima
            ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.SetLives(AppData.maxLives);
            ElmeNex.BubbleShooter.Internal.SingletonGameObject<PersistentDataSystem>.Instance.SetLastSignRewardTime(0);
        }

        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

}
