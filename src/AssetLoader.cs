/*
 * Builds a lookup of assets stored in remote asset bundles and loads them on request, falling back
 * to Resources when an asset is not listed. On Awake a coroutine downloads each bundle URL in
 * order, reads its AssetBundleIndex and records every listed path as a LoadedAssetInfo in both a
 * list and a path-keyed dictionary, then unloads the bundles again. The static LoadAssetByPath and
 * LoadAssetByName look an asset up in those collections and run LoadAndCallback, which downloads
 * the owning bundle and hands the loaded object to the caller's callback on a later frame.
 * Unlisted assets are loaded from Resources and the callback runs at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ElmeNex.BubbleShooter.Internal;
using System;
using System.IO;


[System.Serializable]
public class LoadedAssetInfo
{
    public string name;
    public string extension;
    public string fullPath;
    public string bundleID;
    public LoadedAssetInfo()
    {
        
    }
    /// <summary>
    /// Splits a full path into name and extension: "Bubbles/red.prefab" gives name "red" and
    /// extension ".prefab", and the full path is kept as given.
    /// </summary>
    public LoadedAssetInfo(string fullpath, string bundleID) : this(Path.GetFileNameWithoutExtension(fullpath), Path.GetExtension(fullpath), fullpath, bundleID)
    {

    }
    public LoadedAssetInfo(string name, string extension, string fullpath, string bundleID)
    {
        this.name = name;
        this.extension = extension;
        this.fullPath = fullpath;
        this.bundleID = bundleID;
    }
}
public class AssetLoader : BubbleShooterSingleton<AssetLoader> {

    /// <summary>
    /// Assets recorded from the bundle indexes; LoadAssetByName searches it linearly by name, and
    /// DownloadBundleAndLoadPaths checks it to skip paths already recorded.
    /// </summary>
    public List<LoadedAssetInfo> pathsInAssetBundles;
    /// <summary>
    /// Same entries keyed by full path, giving LoadAssetByPath a direct lookup.
    /// </summary>
    private Dictionary<string, LoadedAssetInfo> hashedItems;
    /// <summary>
    /// Bundle URLs processed in list order at startup; each URL doubles as the bundleID stored on
    /// its assets.
    /// </summary>
    public List<string> assetBundleUrls;

    protected override void Awake()
    {
        base.Awake();
        InitBundles();
    }
    protected override void Start()
    {
        base.Start();
    }
    void InitBundles()
    {
        StartCoroutine(InitBundlesCoroutine());
    }
    IEnumerator InitBundlesCoroutine()
    {
        // StartCoroutine runs this body up to its first yield immediately, so the dictionary
        // exists by the time Awake returns; loads requested before the downloads finish find no
        // entry and fall back to Resources.
        hashedItems = new Dictionary<string, LoadedAssetInfo>();
        yield return StartCoroutine(LoadAllBundles());
        // Bundles are unloaded only after every index is read; the recorded infos stay, and each
        // later load downloads its bundle again.
        yield return StartCoroutine(UnLoadAllBundles());
        DebugColor.Log("LOAD IN CACHE FINISHED", "magenta", true);
    }
    IEnumerator LoadAllBundles()
    {
       

        foreach (string url in assetBundleUrls)
        {
            yield return StartCoroutine(DownloadBundleAndLoadPaths(url));
        }
    }
    IEnumerator UnLoadAllBundles()
    {


        foreach (string url in assetBundleUrls)
        {
            yield return StartCoroutine(UnLoadBundle(url));
        }
    }
    IEnumerator UnLoadBundle(string url)
    {
        AssetBundleManager.Unload(url, 1, true);
        yield return null;
    }

    IEnumerator DownloadBundleAndLoadPaths(string url)
    {
        yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(url, 1 ));
        int version = 1; // The same version is used all the time.
        AssetBundle curBundle = AssetBundleManager .getAssetBundle (url, version);      
        AssetBundleIndex curAssetBundleIndex = AssetBundleManager.GetAssetBundleIndex(curBundle);
        
        foreach (AssetBundleElement e in curAssetBundleIndex.assets)
        {
            // A path already in the list is skipped, so the first URL that lists a path owns it
            // and the dictionary never receives a duplicate key.
            if (pathsInAssetBundles.FindAll(x => x.fullPath == e.path).Count == 0)
            {
                // The bundle's URL is kept as bundleID so LoadAndCallback knows which bundle to
                // fetch.
                LoadedAssetInfo asset = new LoadedAssetInfo(e.path, url);
                pathsInAssetBundles.Add(asset);
                hashedItems.Add(e.path, asset);
            }
        }
       

    }
   /// <summary>
   /// Downloads the bundle through AssetBundleManager with version 1, loads the named asset as T
   /// and passes it to callback; LoadAsset yields null when no asset of that name and type exists.
   /// </summary>
   public IEnumerator LoadAndCallback<T>(string bundleID, string name, Action<T> callback) where T: UnityEngine.Object
   {
        
        yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(bundleID, 1));
        AssetBundle bund = AssetBundleManager.getAssetBundle(bundleID, 1);
        T toReturn = bund.LoadAsset<T>(name);
        callback(toReturn);
    }

    /// <summary>
    /// Listed paths load asynchronously from their bundle by file name without extension; other
    /// paths go straight to Resources.Load, whose result becomes null through the as-cast when it
    /// is not a T. Unlike LoadAssetByName, this reads Instance without checking exists first.
    /// </summary>
    public static void LoadAssetByPath<T>(string path, Action<T> callback) where T: UnityEngine.Object
    {
        if (SingletonGameObject<AssetLoader>.Instance.hashedItems.ContainsKey(path))
        {
            LoadedAssetInfo info = SingletonGameObject<AssetLoader>.Instance.hashedItems[path];
            string name = info.name;
            SingletonGameObject<AssetLoader>.Instance.StartCoroutine(SingletonGameObject<AssetLoader>.Instance.LoadAndCallback<T>(info.bundleID, name , callback));
        }
        else
        {
            callback(Resources.Load(path) as T);
        }
    }

    /// <summary>
    /// Matches the first recorded asset whose name, the file name without extension, equals
    /// assetName; when none matches or no AssetLoader exists, assetName is loaded from Resources
    /// and the callback runs synchronously.
    /// </summary>
    public static void LoadAssetByName<T>(string assetName, Action<T> callback) where T: UnityEngine.Object
    {
        if (SingletonGameObject<AssetLoader>.exists)
        {
            List<LoadedAssetInfo> assets = SingletonGameObject<AssetLoader>.Instance.pathsInAssetBundles;
            LoadedAssetInfo info = assets.Find(x => x.name == assetName);
            if (info != null)
            {
                SingletonGameObject<AssetLoader>.Instance.StartCoroutine(SingletonGameObject<AssetLoader>.Instance.LoadAndCallback<T>(info.bundleID, assetName, callback));
            } else
            {
                callback(Resources.Load(assetName) as T);
            }
            
        }
        else
        {
            callback(Resources.Load(assetName) as T);
        }
    }
}
