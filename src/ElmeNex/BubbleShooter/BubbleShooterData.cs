using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// The game's setup asset: the kinds of bubbles, the prefabs levels are built from, where
    /// level files live, and the tuning of motion, aiming, input and effects. BubbleShooter works
    /// on a runtime copy.
    /// </summary>
    public class BubbleShooterData : ScriptableObject
    {
        [Header("Bubbles")]
        public List<BubbleData> data = new List<BubbleData>();
        /// <summary>
        /// Pooled instances made up front for each BASE bubble kind.
        /// </summary>
        public int bubblePoolAmmoutById = 10;

        [Header("Prefabs")]
        public List<HexGrid> hexGridPrefabs = new List<HexGrid>();
        public NewShooter NewShooterPrefab;
        public BShooterWall wallPrefab;
        public BShooterWall wallSidePrefab;
        public SpriteRenderer editorBlockedPrefab;
        public SpriteRenderer editorSpecialPivotPrefab;

        /// <summary>
        /// Extension of the level files saved under persistentDataPath, without the dot.
        /// </summary>
        [Header("Levels")]
        public string mapFileExtension = "map";
        /// <summary>
        /// Resources folder of the shipped levels, prefixed to the level name.
        /// </summary>
        public string ResourceLevelsPath = "Levels/";

        [Header("Grids")]
        public float MetersPerSecond = 6f;
        public AnimationCurve AnimationCurveHexGridDisplacement = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        /// <summary>
        /// Step, in world units, at which walls sample their area for cells to block.
        /// </summary>
        public float checkZoneRadio = 0.25f;

        [Header("Impact wobble")]
        public int AnimationDepth = 3;
        public AnimationCurve AnimationCurveOnCollide = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        public float DistancePerLayer = 0.1f;
        public int ExtraIntensityToMainLayer = 2;
        public float AnimationMaxTime = 0.3f;
        public float BubbleAdjustSpeed = 2f;
        public OrphansSetup orphanSetup = new OrphansSetup();

        /// <summary>
        /// Distance from the shooter a touch must move before it aims or can shoot.
        /// </summary>
        [Header("Shooter")]
        public float cancelRadio = 0.5f;
        public LaserSightConfigData laserSightConfigData = new LaserSightConfigData();
        [Range(0f, 1f)]
        public float ratioDistanceBetweenDots = 0.5f;
        public float dotTranslationSpeed = 1f;

        /// <summary>
        /// Longest press, in real seconds, that counts as a click.
        /// </summary>
        [Header("Input")]
        public float timeClick = 0.3f;
        public float inputCooldownSeconds = 0.2f;
        public bool ignoreOneShotGuidedTutorialsSetting;

        public HexGrid GetHexGridPrefabByIndex(int index)
        {
            return hexGridPrefabs[index];
        }
    }
}
