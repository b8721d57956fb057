/*
 * Base MonoBehaviour that links subclasses to the game manager singleton. In play mode, Awake
 * makes sure the singleton exists and caches it and its gameManagerObject for subclasses to use.
 * The remaining lifecycle methods are empty virtuals to override.
 */
using UnityEngine;

namespace com.CYNORIX.GameManagerFramework
{
    public class CustomBase : MonoBehaviour
    {
        protected GameManager gameManager;
        protected GameManagerObject gmObject;

        /// <summary>
        /// Subclasses that override Awake must call base.Awake, or gameManager and gmObject stay
        /// null.
        /// </summary>
        protected virtual void Awake()
        {
            if (Application.isPlaying)
            {
                if (!SingletonGameManager.exists && !SingletonGameManager.applicationQuitting)
                {
                    SingletonGameManager.Instance.Call();
                }

                // While the application is quitting, caching is skipped and both fields stay null.
                if (!SingletonGameManager.applicationQuitting)
                {
                    gameManager = SingletonGameManager.Instance;
                    gmObject = gameManager != null ? gameManager.gameManagerObject : null;
                }
            }
        }

        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDestroy() { }
    }
}
