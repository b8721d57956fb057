using UnityEngine;

namespace com.CYNORIX.GameManagerFramework
{
    /// <summary>
    /// One instance per type. The bubble shooter's ElmeNex.BubbleShooter.Internal.SingletonGameObject
    /// and the global SingletonGameObject derive from this class, so all three names share the same
    /// instance of a type.
    /// </summary>
    public class SingletonGameObject<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        /// <summary>
        /// Set once this type's instance receives OnApplicationQuit; Instance creates nothing after
        /// that.
        /// </summary>
        public static bool applicationQuitting { get; private set; }

        protected bool initialized;

        /// <summary>
        /// Finds the instance, or creates it on a new GameObject when there is none. While the
        /// application is quitting it only returns what exists.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null && !applicationQuitting)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        // Awake publishes the new instance before Initialize runs.
                        new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Reads the instance without creating one.
        /// </summary>
        public static bool exists
        {
            get { return instance != null; }
        }

        /// <summary>
        /// Runs once, from Awake, after the instance is published, so it may use Instance.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// A second copy, such as the one in a reloaded scene, destroys its GameObject and is not
        /// initialized.
        /// </summary>
        protected virtual void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this as T;
            Initialize();
            initialized = true;
        }

        protected virtual void Start() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
                Destroyed();
            }
        }

        /// <summary>
        /// Called when the published instance is destroyed.
        /// </summary>
        protected virtual void Destroyed()
        {
        }

        private void OnApplicationQuit()
        {
            applicationQuitting = true;
        }
    }
}
