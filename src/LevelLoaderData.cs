/*
 * Serializable Inspector entry pairing a level name with an asset and the parent transform for its
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;
using System;
using com.CYNORIX.AssetObjects;

[Serializable]
public class LevelLoaderData
{
    public string levelName;
    public Transform parent;

    // defined in Inspector
    public com.CYNORIX.AssetObjects.AssetObject asset;
}
