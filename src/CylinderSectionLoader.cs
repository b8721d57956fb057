/*
 * Loads prefabs from Resources asynchronously and makes one instance per path, cached in a
 * path-to-instance map. A path enters the map with a null value the moment it is requested. That
 * marks it pending for IsAlreadyLoaded and lets later callers wait through CallbackWhenLoaded.
 * UnloadGameObject drops the entry and destroys the instance, after which the path can load again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CylinderSectionLoader : MonoBehaviour {

    	/// <summary>
    	/// A null value means requested but not yet instantiated.
    	/// </summary>
    	protected Dictionary<string, GameObject> alreadyLoaded;
    	private GameObject lastCreatedGO;

    	private bool loading = false;

    	/// <summary>
    	/// userData is passed to the callback untouched.
    	/// </summary>
    	public delegate void OnLoadFinishDelegate(CylinderSectionLoader loader, string path, GameObject asset, object userData);

    	private void Awake()
    	{
        		alreadyLoaded = new Dictionary<string, GameObject>();
    	}


    	public void LoadGameObject(string path, out bool wasAlreadyLoaded, OnLoadFinishDelegate callback = null, object userData = null)
    	{
        		GameObject go = null;
        		if (alreadyLoaded.ContainsKey(path))
        		{
            			go = alreadyLoaded[path];
            			wasAlreadyLoaded = true;
            			if (callback != null)
            			{
                			// A cached path calls back at once. If it is still pending, go is null
                			// here, and the call waits for the instance its load makes.
                			if (go == null)
                    				StartCoroutine(CallbackWhenLoaded(path, callback, userData));
                			else
                    				callback(this, path, go, userData);
            			}
        		}
        		else
        		{
            			// Reserved before the coroutine starts, so a second request in the same
            			// frame takes the cached branch.
            			alreadyLoaded.Add(path, null);
            			wasAlreadyLoaded = false;

            			StartCoroutine(LoadAndCallback(path, callback, userData));
        		}
    	}

    	/// <summary>
    	/// Convenience overload that discards the wasAlreadyLoaded flag.
    	/// </summary>
    	public void LoadGameObject(string path, OnLoadFinishDelegate callback, object userData = null)
    	{
        		bool wasAlreadyLoaded = false;
        		LoadGameObject(path, out wasAlreadyLoaded, callback, userData);
    	}

    	/// <summary>
    	/// Also true for pending paths, not only finished ones.
    	/// </summary>
    	public bool IsAlreadyLoaded(string path)
    	{
        		return alreadyLoaded.ContainsKey(path);
    	}

    	public void UnloadGameObject(GameObject go)
    	{
        		if (go != null && alreadyLoaded.ContainsValue(go))
        		{
            			string path = string.Empty;
            			// Reverse lookup from the instance to its path.
            			foreach (string key in alreadyLoaded.Keys)
            			{
                			if (alreadyLoaded[key]==go)
                			{
                    				path = key;
                			}
            			}
            			alreadyLoaded.Remove(path);
            			Destroy(go);
        		}
    	}

   	protected IEnumerator CallbackWhenLoaded(string path, OnLoadFinishDelegate callback, object userData)
    	{
        		// Polls once per frame. If the entry is removed while still null, the callback is
        		// never made.
        		while (alreadyLoaded.ContainsKey(path) && alreadyLoaded[path] == null)
        		{
           			 yield return null;
        		}
        		if (alreadyLoaded.ContainsKey(path))
        		{
            			callback(this, path, alreadyLoaded[path], userData);
        		}
    	}

   	protected IEnumerator LoadAndCallback(string path, OnLoadFinishDelegate callback, object userData = null)
    	{
        		ResourceRequest res = Resources.LoadAsync(path);
        		while (!res.isDone)
        		{
           			 yield return null;
        		}
        		// When the asset is missing, the null entry stays, so IsAlreadyLoaded keeps
        		// returning true for this path.
        		if (res != null && res.asset != null)
        		{
            			GameObject go = Instantiate(res.asset as GameObject);
            			go.name = res.asset.name;
            			// Re-adds the entry if it was removed while loading; otherwise it fills
            			// the reservation.
            			if (!alreadyLoaded.ContainsKey(path))
            			{
                			alreadyLoaded.Add(path, go);
            			} 
				else 
				{
                			alreadyLoaded[path]=go;
            			}

            			// Deactivated before the callback, so the receiver decides when it
            			// appears.
            			go.SetActive(false);
            			if(callback!=null)
            			{
                			callback(this, path, go, userData);
            			}
        		}
        		else
        		{
           			 Debug.LogError("Prefab "+path+" destruido");
        		}
    	}
}
