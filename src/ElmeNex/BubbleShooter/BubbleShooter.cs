/*
 * Coordinates one bubble shooter match as a singleton component. It holds the scene references,
 * runs a small state machine through SetState, and re-broadcasts notifications from other
 * components as UnityEvents and C# events. Entering START_GAME loads data if the previous state
 * was not LOAD_DATA, clears the result flags, fills the bubble data lookup by id and starts the
 * level. It keeps lists of the bubble ids present, taken from the saved level setup and from the
 * live grid, and draws random bubble data from those lists for bullets. Win and Lose mostly record
 * flags; TestResult, run when focus data are depleted, turns them into win, lose and finished
 * events. Level time grows in Update only while counting is enabled and not paused.
 */
using COM.ElmeNex.Common.Time;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter.Internal.DesignPatternUtils;
using Settworks.Hexagons;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// OnLoadDataBegin calls Initialize when the base class's initialized flag is false, so a game
    /// can be started without an earlier explicit initialization.
    /// </summary>
    [DisallowMultipleComponent]
    public class BubbleShooter : SingletonGameObject<BubbleShooter>
    {

        /// <summary>
        /// START_GAME also does the LOAD_DATA work whenever the previous state was not LOAD_DATA,
        /// so going from NULL straight to START_GAME loads and starts in one call.
        /// </summary>
        public enum STATE
        {
            NULL,
            LOAD_DATA,
            START_GAME
        }

        public bool forceGuillermoRataSinPro = false;

        /// <summary>
        /// Set true in OnStartGameBegin and false in DestroyCurrentGame; the
        /// bubbleShooterGameStarted property exposes it read-only.
        /// </summary>
        protected bool _bubbleShooterGameStarted = false;

        /// <summary>
        /// SetState moves CurrentState into LastState before entering the new state, and
        /// OnStateBegin uses LastState to decide whether data must be loaded.
        /// </summary>
        STATE CurrentState = STATE.NULL;
        STATE LastState = STATE.NULL;

        /// <summary>
        /// Win sets this flag; TestResult reads it, fires the win events and then clears it.
        /// </summary>
        public bool bubbleWinned = false;

        public bool bubbleLosed = false;

        /// <summary>
        /// Guards OnBubbleGameFinished so QuitGame and TestResult raise it at most once; starting a
        /// game or either Continue method clears it again.
        /// </summary>
        public bool bubbleFinished = false;

        /// <summary>
        /// HandleBulletShot sets this on the first shot and FinishStartBubbleShooter clears it;
        /// Retry puts back the value it had before the restart.
        /// </summary>
        public bool UserShootForFirstTime = false;

        /// <summary>
        /// Filled by Win and Lose without duplicates; TestResult logs them, passes the first lose
        /// entry to OnBubbleGameLose, then clears both lists.
        /// </summary>
        public List<BSGameConditionBase> bubbleWinnedConditions = new List<BSGameConditionBase>();
        public List<GameConditionData> bubbleLosedConditions = new List<GameConditionData>();

        /// <summary>
        /// CollidedBullet hands every bullet hit to this provider, and ValidateSettings does not
        /// check it, so it must be assigned before any bullet collides.
        /// </summary>
        public Turns turnsProvider = null;

        [BHeader("Bubble Shooter", "Main Instances")]
        public BShooterLevel level;
        /// <summary>
        /// Initialize replaces this with a clone made by Instantiate, so all later reads and writes
        /// during play go to the copy.
        /// </summary>
        public BubbleShooterData bShooterData;
        public StructureProvider sProvider;
        public NewShootersManager newShootersManager;
        public Camera camera;
        public BShooterCollisionsHandler collisionHandler;
        public BShooterGameConditionsManager gameConditionsManager;
        /// <summary>
        /// Its first child is the visible quad; the SetDisplacementLimit methods resize this rect
        /// and record the corners in the level data.
        /// </summary>
        public RectTransform displacementLimits;
        public PowerUpMgr powerUpMgr;
        /// <summary>
        /// Activated in Initialize when the BubbleShooter_Editor preference equals 1; nothing here
        /// deactivates it.
        /// </summary>
        public GameObject bShooterLevelEditorGameObject;
        public GameObject currCharacter;

        [MHeader("Engine Configuration")]
        public List<BSMatchConditionBase> conditions = new List<BSMatchConditionBase>();

        [Space(10)]
        public string levelFileName = "defaultMap";

        public bool DrawDebug = false;

        /// <summary>
        /// Stored score for levelFileName, read from the persistent data system each time a game
        /// starts.
        /// </summary>
        public int LastScore = 0;

        /// <summary>
        /// Layer index that CreateLayerMaskInfo turns into a one-layer mask on every enable.
        /// </summary>
        [Layer]
        public int VisualLayer = 0;

        protected LayerMask _visualLayerMask;

        /// <summary>
        /// Layer index that CreateLayerMaskInfo turns into the mask returned by raysLayerMask.
        /// </summary>
        [Layer]
        public int RaysLayer = 0;

        protected LayerMask _raysLayerMask;

        /// <summary>
        /// Seconds of play added in Update; levelTime exposes it rounded down.
        /// </summary>
        [SerializeField]
        protected float _levelTime = 0f;

        /// <summary>
        /// Cleared after loading, on destroy and when a result is decided; set by
        /// HandleFocusDatasDepleted and ContinueTimedGame.
        /// </summary>
        protected bool mustCountTime = false;

        /// <summary>
        /// Set when a game starts and cleared by HandleGameplayFinished.
        /// </summary>
        public bool playing = false;

        public bool isEditing = false;


        /// <summary>
        /// Separate from mustCountTime: Update adds time only when this is false and mustCountTime
        /// is true, and resetLevelTime changes neither flag.
        /// </summary>
        protected bool _levelTimePaused = false;

        #region Events
        [MHeader("Engine Events")]
        public BSBoolEvent OnEditorToggle = new BSBoolEvent();

        [MHeader("Match Events")]
        public UnityEvent OnBubbleGameFinished = new UnityEvent();

        public UnityEvent OnBubbleGameContinued = new UnityEvent();

        public UnityEvent OnBubbleGameInitializationStart = new UnityEvent();
        public UnityEvent OnBubbleGameSoftReset = new UnityEvent();
        public UnityEvent OnBubbleGameStartReady = new UnityEvent();
        public UnityEvent OnBubbleGameRetry = new UnityEvent();
        public UnityEvent OnBubbleGameLoaded = new UnityEvent();
        public UnityEvent OnBubbleQuery = new UnityEvent();
        public BSBoolEvent OnDestroyGameplay = new BSBoolEvent();

        /// <summary>
        /// Plain C# event, raised through HandleSpawnBubbleOnLevelStart only when it has
        /// subscribers.
        /// </summary>
        public event Action<Bubble> OnSpawnBubbleOnLevelStart;
        public BSBoolIntEvent OnGameplayFinishEvent = new BSBoolIntEvent();

        public UnityEvent OnBubbleGameWin = new UnityEvent();
        public BSGameConditionDataEvent OnBubbleGameLose = new BSGameConditionDataEvent();

        public BSShooterEvent OnShooterIn = new BSShooterEvent();
        public BSShooterEvent OnShooterOut = new BSShooterEvent();
        #endregion

        #region Turn Events
        [MHeader("Turn Events")]
        public BSBulletEvent OnBulletDestroyed = new BSBulletEvent();
        public BSBulletImpactEvent OnShootEnded = new BSBulletImpactEvent();
        public BSBoolEvent OnFocusDatasDepleted = new BSBoolEvent();
        public BSFocusDataTurnEvent OnBubblesMatched = new BSFocusDataTurnEvent();
        public UnityEvent OnObjectivePivotOccupied = new UnityEvent();
        public UnityEvent OnTimeLevelReached = new UnityEvent();
        #endregion

        #region Bubble Events
        [MHeader("Bubble Events")]
        public BSBubbleEvent OnBubbleMatchedAndDestroyed = new BSBubbleEvent();
        public BSBubbleEvent OnBubbleIndirectImpacted = new BSBubbleEvent();
        public BSHexGridEvent OnBubbleDestroyedOutOfTurn = new BSHexGridEvent();
        public BSBubbleEvent OnBubbleCreated = new BSBubbleEvent();

        public event Action<Bubble> OnBubbleOrphan;

        public event Action<BSHexCoord> OnFreeObjectivePivot;
        public event Action<BubbleExplosionFX, int> OnWinFiestaBubbleDestroyed;

        public BSBulletEvent OnBubbleEnterPortal = new BSBulletEvent();
        public BSBulletEvent OnBubbleExitPortal = new BSBulletEvent();
        #endregion

        #region Shooter and Bullet Events
        [MHeader("Shooter and Bullet Events")]
        public BSShootBulletEvent OnBulletShot = new BSShootBulletEvent();
        public UnityEvent OnInactive = new UnityEvent();
        public BSBulletEvent OnShooterBulletChanged = new BSBulletEvent();

        public BSBulletImpactEvent OnBulletImpact = new BSBulletImpactEvent();
        public BSBulletEvent OnBulletExitScreen = new BSBulletEvent();
        #endregion

        /// <summary>
        /// Ids of NORMAL bubbles in the live grid and the BASE-type subset;
        /// CalculateBubblesIdsInScene rebuilds both before most queries that read them.
        /// </summary>
        public List<int> bubblesIdsInScene = new List<int>();
        public List<int> baseBubblesIdsInScene = new List<int>();

        /// <summary>
        /// Same kind of id lists taken from the level's saved hex grid data by
        /// CalculateBubblesIdsInSceneSetup and read by GetRandomBulletDataFromLevelSetup.
        /// </summary>
        public List<int> bubblesIdsInSceneSetup = new List<int>();
        public List<int> baseBubblesIdsInSceneSetup = new List<int>();

        /// <summary>
        /// Filled by CacheBubblesData at game start and cleared by DestroyCurrentGame;
        /// GetBubbleDataById indexes it directly, so any lookup before caching or after destruction
        /// throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<int, BubbleData> bubbleDataByID = new Dictionary<int, BubbleData>();

        public int shootersReloadSlots = 2;

        public bool bubbleShooterGameStarted
        {
            get { return _bubbleShooterGameStarted; }
        }

        /// <summary>
        /// The data asset is cloned before ValidateSettings runs, and the editor preference is read
        /// only here, so changing it later has no effect until the next initialization.
        /// </summary>
        public override void Initialize()
        {
            bShooterData = Instantiate(bShooterData);
            ValidateSettings();

            bool editor = false;
            if (PlayerPrefs.HasKey("BubbleShooter_Editor"))
            {
                editor = PlayerPrefs.GetInt("BubbleShooter_Editor") == 1;
            }
            if (editor)
            {
                bShooterLevelEditorGameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Mask built from VisualLayer by CreateLayerMaskInfo; it stays at its default until the
        /// first OnEnable.
        /// </summary>
        public LayerMask VisualLayeLayerMask
        {
            get { return _visualLayerMask; }
        }

        public LayerMask raysLayerMask
        {
            get { return _raysLayerMask; }
        }

        /// <summary>
        /// Joins the persistent data folder, the platform separator, the name, a dot and the map
        /// extension; for example name level1 with extension map gives the folder path followed by
        /// /level1.map where the separator is a slash.
        /// </summary>
        public string completeLevelPath
        {
            get
            {
                return Application.persistentDataPath + Path.DirectorySeparatorChar + levelFileName + "." + bShooterData.mapFileExtension;
            }
        }

        public string levelFileNameWithExtension
        {
            get { return levelFileName + "." + bShooterData.mapFileExtension; }
        }

        /// <summary>
        /// Rounds the accumulated seconds down, so 12.9 seconds reads as 12.
        /// </summary>
        public int levelTime
        {
            get { return Mathf.FloorToInt(_levelTime); }
        }

        /// <summary>
        /// Same path as completeLevelPath but for any level name; ParseLevelData tests it for
        /// existence and ReadContents opens it.
        /// </summary>
        public string GetCompleteLevelPath(string lname)
        {
            return Application.persistentDataPath + Path.DirectorySeparatorChar + lname + "." + bShooterData.mapFileExtension;
        }

        public string GetLevelFileNameWithExtension(string lname)
        {
            return lname + "." + bShooterData.mapFileExtension;
        }

        /// <summary>
        /// SetState calls this before every change of state; it has no body, so leaving a state
        /// runs no cleanup.
        /// </summary>
        void OnStateEnd(STATE currentState, STATE lastState)
        {
        }

        /// <summary>
        /// Makes sure Initialize has run, lets the level prepare its data and stops time counting
        /// before announcing OnBubbleGameLoaded.
        /// </summary>
        void OnLoadDataBegin()
        {
            if (!initialized)
            {
                Initialize();
            }
            level.InitBubbleShooterData();
            mustCountTime = false;
            OnBubbleGameLoaded.Invoke();
        }

        /// <summary>
        /// The id lookup is rebuilt here before level.StartBubbleShooter because DestroyCurrentGame
        /// clears it, and every GetBubbleDataById call depends on it.
        /// </summary>
        void OnStartGameBegin()
        {
            //inicializamos variables
            bubbleWinned = false;
            bubbleLosed = false;
            bubbleFinished = false;
            OnBubbleGameInitializationStart.Invoke();
            _bubbleShooterGameStarted = true;
            //Instanciamos los bubbles
            CacheBubblesData();

            level.StartBubbleShooter();

            playing = true;

            // The stored score is read after the level has been started and the playing flag set.
            PersistentDataSystem persistenData = PersistentDataSystem.Instance;
            LastScore = persistenData.GetLevelScore(levelFileName);
        }

        /// <summary>
        /// Completes a start by clearing the first-shot flag, raising OnBubbleGameStartReady and
        /// zeroing the timer; time counting itself only begins with HandleFocusDatasDepleted.
        /// </summary>
        public void FinishStartBubbleShooter()
        {

            UserShootForFirstTime = false;
            OnBubbleGameStartReady.Invoke();
            resetLevelTime();
        }

        /// <summary>
        /// DestroyCurrentGame sets NULL, so START_GAME is a real change that loads data again; the
        /// first-shot flag is captured beforehand and written back after the restart, so a retry
        /// keeps the value it had.
        /// </summary>
        public void Retry()
        {
            bool userShootFirstTime = UserShootForFirstTime;
            DestroyCurrentGame();
            SetState(STATE.START_GAME);
            UserShootForFirstTime = userShootFirstTime;
            OnBubbleGameRetry.Invoke();
        }
        void OnStateBegin(STATE currentState, STATE lastState)
        {
            switch (currentState)
            {
                case STATE.LOAD_DATA:
                    OnLoadDataBegin();
                    break;

                case STATE.START_GAME:
                    if (lastState != STATE.LOAD_DATA)
                    {
                        OnLoadDataBegin();
                    }
                    OnStartGameBegin();
                    break;
                case STATE.NULL:
                default:
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the state is unchanged unless force is true; forcing START_GAME while
        /// already in START_GAME makes LastState START_GAME, so data loading runs again as well.
        /// </summary>
        public void SetState(STATE state, bool force = false)
        {
            if (CurrentState != state || force)
            {
                OnStateEnd(CurrentState, LastState);
                LastState = CurrentState;
                CurrentState = state;
                OnStateBegin(CurrentState, LastState);
            }
        }

        /// <summary>
        /// True when a bullet limit exists and shots remain, or when there is neither a bullet
        /// limit nor any time condition. For example, a limit with 0 shots left gives false, no
        /// limit but one time condition gives false, and no limit with no time conditions gives
        /// true.
        /// </summary>
        public bool HasMovements()
        {
            return (gameConditionsManager.hasBulletsLimitCondition && gameConditionsManager.shotsRemaining > 0) ||
                ((gameConditionsManager.timeConditions.Count == 0) && !gameConditionsManager.hasBulletsLimitCondition);
        }

        /// <summary>
        /// Masks are rebuilt on every enable before the base handler runs, and DontDestroyOnLoad
        /// keeps the object through scene loads.
        /// </summary>
        protected override void OnEnable()
        {
            CreateLayerMaskInfo();
            DontDestroyOnLoad(base.gameObject);
            base.OnEnable();
        }

        /// <summary>
        /// Turns the layer index into its name and back into a mask with only that layer's bit; for
        /// example a named layer 8 gives mask value 256.
        /// </summary>
        protected void CreateLayerMaskInfo()
        {
            _visualLayerMask = LayerMask.GetMask(LayerMask.LayerToName(VisualLayer));
            _raysLayerMask = LayerMask.GetMask(LayerMask.LayerToName(RaysLayer));
        }

        /// <summary>
        /// Checks the references in a fixed order and reports only the first null one through
        /// Utils.ErrorQuit; turnsProvider, the editor object and currCharacter are not checked.
        /// </summary>
        protected void ValidateSettings()
        {
            if (level == null)
            {
                Utils.ErrorQuit("level instance can't be null");
            }
            else if (bShooterData == null)
            {
                Utils.ErrorQuit("bshooter data instance can't be null");
            }
            else if (sProvider == null)
            {
                Utils.ErrorQuit("structure provider instance can't be null");
            }
            else if (newShootersManager == null)
            {
                Utils.ErrorQuit("newShootersManager instance can't be null");
            }
            else if (camera == null)
            {
                Utils.ErrorQuit("camera instance can't be null");
            }
            else if (collisionHandler == null)
            {
                Utils.ErrorQuit("collisionHandler instance can't be null");
            }
            else if (gameConditionsManager == null)
            {
                Utils.ErrorQuit("gameConditionsManager instance can't be null");
            }
            else if (displacementLimits == null)
            {
                Utils.ErrorQuit("displacementLimits instance can't be null");
            }
            else if (powerUpMgr == null)
            {
                Utils.ErrorQuit("powerUpMgr instance can't be null");
            }
        }

        /// <summary>
        /// Uses Dictionary.Add, so two data entries with the same id throw ArgumentException.
        /// </summary>
        public void CacheBubblesData()
        {
            bubbleDataByID.Clear();
            foreach (BubbleData bd in bShooterData.data)
            {
                bubbleDataByID.Add(bd.id, bd);
            }
        }
        public bool BubbleDataExists(int id)
        {
            return bubbleDataByID.ContainsKey(id);
        }
        /// <summary>
        /// Throws KeyNotFoundException for an id that is not cached; BubbleDataExists tests for it
        /// first.
        /// </summary>
        public BubbleData GetBubbleDataById(int id)
        {
            return bubbleDataByID[id];
        }

        /// <summary>
        /// Searches the full data list rather than the cache, so it works before CacheBubblesData;
        /// it returns the first entry whose name matches, or null.
        /// </summary>
        public BubbleData GetDataByName(string name)
        {
            foreach (BubbleData data in bShooterData.data)
            {
                if (data.descriptiveName == name)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears only the setup lists; GetBubblesInSceneFromData also adds to the live lists
        /// without clearing them. The warning fires when more than four distinct BASE ids appear in
        /// the setup.
        /// </summary>
        public void CalculateBubblesIdsInSceneSetup()
        {
            bubblesIdsInSceneSetup.Clear();
            baseBubblesIdsInSceneSetup.Clear();
            foreach (HexGridData hgd in level.levelData.hexGrids)
            {
                GetBubblesInSceneFromData(hgd);
            }
            if (baseBubblesIdsInSceneSetup.Count > 4)
            {
                Debug.LogWarning("level has more than 4 base type bubbles in setup");
            }
        }
        /// <summary>
        /// Each position id is added to both the live and setup lists when absent, and its data
        /// comes from the cache, so CacheBubblesData must have run. OnBubbleQuery is raised once
        /// per grid.
        /// </summary>
        public void GetBubblesInSceneFromData(HexGridData data)
        {
            foreach (HexData hd in data.bubblePositions)
            {
                if (!bubblesIdsInScene.Contains(hd.id))
                {
                    bubblesIdsInScene.Add(hd.id);
                }
                if (!bubblesIdsInSceneSetup.Contains(hd.id))
                {
                    bubblesIdsInSceneSetup.Add(hd.id);
                }

                BubbleData bd = GetBubbleDataById(hd.id);
                if (bd.bubbleType == BubbleType.BASE)
                {
                    if (!baseBubblesIdsInScene.Contains(hd.id))
                    {
                        baseBubblesIdsInScene.Add(hd.id);
                    }
                    if (!baseBubblesIdsInSceneSetup.Contains(hd.id))
                    {
                        baseBubblesIdsInSceneSetup.Add(hd.id);
                    }
                }
            }
            OnBubbleQuery.Invoke();
        }

        /// <summary>
        /// Rebuilds the live ids, then counts those whose data is BASE and shootable; the result is
        /// true only for a count of exactly 1, so ids 3 and 5 both shootable BASE give 2 and false.
        /// </summary>
        public bool OnlyUniqueBubbleIdInScene()
        {
            CalculateBubblesIdsInScene();
            int shootableBaseIdCount = 0;
            for (int i = 0; i < bubblesIdsInScene.Count; i++)
            {
                BubbleData bd = GetBubbleDataById(bubblesIdsInScene[i]);
                if ((bd.bubbleType == BubbleType.BASE) && bd.canBeShoot)
                {
                    shootableBaseIdCount++;
                }
            }
            Debug.Log("CurrentSHootable bubbles in scene:" + shootableBaseIdCount);
            return shootableBaseIdCount == 1;
        }

        /// <summary>
        /// Draws from the whole data list, not the setup lists, until an entry is shootable and not
        /// in ignoreIds. The 200-draw cap is counted only when ignoreIds is not null and lifts only
        /// the ignore test; the shootable test still applies on every draw.
        /// </summary>
        public BubbleData GetRandomBulletDataInSetup(List<int> ignoreIds)
        {
            BubbleData current = null;
            bool ignore = false;
            int maxCount = 200;
            int currLoop = 0;
            do
            {
                current = bShooterData.data[UnityEngine.Random.Range(0, bShooterData.data.Count)];
                if (ignoreIds != null)
                {
                    ignore = ignoreIds.Contains(current.id);
                    currLoop++;
                    if (currLoop > maxCount)
                    {
                        Debug.Log("WARNING!!!!.Salvado de un bucle Infinito en GetRandomBulletDataInSetup(List<int> ignoreIds).");
                        ignore = false;
                    }
                }
            } while (ignore || !current.canBeShoot);

            return current;
        }

        /// <summary>
        /// Returns null when the chosen list is empty or holds no shootable id, so a shootable pick
        /// exists for the draw loop below. It then draws uniformly until the pick is shootable and
        /// not ignored, and after 200 draws stops testing ignoreIds. For example, base ids 2 and 7,
        /// both shootable, with 2 ignored: draws of 2 are rejected until a 7 comes up.
        /// </summary>
        public BubbleData GetRandomBulletDataFromLevelSetup(bool checkIsBase, List<int> ignoreIds)
        {
            BubbleData current;
            bool anyShootable = false;
            BubbleData tmp = null;
            if (checkIsBase)
            {
                if (baseBubblesIdsInSceneSetup.Count == 0)
                {
                    return null;
                }
                for (int i = 0; i < baseBubblesIdsInSceneSetup.Count; i++)
                {
                    tmp = GetBubbleDataById(baseBubblesIdsInSceneSetup[i]);
                    if (tmp.canBeShoot)
                    {
                        anyShootable = true;
                        break;
                    }
                }
            }
            else
            {
                if (bubblesIdsInSceneSetup.Count == 0)
                {
                    return null;
                }
                for (int i = 0; i < bubblesIdsInSceneSetup.Count; i++)
                {
                    tmp = GetBubbleDataById(bubblesIdsInSceneSetup[i]);
                    if (tmp.canBeShoot)
                    {
                        anyShootable = true;
                        break;
                    }
                }
            }
            if (!anyShootable)
            {
                return null;
            }
            bool ignoreFromLevel = false;
            int maxCount = 200;
            int currLoop = 0;
            do
            {
                int r = -1;
                current = null;
                if (checkIsBase && baseBubblesIdsInSceneSetup.Count > 0)
                {
                    r = UnityEngine.Random.Range(0, baseBubblesIdsInSceneSetup.Count);
                    current = GetBubbleDataById(baseBubblesIdsInSceneSetup[r]);
                }
                else if (bubblesIdsInSceneSetup.Count > 0)
                {
                    r = UnityEngine.Random.Range(0, bubblesIdsInSceneSetup.Count);
                    current = GetBubbleDataById(bubblesIdsInSceneSetup[r]);
                }
                if (ignoreIds != null && current != null)
                {
                    ignoreFromLevel = ignoreIds.Contains(current.id);
                }

                currLoop++;
                if (currLoop > maxCount)
                {
                    Debug.Log("WARNING!!!!.Salvado de un bucle Infinito en GetRandomBulletDataFromLevel(bool checkIsBase,List<int> ignoreIds).");
                    ignoreFromLevel = false;
                }
            } while (ignoreFromLevel || !current.canBeShoot);
            return current;
        }

        /// <summary>
        /// Counts entries of the live id list whose data is BASE, so many bubbles sharing one id
        /// count once.
        /// </summary>
        public int NumBaseBubblesInScene()
        {
            CalculateBubblesIdsInScene();
            int toRet = 0;
            bool isBaseBubble = false;
            BubbleData current;
            for (int i = 0; i < bubblesIdsInScene.Count; i++)
            {
                current = GetBubbleDataById(bubblesIdsInScene[i]);
                isBaseBubble = (current.bubbleType == BubbleType.BASE);
                if (isBaseBubble)
                {
                    toRet++;
                }
            }
            return toRet;
        }
        /// <summary>
        /// Same draw as the setup version, but it first rebuilds the live lists from the grid and
        /// returns null when the grid has no NORMAL bubbles. With checkIsBase and no BASE ids, no
        /// shootable entry is found and null is returned.
        /// </summary>
        public BubbleData GetRandomBulletDataFromLevel(bool checkIsBase, List<int> ignoreIds)
        {
            CalculateBubblesIdsInScene();

            if (bubblesIdsInScene.Count == 0)
            {
                return null;
            }
            BubbleData current;
            bool anyShootable = false;
            BubbleData tmp = null;
            if (checkIsBase)
            {
                for (int i = 0; i < baseBubblesIdsInScene.Count; i++)
                {
                    tmp = GetBubbleDataById(baseBubblesIdsInScene[i]);
                    if (tmp.canBeShoot)
                    {
                        anyShootable = true;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < bubblesIdsInScene.Count; i++)
                {
                    tmp = GetBubbleDataById(bubblesIdsInScene[i]);
                    if (tmp.canBeShoot)
                    {
                        anyShootable = true;
                        break;
                    }
                }
            }
            if (!anyShootable)
            {
                return null;
            }
            bool ignoreFromLevel = false;
            int maxCount = 200;
            int currLoop = 0;
            do
            {
                int r = -1;
                current = null;
                if (checkIsBase && baseBubblesIdsInScene.Count > 0)
                {
                    r = UnityEngine.Random.Range(0, baseBubblesIdsInScene.Count);
                    current = GetBubbleDataById(baseBubblesIdsInScene[r]);
                }
                else if (bubblesIdsInScene.Count > 0)
                {
                    r = UnityEngine.Random.Range(0, bubblesIdsInScene.Count);
                    current = GetBubbleDataById(bubblesIdsInScene[r]);
                }
                if (ignoreIds != null && current != null)
                {
                    ignoreFromLevel = ignoreIds.Contains(current.id);
                }

                currLoop++;
                if (currLoop > maxCount)
                {
                    Debug.Log("WARNING!!!!.Salvado de un bucle Infinito en GetRandomBulletDataFromLevel(bool checkIsBase,List<int> ignoreIds).");
                    ignoreFromLevel = false;
                }
            } while (ignoreFromLevel || !current.canBeShoot);
            return current;
        }


        /// <summary>
        /// Does not rebuild the live lists; it draws from the full data list until an entry is in
        /// bubblesIdsInScene, allowed in the map, not ignored and, with checkIsBase, of BASE type.
        /// The 1000-draw cap is shared by both loops and lifts only the ignore test.
        /// </summary>
        public BubbleData GetRandomBubbleDataForLevel(bool checkIsBase, List<int> ignoreIds)
        {
            BubbleData current = null;
            bool ignore = false;
            int maxCount = 1000;
            int currLoop = 0;
            do
            {
                do
                {
                    current = bShooterData.data[UnityEngine.Random.Range(0, bShooterData.data.Count)];
                    if (ignoreIds != null)
                    {
                        ignore = ignoreIds.Contains(current.id);
                        currLoop++;
                        if (currLoop > maxCount)
                        {
                            Debug.Log("WARNING!!!!.Salvado de un bucle Infinito en GetRandomBubbleDataForLevel(bool checkIsBase,List<int> ignoreIds).");
                            ignore = false;
                        }
                    }
                } while (ignore || !bubblesIdsInScene.Contains(current.id) || !current.canBeInMap);
            } while (checkIsBase && (current.bubbleType != BubbleType.BASE));

            return current;
        }

        /// <summary>
        /// Rebuilds the live ids and compares the cached data id of each to toCompare.id, returning
        /// false for an empty grid.
        /// </summary>
        public bool ExistBubbleDataInLevel(BubbleData toCompare)
        {
            CalculateBubblesIdsInScene();
            if (bubblesIdsInScene.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < bubblesIdsInScene.Count; i++)
            {
                if (bubbleDataByID[bubblesIdsInScene[i]].id == toCompare.id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks every bubble of every live grid and keeps only NORMAL ones. Presence is tested
        /// with bubbleId but the value stored is bubbleIdReal; BASE status is read both from the
        /// bubble's own data and from the cached data for bubbleId, the latter with a duplicate
        /// check.
        /// </summary>
        public void CalculateBubblesIdsInScene()
        {
            bubblesIdsInScene.Clear();
            baseBubblesIdsInScene.Clear();
            for (int i = 0; i < level.hexGrids.Count; i++)
            {
                for (int j = 0; j < level.hexGrids[i].bubbles.Count; j++)
                {
                    if (level.hexGrids[i].bubbles[j].bubbleState == BubbleState.NORMAL && !bubblesIdsInScene.Contains(level.hexGrids[i].bubbles[j].bubbleId))
                    {
                        bubblesIdsInScene.Add(level.hexGrids[i].bubbles[j].bubbleIdReal);
                        if (level.hexGrids[i].bubbles[j].bData.bubbleType == BubbleType.BASE)
                        {
                            baseBubblesIdsInScene.Add(level.hexGrids[i].bubbles[j].bubbleIdReal);
                        }
                        BubbleData b = GetBubbleDataById(level.hexGrids[i].bubbles[j].bubbleId);
                        if (b.bubbleType == BubbleType.BASE && !baseBubblesIdsInScene.Contains(b.id))
                        {
                            baseBubblesIdsInScene.Add(b.id);
                        }
                    }
                }
            }
        }
        public void pauseTimeCounting()
        {
            _levelTimePaused = true;
        }

        public void playTimeCounting()
        {
            _levelTimePaused = false;
        }

        /// <summary>
        /// Zeroes the timer without touching the pause or counting flags.
        /// </summary>
        public void resetLevelTime()
        {
            _levelTime = 0f;
        }

        /// <summary>
        /// Adds frame time only when counting is enabled and not paused; 60 frames at 1/60 second
        /// add one second.
        /// </summary>
        protected void Update()
        {
            if (!_levelTimePaused && mustCountTime)
            {
                _levelTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Sets NULL first, which runs no begin work, then tears down the level and clears the live
        /// lists, the base setup list and the data cache; bubblesIdsInSceneSetup is left as it is.
        /// </summary>
        public void DestroyCurrentGame(bool destroyedByPlayer = false)
        {
            SetState(STATE.NULL);

            _bubbleShooterGameStarted = false;
            level.DestroyCurrentGame(destroyedByPlayer);
            bubblesIdsInScene.Clear();
            bubbleDataByID.Clear();
            baseBubblesIdsInScene.Clear();
            baseBubblesIdsInSceneSetup.Clear();
            mustCountTime = false;
        }

        /// <summary>
        /// Only records the win and a WIN preference of 1; the win events fire later from
        /// TestResult.
        /// </summary>
        public void Win(BSGameConditionBase condition)
        {
            PlayerPrefs.SetInt("WIN", 1);
            bubbleWinned = true;
            if (!bubbleWinnedConditions.Contains(condition))
            {
                bubbleWinnedConditions.Add(condition);
            }
        }

        /// <summary>
        /// Records the loss; a TIME-mode condition also raises OnTimeLevelReached at once, before
        /// TestResult runs.
        /// </summary>
        public void Lose(GameConditionData condition)
        {
            PlayerPrefs.SetInt("WIN", 0);
            bubbleLosed = true;
            if (!bubbleLosedConditions.Contains(condition))
            {
                bubbleLosedConditions.Add(condition);
            }
            if (condition.cMode == BubbleGameConditionMode.TIME)
            {
                OnTimeLevelReached.Invoke();
            }
        }

        /// <summary>
        /// Raises OnBubbleGameFinished only if no result has already finished the game.
        /// </summary>
        public void QuitGame()
        {
            Debug.Log("QUIT");
            if (!bubbleFinished)
            {
                bubbleFinished = true;
                OnBubbleGameFinished.Invoke();
            }
        }

        /// <summary>
        /// Tries three sources in order: a file of that name in persistent data, a TextAsset at
        /// ResourceLevelsPath plus the name, and finally the level's built-in JSON. For example,
        /// level3 with no saved file loads the resource at ResourceLevelsPath followed by level3.
        /// </summary>
        public BshooterLevelData ParseLevelData(string lname)
        {
            BshooterLevelData tmp = null;
            bool mustParseResource = true;

            if (File.Exists(GetCompleteLevelPath(lname)))
            {
                string content = ReadContents(lname);
                tmp = LitJson.JsonMapper.ToObject<BshooterLevelData>(content);
                mustParseResource = false;
            }
            if (mustParseResource == true)
            {
                var path = bShooterData.ResourceLevelsPath + lname;
                TextAsset levelJson = Resources.Load<TextAsset>(path);
                if (levelJson != null)
                {
                    tmp = LitJson.JsonMapper.ToObject<BshooterLevelData>(levelJson.text);
                }
                else
                {
                    tmp = LitJson.JsonMapper.ToObject<BshooterLevelData>(level.levelDataJson.text);
                }
            }

            return tmp;
        }


        /// <summary>
        /// BinaryReader.ReadString reads one length-prefixed string, so the file must have been
        /// written by BinaryWriter.Write(string) rather than as plain text.
        /// </summary>
        string ReadContents(string lname)
        {
            string fileContents;

            using (FileStream fileStream = new FileStream(GetCompleteLevelPath(lname), FileMode.Open))
            {
                BinaryReader binaryReader = new BinaryReader(fileStream);
                fileContents = binaryReader.ReadString();
                fileStream.Close();
            }

            return fileContents;
        }

        /// <summary>
        /// Moves the top-left corner while keeping the opposite corner: a shift of (10, 5) turns a
        /// 100 by 50 size into 90 by 55. The corner is applied again after the resize so it ends at
        /// pos, and the new value is stored in the level data.
        /// </summary>
        public void SetDisplacementLimitTopLeft(Vector2 pos)
        {
            var currentPos = displacementLimits.anchoredPosition;
            displacementLimits.SetLeftTopPosition(pos);
            var anchorPos = displacementLimits.anchoredPosition;
            var deltaPos = anchorPos - currentPos;
            var currentSize = displacementLimits.GetSize();
            currentSize.x -= deltaPos.x;
            currentSize.y += deltaPos.y;
            displacementLimits.SetSize(currentSize);
            displacementLimits.SetLeftTopPosition(pos);
            level.levelData.displacementLimitsTopLeft = pos;
        }

        /// <summary>
        /// Moves the bottom-right corner while keeping the opposite corner: a shift of (10, -5)
        /// turns a 100 by 50 size into 110 by 55, and the corner is applied again after resizing.
        /// </summary>
        public void SetDisplacementLimitBottomRight(Vector2 pos)
        {
            var currentPos = displacementLimits.anchoredPosition;
            displacementLimits.SetRightBottomPosition(pos);
            var anchorPos = displacementLimits.anchoredPosition;
            var deltaPos = anchorPos - currentPos;
            var currentSize = displacementLimits.GetSize();
            currentSize.x += deltaPos.x;
            currentSize.y -= deltaPos.y;
            displacementLimits.SetSize(currentSize);
            displacementLimits.SetRightBottomPosition(pos);
            level.levelData.displacementLimitsBottomRight = pos;
        }

        /// <summary>
        /// Scales the first child by the rect's scale times its size, so a 200 by 100 rect at scale
        /// 1 gives the child a scale of (200, 100, 1).
        /// </summary>
        public void UpdateDisplacementQuad()
        {
            var child = displacementLimits.transform.GetChild(0);
            var scale = (displacementLimits.transform as RectTransform).localScale;
            var lSize = (Vector3)(displacementLimits.transform as RectTransform).GetSize();
            var scaleChild = Vector3.one;
            scaleChild.x = scale.x * lSize.x;
            scaleChild.y = scale.y * lSize.y;
            scaleChild.z = 1;
            child.localScale = scaleChild;
        }

        public void DisplacementLimitVisible(bool v)
        {
            var child = displacementLimits.GetChild(0);
            child.gameObject.SetActive(v);
        }

        /// <summary>
        /// Rebuilds the live ids and returns true as soon as one has a bullet prefab; an empty grid
        /// gives false.
        /// </summary>
        public bool ExistsBulletForLevelIds()
        {
            CalculateBubblesIdsInScene();
            for (int i = 0; i < bubblesIdsInScene.Count; i++)
            {
                if (GetBubbleDataById(bubblesIdsInScene[i]).bubbleBulletPrefab != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This and the Handle methods below are called by other components and forward to the
        /// matching listeners, some with extra bookkeeping.
        /// </summary>
        public void HandleInactive()
        {
            OnInactive.Invoke();
        }

        public void HandleShooterIn(NewShooter nshooter)
        {
            OnShooterIn.Invoke(nshooter);
        }

        public void HandleShooterOut(NewShooter nshooter)
        {
            OnShooterOut.Invoke(nshooter);
        }

        public void HandleSpawnBubbleOnLevelStart(Bubble b)
        {
            if (OnSpawnBubbleOnLevelStart != null)
            {
                OnSpawnBubbleOnLevelStart(b);
            }
        }

        /// <summary>
        /// The shot cost comes from the current shooter's selected bubble, not from the nshooter
        /// argument, and is added to the bullets-shot total. The analytics call runs only on the
        /// first shot, until UserShootForFirstTime is cleared.
        /// </summary>
        public void HandleBulletShot(NewShooter nshooter, BubbleBullet bullet)
        {
            int shotConsumed = bubbleDataByID[newShootersManager.currentShooter.selectedBubble.bubbleId].shotsConsumed;
            gameConditionsManager.bulletsShot += shotConsumed;

            if (!UserShootForFirstTime)
            {
                // Eventos para analiticas Tune
                AnalyticsManager.FirstMoveSpent();
            }
            UserShootForFirstTime = true;

            OnBulletShot.Invoke(nshooter, bullet);
        }

        public void HandleBulletImpact(NewShooter ns, BShooterColliderBase c, RaycastHit2D rh)
        {
            OnBulletImpact.Invoke(ns, c, rh);
        }

        public void HandleBulletDestroyed(BubbleBullet b)
        {
            OnBulletDestroyed.Invoke(b);
        }

        /// <summary>
        /// The shooters manager is told the shot ended before listeners of OnShootEnded run.
        /// </summary>
        public void HandleShootEnded(NewShooter ns, BShooterColliderBase c, RaycastHit2D rh)
        {
            newShootersManager.OnShootEnded();
            OnShootEnded.Invoke(ns, c, rh);
        }

        /// <summary>
        /// Listeners run first, then time counting is switched on, then TestResult settles the
        /// outcome.
        /// </summary>
        public void HandleFocusDatasDepleted(bool shoots)
        {
            OnFocusDatasDepleted.Invoke(shoots);
            if (!mustCountTime)
            {
                mustCountTime = true;
            }
            TestResult();
        }

        /// <summary>
        /// Returns at once after the game has finished. A win takes priority when both flags are
        /// set, and only a loss deactivates shooters. Both flags and both condition lists are
        /// cleared at the end in every case, so each result must be recorded again before the next
        /// call; the loss branch reads the first recorded lose condition.
        /// </summary>
        public void TestResult()
        {
            if (bubbleFinished)
            {
                return;
            }
            if (bubbleWinned)
            {
                Debug.Log("WIN");
                mustCountTime = false;

                foreach (BSGameConditionBase condition in bubbleWinnedConditions)
                {
                    Debug.Log("WON - condition met : " + condition.name);
                }
                Debug.Log("Dispatched OnBubbleGameWin");
                OnBubbleGameWin.Invoke();
                if (!bubbleFinished)
                {
                    bubbleFinished = true;
                    OnBubbleGameFinished.Invoke();
                }
            }
            else if (bubbleLosed)
            {
                PlayerPrefs.SetInt("WIN", 0);
                mustCountTime = false;

                newShootersManager.DeactivateShooters();

                foreach (GameConditionData condition in bubbleLosedConditions)
                {
                    Debug.Log("LOSE - condition met : " + condition.cMode);
                }

                OnBubbleGameLose.Invoke(bubbleLosedConditions[0]);
                if (!bubbleFinished)
                {
                    bubbleFinished = true;
                    OnBubbleGameFinished.Invoke();
                }
            }

            bubbleWinned = false;
            bubbleLosed = false;
            bubbleWinnedConditions.Clear();
            bubbleLosedConditions.Clear();
        }

        public void HandleBubblesMatched(FocusData fd, TurnData td)
        {
            OnBubblesMatched.Invoke(fd, td);
        }

        public void HandleBubbleMatchedAndDestroyed(Bubble b)
        {
            OnBubbleMatchedAndDestroyed.Invoke(b);
        }

        public void HandleCurrentShooterBulletChanged(BubbleBullet bb)
        {
            OnShooterBulletChanged.Invoke(bb);
        }


        public void HandleOnBubbleOrphan(Bubble b)
        {

            if (OnBubbleOrphan != null)
            {
                OnBubbleOrphan(b);
            }
        }

        public void HandleOnBubbleIndirecImpacted(Bubble b)
        {
            OnBubbleIndirectImpacted.Invoke(b);
        }

        public void HandleFreeObjectivePivot(BSHexCoord bhc)
        {
            if (OnFreeObjectivePivot != null)
            {
                OnFreeObjectivePivot(bhc);
            }
        }

        public void HandleOnOrphanAnimDestroyed(BubbleExplosionFX befx, int bubbleID)
        {
            if (OnWinFiestaBubbleDestroyed != null)
            {
                OnWinFiestaBubbleDestroyed(befx, bubbleID);
            }
        }

        public void HandleDestroyGameplay(bool destroyedByPlayer = false)
        {
            OnDestroyGameplay.Invoke(destroyedByPlayer);
        }

        public void HandleBulletExitScreen(BubbleBullet bullet)
        {
            OnBulletExitScreen.Invoke(bullet);
        }

        public void HandleObjectivePivotOccupied()
        {
            OnObjectivePivotOccupied.Invoke();
        }

        /// <summary>
        /// Raises the event before tearing down, then restarts through START_GAME, which reloads
        /// data since the state has passed through NULL; unlike Retry, it does not keep the
        /// first-shot flag.
        /// </summary>
        public void SoftReset()
        {
            OnBubbleGameSoftReset.Invoke();
            DestroyCurrentGame();
            SetState(STATE.START_GAME);
        }

        /// <summary>
        /// Raises the bullet cap by number and consumes the negative of number from the current
        /// shooter's provider, then repopulates and reactivates shooters and clears the result
        /// flags; time counting is not changed.
        /// </summary>
        public void ContinueBulletsLimitedGame(int number)
        {
            gameConditionsManager.ModifyMaxBullets(number);
            newShootersManager.currentShooter.bulletsProvider.Consume(-number);
            newShootersManager.currentShooter.Populate();

            newShootersManager.ActivateShooters();

            bubbleWinned = false;
            bubbleLosed = false;
            bubbleFinished = false;

            OnBubbleGameContinued.Invoke();
        }

        /// <summary>
        /// Elapsed time is set to the current maximum before AddTime(number) is called, then result
        /// flags are cleared and counting and time checks restart.
        /// </summary>
        public void ContinueTimedGame(int number)
        {
            newShootersManager.ActivateShooters();
            _levelTime = gameConditionsManager.GetMaxTime();
            gameConditionsManager.AddTime(number);

            bubbleWinned = false;
            bubbleLosed = false;
            bubbleFinished = false;

            OnBubbleGameContinued.Invoke();

            mustCountTime = true;
            gameConditionsManager.StartCheckingTimeConditions();
        }

        /// <summary>
        /// Clears playing and notifies listeners before the analytics send, which reports the
        /// floored level time.
        /// </summary>
        public void HandleGameplayFinished(bool won,int score)
        {
            playing = false;
            OnGameplayFinishEvent.Invoke(won, score);

            // Drops the first six characters and parses the rest as an integer. For example,
            // "abcdef12" becomes "12" and then 12; a name of any other shape sends level 0.
            var levelNumberText = levelFileName.Remove(0, Mathf.Min(6, levelFileName.Length));
            int levelNumber;
            int.TryParse(levelNumberText, out levelNumber);
            // Eventos para Tune. Analytics
            UcSend.FinishActivity(string.Empty, levelNumberText, levelNumber, levelFileName, won, levelTime);
        }

        public void HandleBubbleDestroyedOutOfTurn(HexGrid hg, int bubbleId)
        {
            OnBubbleDestroyedOutOfTurn.Invoke(hg, bubbleId);
        }

        /// <summary>
        /// The collider turns the hit point into a hex coordinate, a turn focus is created from it,
        /// and only then is the bullet killed.
        /// </summary>
        public void CollidedBullet(BubbleBullet bullet, BShooterColliderBase collisionObject, RaycastHit2D rh)
        {
            BSHexCoord lPos = collisionObject.GetBulletToBubblePosition(bullet, collisionObject, rh.point);
            turnsProvider.CreateFocusFromBullet(bullet,lPos, collisionObject, rh, "fromBullet");

            bullet.Die();
        }

        public void HandleBubbleCreated(Bubble b)
        {
            OnBubbleCreated.Invoke(b);
        }

        /// <summary>
        /// Stores the editing flag before listeners are told, so they read the new value.
        /// </summary>
        public void HandleEditorToggle(bool v)
        {
            isEditing = v;
            OnEditorToggle.Invoke(v);
        }
    }
}
