using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.CYNORIX.AssetObjects
{
    /// <summary>
    /// An asset loaded on demand from Resources, by its path. assetName is the name it is looked up
    /// by.
    /// </summary>
    [Serializable]
    public class AssetObject
    {
        public string assetName;
        public string path;

        [NonSerialized]
        private Object asset;
        [NonSerialized]
        private ScriptableObject instance;

        public bool isLoaded
        {
            get { return asset != null; }
        }

        public void Load()
        {
            asset = Resources.Load(path);
        }

        public void Load<T>() where T : Object
        {
            asset = Resources.Load<T>(path);
        }

        public GameObject Instantiate()
        {
            return Object.Instantiate(asset) as GameObject;
        }

        /// <summary>
        /// Returns the same copy on every call until Unload. The copy keeps the asset's name, with
        /// no "(Clone)".
        /// </summary>
        public T InstantiateScriptableObject<T>() where T : ScriptableObject
        {
            if (instance == null)
            {
                instance = Object.Instantiate(asset) as T;
                instance.name = asset.name;
            }
            return instance as T;
        }

        public void Unload()
        {
            asset = null;
            instance = null;
        }
    }
}
