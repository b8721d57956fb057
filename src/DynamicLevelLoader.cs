/*
 * Spawns the background and character art for the current level from lists of asset entries filled
 * in the Inspector. Awake looks up the level's GameLevelData by the main BubbleShooter's
 * levelFileName, falling back to "Level_01". It picks one background list by progressValue ranges
 * and one character list at random, and passes each to InstantiateResources. Each entry's asset is
 * loaded and instantiated, and when the entry has a parent the instance is placed at that parent's
 * origin and recorded as main.currCharacter. OnDestroy unloads the assets of three lists before
 * running the base teardown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;
using System;
using com.CYNORIX.AssetObjects;

/// <summary>
/// One asset to spawn and the transform to attach its instance to; with a null parent the instance
/// is left where Instantiate put it and is not recorded in main.currCharacter.
/// </summary>
[Serializable]
public class DynamicLevelLoaderData
{
    public Transform parent;

    // defined in Inspector
    public com.CYNORIX.AssetObjects.AssetObject asset;
}

public class DynamicLevelLoader : BubbleShooterMonoBehaviour
{
    /// <summary>
    /// Level data found in Awake; progressValue decides which background list is spawned.
    /// </summary>
    protected GameLevelData levelData;

    /// <summary>
    /// Background lists, one per scene, filled in the Inspector; Awake spawns one of them chosen by
    /// level progress.
    /// </summary>
    public List<DynamicLevelLoaderData> girlStreet= new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> girlAcademy = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> littlePrinceDesert = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> aviatorYard = new List<DynamicLevelLoaderData>();

    public List<DynamicLevelLoaderData> aviatorHouse = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> littlePrincePlanet = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> littlePrincePlanetDay = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> girlHouse = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> girlRoom = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> kingPlanet = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> youngAviatorDesert = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> motherHouse = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> motherRoom= new List<DynamicLevelLoaderData>();

    public List<DynamicLevelLoaderData> foxMeadow= new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> littlePrinceMeadow= new List<DynamicLevelLoaderData>();

    public List<DynamicLevelLoaderData> foxWheat = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> littlePrinceWheat = new List<DynamicLevelLoaderData>();

    public List<DynamicLevelLoaderData> foxMaze = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> littlePrinceMaze = new List<DynamicLevelLoaderData>();

    /// <summary>
    /// Character lists, one per scene; Awake spawns either charLittlePrincePlanet or
    /// charLittlePrincePlanetDay.
    /// </summary>
    public List<DynamicLevelLoaderData> charGirlStreet = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charGirlAcademy = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charLittlePrinceDesert = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charOldAviatorYard = new List<DynamicLevelLoaderData>();

    public List<DynamicLevelLoaderData> charOldAviatorHouse = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charGirlFoxYard = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charGirlFoxHouse = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charYoungAviatorDesert = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charLittlePrincePlanet = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charLittlePrincePlanetDay = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charGirlHouse = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charGirlRoom = new List<DynamicLevelLoaderData>();

    public List<DynamicLevelLoaderData> charKingPlanet = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charMotherHouse = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charMotherRoom = new List<DynamicLevelLoaderData>();

    public List<DynamicLevelLoaderData> charFoxMeadow = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charLittlePrinceMeadow = new List<DynamicLevelLoaderData>();

    public List<DynamicLevelLoaderData> charFoxWheat = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charLittlePrinceWheat = new List<DynamicLevelLoaderData>();

    public List<DynamicLevelLoaderData> charFoxMaze = new List<DynamicLevelLoaderData>();
    public List<DynamicLevelLoaderData> charLittlePrinceMaze = new List<DynamicLevelLoaderData>();

    protected override void Awake()
    {
        // base.Awake has to run first because it fills main, which the level lookup on the next
        // line reads.
        base.Awake();
        levelData = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName(this.main.levelFileName);

        // A level name with no entry in the persistent data falls back to the first level's data.
        if(levelData == null)
        {
            levelData = SingletonGameObject<PersistentDataSystem>.Instance.gameLevelsData.getLevelDataByName("Level_01");
        }

        // Values 0 through 5 and the <= 24 branch all load littlePrincePlanet, so progress 0 to 24
        // gives that set, and negative values also reach the <= 24 branch. Each later band of 25
        // picks the next set: for example, 60 fails <= 49 and matches <= 74, so girlHouse loads.
        // Anything above 124 loads girlAcademy.
        if (levelData.progressValue == 0)
        {
            InstantiateResources(littlePrincePlanet);
        }
        else if(levelData.progressValue == 1)
        {
            InstantiateResources(littlePrincePlanet);
        }
        else if(levelData.progressValue == 2)
        {
            InstantiateResources(littlePrincePlanet);
        }
        else if(levelData.progressValue == 3)
        {
            InstantiateResources(littlePrincePlanet);
        }
        else if(levelData.progressValue == 4)
        {
            InstantiateResources(littlePrincePlanet);
        }
        else if(levelData.progressValue == 5)
        {
            InstantiateResources(littlePrincePlanet);
        }
        else if(levelData.progressValue <= 24)
        {
            InstantiateResources(littlePrincePlanet);
        }
        else if(levelData.progressValue <= 49)
        {
            InstantiateResources(littlePrincePlanetDay);
        }
        else if(levelData.progressValue <= 74)
        {
            InstantiateResources(girlHouse);
        }
        else if(levelData.progressValue <= 99)
        {
            InstantiateResources(girlRoom);
        }
        else if(levelData.progressValue <= 124)
        {
            InstantiateResources(aviatorHouse);
        }
        else
        {
            InstantiateResources(girlAcademy);
        }


        // The int overload returns 0 to 99, so 0 to 50 (51 of 100 values) picks
        // charLittlePrincePlanet and 51 to 99 picks charLittlePrincePlanetDay.
        int percent = UnityEngine.Random.RandomRange(0, 100);

        if(percent <= 50)
        {
            InstantiateResources(charLittlePrincePlanet);
        }
        else
        {
           InstantiateResources(charLittlePrincePlanetDay);
        }
    }

    /// <summary>
    /// Loads and instantiates every entry in list order; an empty list does nothing. Each entry
    /// that has a parent overwrites main.currCharacter. The character list is spawned after the
    /// background list, so the field ends up holding the last parented instance of the last list
    /// passed in.
    /// </summary>
    protected void InstantiateResources(List<DynamicLevelLoaderData> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].asset.Load();
            GameObject go = list[i].asset.Instantiate();
            if (list[i].parent != null)
            {
                // Passing false keeps the prefab's local transform values relative to the new
                // parent instead of preserving its world position; localPosition is then reset to
                // zero.
                go.transform.SetParent(list[i].parent, false);
                go.transform.localPosition = Vector3.zero;

                main.currCharacter = go;
            }
        }
    }

    protected override void OnDestroy()
    {
        // Only these three lists are unloaded here, each through UnloadList.
        UnloadList(girlStreet);
        UnloadList(littlePrinceDesert);
        UnloadList(aviatorYard);

        base.OnDestroy();
    }

    /// <summary>
    /// Calls Unload on each entry's asset in list order; an empty list does nothing.
    /// </summary>
    protected void UnloadList(List<DynamicLevelLoaderData> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].asset.Unload();
        }
    }
}
