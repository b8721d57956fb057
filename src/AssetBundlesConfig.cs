/*
 * Scene component holding test and production base URLs plus a path string for each of iOS, PC and
 * Android.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework;

public class AssetBundlesConfig : MonoBehaviour
{
    public string testEnvUrl;
    public string productionEnvUrl;
    [System.Serializable]
    public class PlatformSettings
    {
        public string path;
    }

    public PlatformSettings ios;
    public PlatformSettings pc;
    public PlatformSettings android;
}
