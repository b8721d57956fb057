/*
 * Loads a bubble shooter level description, builds its hex grids and shooters in the scene, starts
 * play, and can write the edited level back to disk. InitBubbleShooterData must run first: it
 * parses the level named by main.levelFileName into _levelData, applies config overrides to bullet
 * and time limits, and hands the conditions to gcManager. StartBubbleShooter then raises
 * OnBeforeCreatingLevel, instantiates grids and shooters from _levelData and initializes them.
 * displacementHexGrids counts grids still moving to their target, and the shooters manager is
 * enabled only when that count returns to zero. Save copies live grid and shooter state back into
 * _levelData and writes it as indented JSON.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using LitJson;
using System;
using System.IO;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    [DisallowMultipleComponent]
    public class BShooterLevel : BubbleShooterMonoBehaviour
    {
        [MHeader("Initial Instances")]
        public TextAsset levelDataJson;
        /// <summary>
        /// Receives the time conditions in InitBubbleShooterData and is initialized in StartGame;
        /// its conditions list is what Save writes out.
        /// </summary>
        public BShooterGameConditionsManager gcManager;

        [MHeader("Instances")]
        public List<HexGrid> hexGrids;

        protected BshooterLevelData _levelData;

        /// <summary>
        /// Files found in Application.persistentDataPath, rebuilt from scratch by each
        /// RefreshMapsFiles call.
        /// </summary>
        public List<FileInfo> mapsFiles = new List<FileInfo>();

        /// <summary>
        /// Set true once StartGame has initialized every grid; nothing here sets it back to false.
        /// </summary>
        [NonSerialized]
        public bool bubbleShooterInitialized;
        /// <summary>
        /// Raised by StartBubbleShooter before any grid or shooter is instantiated.
        /// </summary>
        public UnityEngine.Events.UnityEvent OnBeforeCreatingLevel = new UnityEngine.Events.UnityEvent();

        #region properties
        public BshooterLevelData levelData
        {
            get
            {
                return _levelData;
            }
        }
        #endregion properties
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
        #region public methods

        protected override void InitialVariablesAssignment()
        {
            base.InitialVariablesAssignment();
        }

        /// <summary>
        /// Must be called before StartBubbleShooter, because CreateLevelFromData reads the
        /// _levelData set here. Overrides are applied before gcManager receives the conditions, so
        /// the time limits it starts with already include them.
        /// </summary>
        public void InitBubbleShooterData()
        {
            RefreshMapsFiles();

            Debug.Log("loading file: " + main.GetCompleteLevelPath(main.levelFileName));
            _levelData = main.ParseLevelData(main.levelFileName);

            ApplyOverridedInfoToLevel();

            levelData.debugInfoLevelData();

            gcManager.InitTimeConditions(_levelData.gameConditions);
        }

        public void StartBubbleShooter()
        {
            OnBeforeCreatingLevel.Invoke();

            CreateLevelFromData();

            StartGame();
        }

        /// <summary>
        /// Only inclusiveConditions are edited, and only when the override value is above zero. A
        /// level with 25 bullets and overridedBullets 30 plays with 30, while overridedBullets 0
        /// keeps 25. TIME conditions follow the same rule with overridedTime. When the config has
        /// no override for this level, the data is left unchanged.
        /// </summary>
        protected void ApplyOverridedInfoToLevel()
        {
            LevelInfoOverride overrideInfo = Internal.SingletonGameObject<ManagerAppConfig>.Instance.GetOverrideInfoForLevel(main.levelFileName);
            if (overrideInfo != null)
            {
                foreach (BSGameConditionBase bsConditionSet in _levelData.gameConditions)
                {
                    for (int c = 0; c < bsConditionSet.inclusiveConditions.Count; c++)
                    {
                        GameConditionData condition = bsConditionSet.inclusiveConditions[c];
                        if (condition.cMode == BubbleGameConditionMode.BULLETS && overrideInfo.overridedBullets > 0)
                        {
                            condition.number = overrideInfo.overridedBullets;
                        }
                        else if (condition.cMode == BubbleGameConditionMode.TIME && overrideInfo.overridedTime > 0)
                        {
                            condition.number = overrideInfo.overridedTime;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Scans only the top level of persistentDataPath. FileInfo.Extension includes the leading
        /// dot, which is why "." is prefixed. The == comparison is exact, so an extension that
        /// differs in letter case does not match.
        /// </summary>
        public void RefreshMapsFiles()
        {
            mapsFiles.Clear();
            DirectoryInfo d = new DirectoryInfo(Application.persistentDataPath);
            FileInfo[] Files = d.GetFiles();
            foreach (FileInfo file in Files)
            {
                if (file.Extension == "." + bShooterData.mapFileExtension)
                {
                    mapsFiles.Add(file);
                }
            }
        }

        /// <summary>
        /// Number of created grids that have not yet raised OnArriveToTarget. CreateHexGrid
        /// increments it, ArriveToTarget decrements it, and DestroyCurrentGame zeroes it.
        /// </summary>
        int displacementHexGrids;
        int totalHexGrids;

        #endregion public methods

        #region private methods
        /// <summary>
        /// Bubble ids are computed before any grid is built. Each shooter is parented to
        /// newShootersManager, registered with it and switched off with GoOff; the manager itself
        /// is enabled and initialized later, by ArriveToTarget.
        /// </summary>
        protected void CreateLevelFromData()
        {
            main.CalculateBubblesIdsInSceneSetup();

            foreach (HexGridData hgd in _levelData.hexGrids)
            {
                CreateHexGrid(hgd);
            }

            //Create regular Shooters
            foreach (BSShooterData shooterData in _levelData.shooters)
            {
                NewShooter shooter = GameObject.Instantiate<NewShooter>(bShooterData.NewShooterPrefab);
                shooter.manager = newShootersManager;
                shooter.transform.SetParent(newShootersManager.transform);
                shooter.transform.position = shooterData.pos;
                shooter.transform.eulerAngles = shooterData.rotation;
                newShootersManager.AddShooter(shooter);
                shooter.GoOff();
            }
            // Both corners are set before UpdateDisplacementQuad reads them, and the quad is then
            // hidden.
            main.SetDisplacementLimitTopLeft(_levelData.displacementLimitsTopLeft);
            main.SetDisplacementLimitBottomRight(_levelData.displacementLimitsBottomRight);
            main.UpdateDisplacementQuad();
            main.DisplacementLimitVisible(false);
        }

        #region create Level From data
        /// <summary>
        /// Each grid adds one to displacementHexGrids and subscribes ArriveToTarget, so shooters
        /// start only after every grid created here has arrived. For grids whose offset is fixed to
        /// the main grid, SetAsChildHexgrid is applied and OffsetFromMainPixel is copied from
        /// hg.data into hg.hexGridData.
        /// </summary>
        public void CreateHexGrid(HexGridData hgd)
        {
            HexGrid hg = structureProvider.CreateHexGrid(transform, hgd);

            hexGrids.Add(hg);
            displacementHexGrids++;

            hg.OnArriveToTarget += ArriveToTarget;
            if (hgd.isOffsetFixedToMain)
            {
                hg.hexGridDisplacementControl.SetAsChildHexgrid();
                hg.hexGridData.OffsetFromMainPixel = hg.data.OffsetFromMainPixel;
            }
        }

        /// <summary>
        /// Grids are initialized from the last created to the first. The initialized flag,
        /// gcManager, main and screen-limit handling then follow in that order.
        /// </summary>
        protected void StartGame()
        {
            for (int v = hexGrids.Count - 1; v >= 0; v--)
            {
                HexGrid hg = hexGrids[v];
                hg.Initialize();
            }
            bubbleShooterInitialized = true;

            gcManager.Init();

            main.FinishStartBubbleShooter();
            inputManager.ManageScreenLimits = true;
            // Sends a fixed event token string to the PersistentDataSystem singleton.
            Internal.SingletonGameObject<PersistentDataSystem>.Instance.AdjustEvent("ADJUST_EVENT_TOKEN");
        }

        #endregion create level from data

        /// <summary>
        /// Removes only the stored tech demo level entry; the HasKey check makes this a no-op when
        /// the key is absent.
        /// </summary>
        public void Delete()
        {
            if (PlayerPrefs.HasKey("BShooterTechDemoLevel")) PlayerPrefs.DeleteKey("BShooterTechDemoLevel");
        }

        #region save
        /// <summary>
        /// Pairs _levelData.hexGrids[i] with hexGrids[i], so hexGrids must hold at least as many
        /// grids, in the same order; CreateLevelFromData builds them that way. The shooter list is
        /// rebuilt from newShootersManager's current shooters, so added or removed shooters are
        /// reflected in the saved data.
        /// </summary>
        public void Save()
        {
            HexGridData hgd = null;
            for (int i = 0; i < _levelData.hexGrids.Count; i++)
            {
                hgd = _levelData.hexGrids[i];
                //---------------- WALLS
                hgd.walls = (hexGrids[i]).data.walls;
                //--------------- BUBBLES
                hgd.availableBubbles = (hexGrids[i]).data.availableBubbles;
                hgd.bubblePositions = (hexGrids[i]).data.bubblePositions;
                //----------------
                hgd.pos = (hexGrids[i]).data.pos;
                hgd.rotation = (hexGrids[i]).data.rotation;

                hgd.specialHoldersPositions = (hexGrids[i]).data.specialHoldersPositions;
                hgd.displacementMode = (hexGrids[i]).data.displacementMode;

                hgd.isOffsetFixedToMain = (hexGrids[i]).data.isOffsetFixedToMain;
                hgd.OffsetFromMainPixel = (hexGrids[i]).data.OffsetFromMainPixel;
            }

            _levelData.shooters = new List<BSShooterData>();

            foreach (NewShooter shooter in newShootersManager.shooters)
            {
                BSShooterData shooterData = new BSShooterData();
                shooterData.pos = shooter.transform.position;
                shooterData.rotation = shooter.transform.eulerAngles;
                _levelData.shooters.Add(shooterData);
            }

            _levelData.gameConditions = gcManager.conditions;

            string levelJson = JsonMapper.ToJson(_levelData);
            levelJson = formatContent(levelJson);
            Debug.Log(levelJson);
            SaveContents(levelJson);
        }

        /// <summary>
        /// FileMode.Create replaces any existing file at main.completeLevelPath.
        /// BinaryWriter.Write(string) stores a length prefix before the UTF-8 text, so the file
        /// begins with that prefix rather than with the JSON.
        /// </summary>
        private void SaveContents(string text)
        {
            using (FileStream fs = new FileStream(main.completeLevelPath, FileMode.Create))
            {

                BinaryWriter writer = new BinaryWriter(fs);
                writer.Write(text);
                fs.Close();
            }
        }

        /// <summary>
        /// Breaks the line after each [, { and comma and before each ] and }, indenting three
        /// spaces per open bracket. Example: {"a":[1,2]} becomes {, then "a":[ at one indent, then
        /// 1, and 2 at two indents, then ] at one indent and } at none, each on its own line. The
        /// indent is written on the first character after a break, so a closing bracket's own
        /// decrement already applies to its line.
        /// </summary>
        private string formatContent(string content)
        {
            StringBuilder sb = new StringBuilder();
            int indentCount = 0;
            bool isNewLine = false;
            for (int i = 0; i < content.Length; i++)
            {
                char c = content[i];
                if (mustAddNewLineBefore(c))
                {
                    sb.AppendLine();
                    isNewLine = true;
                }
                if (mustDecrementIndentCountBefore(c))
                {
                    indentCount--;
                }
                if (isNewLine)
                {
                    for (int l = indentCount; l > 0; l--)
                    {
                        sb.Append("   ");
                    }
                    isNewLine = false;
                }
                sb.Append(c);
                if (mustAddNewLineAfter(c))
                {
                    sb.AppendLine();
                    isNewLine = true;
                }
                if (mustIncrementIndentCountAfter(c))
                {
                    indentCount++;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The four predicates set the layout together: closing brackets break before and dedent,
        /// and opening brackets break after and indent.
        /// </summary>
        private bool mustDecrementIndentCountBefore(char c)
        {
            return c == ']' || c == '}';
        }

        private bool mustIncrementIndentCountAfter(char c)
        {
            return c == '[' || c == '{';
        }

        private bool mustAddNewLineBefore(char c)
        {
            return c == ']' || c == '}';
        }

        private bool mustAddNewLineAfter(char c)
        {
            return c == '[' || c == '{' || c == ',';
        }

        /// <summary>
        /// Moves the main camera in x and y only, keeping its z so the camera's depth is unchanged.
        /// </summary>
        public void SetCameraPos(Vector2 pos)
        {
            Vector3 newPosition = new Vector3(pos.x, pos.y, main.camera.transform.position.z);
            main.camera.transform.position = newPosition;
        }

        #endregion save

        #region destroy current game
        /// <summary>
        /// The broadcast reaches main's GameObject and its children before any grid is destroyed,
        /// and DontRequireReceiver avoids errors on objects that lack PrepareForDestroyCurrentGame.
        /// Object.Destroy takes effect at the end of the frame, while the list is cleared at once.
        /// main.HandleDestroyGameplay runs last and receives the flag unchanged.
        /// </summary>
        public void DestroyCurrentGame(bool destroyedByPlayer = false)
        {
            main.BroadcastMessage("PrepareForDestroyCurrentGame", SendMessageOptions.DontRequireReceiver);

            inputManager.ManageScreenLimits = false;
            foreach (HexGrid hgrid in hexGrids)
            {
                Destroy(hgrid.gameObject);
            }
            hexGrids.Clear();
            // Grids destroyed before they arrived no longer count for the next level.
            displacementHexGrids = 0;

            main.HandleDestroyGameplay(destroyedByPlayer);
        }
        #endregion destroy current game

        /// <summary>
        /// Runs once for each grid arrival. Example: three grids give a count of 3, and the third
        /// arrival brings it to 0. At that point the handler is removed from every grid, so later
        /// arrivals no longer reach it, and the shooters manager is enabled and initialized.
        /// </summary>
        void ArriveToTarget()
        {
            displacementHexGrids--;
            if (displacementHexGrids == 0)
            {
                foreach (HexGrid hg in hexGrids)
                {
                    hg.OnArriveToTarget -= ArriveToTarget;
                }
                newShootersManager.enabled = true;
                newShootersManager.Init();
            }
        }
        #endregion private methods

    }
}
