using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace com.CYNORIX.GameManagerFramework
{
    /// <summary>
    /// Persistent scene flow. LoadLevel unloads the current scene through the engine and, once the
    /// new one has woken, makes its BaseScene the current scene and calls its Init.
    /// </summary>
    public class GameManager : SingletonGameManager
    {
        [Serializable]
        public class SceneEvent : UnityEvent<BaseScene> { }

        /// <summary>
        /// Coroutines hooked to run before a scene unloads. The code only ever unregisters from it;
        /// nothing registers, so there is nothing to run.
        /// </summary>
        public class CoroutineFuncs
        {
            public void RemoveFunc<T>(Func<T, IEnumerator> func)
            {
            }
        }

        public GameManagerObject gameManagerObject;
        public BaseScene currentScene;
        public bool isLoading;
        /// <summary>
        /// Set once the scene the game started in has been initialized.
        /// </summary>
        public new bool initialized;
        public event Action OnInitializeGameManager;
        public SceneEvent BeforeUnloadLevel = new SceneEvent();
        public SceneEvent AfterInitLevel = new SceneEvent();
        public CoroutineFuncs BeforeUnloadLevelCoroutine = new CoroutineFuncs();

        private int loadRequest;
        private bool levelWasLoaded;

        public override void Initialize()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// The first scene was loaded by the engine, so it is initialized here, after all its
        /// objects have woken.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            InitScene();
            initialized = true;
            if (OnInitializeGameManager != null)
                OnInitializeGameManager();
        }

        /// <summary>
        /// Does nothing; calling it creates the manager.
        /// </summary>
        public void Call()
        {
        }

        /// <summary>
        /// Returns at once with isLoading set; the load happens in later frames, so listeners added
        /// right after the call still hear AfterInitLevel. A newer LoadLevel, even one made from a
        /// scene's OnLevelWasLoaded, takes over from this one.
        /// </summary>
        public void LoadLevel(string sceneName)
        {
            isLoading = true;
            StartCoroutine(LoadLevelProcess(sceneName, ++loadRequest));
        }

        private IEnumerator LoadLevelProcess(string sceneName, int request)
        {
            BeforeUnloadLevel.Invoke(currentScene);
            yield return null;
            if (request != loadRequest)
                yield break;

            levelWasLoaded = false;
            Application.LoadLevel(sceneName);
            while (!levelWasLoaded)
                yield return null;
            if (request != loadRequest)
                yield break;

            InitScene();
        }

        private void OnLevelWasLoaded(int level)
        {
            levelWasLoaded = true;
        }

        private void InitScene()
        {
            currentScene = FindObjectOfType<BaseScene>();
            if (currentScene != null)
                currentScene.Init();
            AfterInitLevel.Invoke(currentScene);
            isLoading = false;
        }
    }
}
