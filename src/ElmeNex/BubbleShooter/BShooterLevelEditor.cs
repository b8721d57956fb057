/*
 * A bubble-shooter level editor, run as a singleton component. Each time the level reports it is
 * ready, it rebuilds its marker pools, selects the first hex grid and loads the selected bubble's
 * data. SetEditing turns edit mode on or off. On entry it saves the camera position, moves every
 * grid to its stored data position, pauses time counting and subscribes the mouse handlers. On
 * exit it undoes each of these steps. A mouse-up runs one of four tools, chosen by mode, unless
 * dragging is on; while dragging, mouse moves pan the camera. Blocked and special-pivot markers
 * are pooled SpriteRenderers, reused by index and disabled when there are more than needed.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using System.Collections.Generic;
using UnityEngine.UI;
using Settworks.Hexagons;

namespace ElmeNex.BubbleShooter {
    [DisallowMultipleComponent]
    public class BShooterLevelEditor : BubbleShooterSingleton<BShooterLevelEditor> {

        /// <summary>
        /// Viewport bounds, in the 0 to 1 range, checked by insideViewPortEdit. Any tool click
        /// outside them is ignored. For example, clickMinY = 0.2 rejects clicks in the bottom fifth
        /// of the screen.
        /// </summary>
        public float clickMinX;
        public float clickMinY;
        public float clickMaxX = 1;
        public float clickMaxY = 1;

        //INSTANCES
        public List<SpriteRenderer> specialpivotGraphics = new List<SpriteRenderer>();
        /// <summary>
        /// Number of pooled special-pivot markers used in the current redraw. It is reset to 0 by
        /// each UpdateSpecialPivotsGraphics, and entries from this index onward are then disabled.
        /// </summary>
        int specialpivotGraphicsIdx=0;
        public List<SpriteRenderer> blockedGraphics = new List<SpriteRenderer>();
        int blockedGraphicsIdx=0;

        [Space(10)]
        [Header("Instances")]
        protected HexGrid _currentHexGrid;
        protected BShooterWall _currentWall;

        //CONFIG
        [Header("Configuration")]
        [Space(10)]
        public bool editing = false;
        /// <summary>
        /// While true, handleMouseUp returns early and mouse moves pan the camera instead of
        /// editing. draggingXY adds horizontal panning; without it only Y moves.
        /// </summary>
        public bool dragging = false;
        public bool draggingXY = false;

        /// <summary>
        /// Multiplier from screen pixels of mouse movement to world units of camera movement.
        /// </summary>
        public float mouseDeltaForce = 1.0f;
        /// <summary>
        /// Counts open UI pop-ups. Any value above zero blocks editor input through
        /// isEditorBlockedByPopUp.
        /// </summary>
        public int editorBlockedByUI = 0;
        public int selectedBubbleId = 1;
        public BShooterLevelEditorMode mode = BShooterLevelEditorMode.BUBBLES;
        /// <summary>
        /// The data of selectedBubbleId: loaded by InitEditor, then by SetSelectedBubbleId when the id
        /// changes.
        /// </summary>
        protected BubbleData bData;
        /// <summary>
        /// Sub-tool used by UseHexHoldersEditor when mode is HEXHOLDERS.
        /// </summary>
        public BShooterLevelEditorHoldersMode holderMode = BShooterLevelEditorHoldersMode.HOLDERS;

        //EVENTS
        public event System.Action<BShooterLevelEditorMode> OnEditorModeChange;
        public event System.Action<BShooterLevelEditorHoldersMode> OnEditorHoldersModeChange;
        public event System.Action<HexGrid> OnChangeSelectedGrid;
        public event System.Action<bool> OnChangeEditMode;

        //VISUALS
        [SerializeField]
        protected Transform hexGridSelectionCross;
        [SerializeField]
        protected Transform wallSelectionCross;
        [SerializeField]
        protected RectTransform editingLimits;

        //INTERNAL
        protected Vector3 lastMouseCoordinate;
        /// <summary>
        /// Camera position captured when editing starts and put back when it ends.
        /// </summary>
        protected Vector3 cameraCoordinates;


        // PROPERTIES
        public bool isInputEditorAllowed { get { return inputManager.IsInputAllowed && editing; } }
        public HexGrid currentHexGrid { get { return _currentHexGrid; } }
        public BShooterWall currentWall { get { return _currentWall; } }

        public bool isEditorBlockedByPopUp { get { return editorBlockedByUI > 0; } }

        // MONO

        protected override void OnEnable()
        {
            base.OnEnable();

            // Runs InitEditor every time a level becomes ready, so markers and the grid selection
            // are rebuilt for the new level.
            main.OnBubbleGameStartReady.AddListener(OnBubbleLevelStarted);
        }

        protected override void OnDisable()
        {
            main.OnBubbleGameStartReady.RemoveListener(OnBubbleLevelStarted);

            base.OnDisable();
        }

        protected void OnBubbleLevelStarted()
        {
            InitEditor();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void InitialVariablesAssignment()
        {
            base.InitialVariablesAssignment();

        }

        protected override void Start()
        {
            base.Start();

            // If the level is not initialized yet, wait for the ready event through a listener
            // that removes itself after one call. Otherwise initialize at once.
            if (!level.bubbleShooterInitialized)
            {
                // subscribe to event

                main.OnBubbleGameStartReady.AddListener(OnFinishStartBubbleShooter);
            }
            else
            {
                InitEditor();
            }
        }

        protected void OnFinishStartBubbleShooter()
        {
            main.OnBubbleGameStartReady.RemoveListener(OnFinishStartBubbleShooter);
            InitEditor();
        }

        /// <summary>
        /// Destroys every pooled marker, skipping null entries, then empties both pools and resets
        /// their indices. After that it selects the first grid and loads the data for
        /// selectedBubbleId. level.hexGrids must have at least one element.
        /// </summary>
        public void InitEditor()
        {

            foreach (SpriteRenderer g in specialpivotGraphics)
            {
                if (g != null)
                {
                    Destroy(g.gameObject);
                }
            }

            specialpivotGraphics.Clear();
            specialpivotGraphicsIdx = 0;

            foreach (SpriteRenderer g in blockedGraphics)
            {
                if (g != null)
                {
                    Destroy(g.gameObject);
                }
            }

            blockedGraphics.Clear();
            blockedGraphicsIdx = 0;

            // start level ay the very very beginning
            SelectGrid(level.hexGrids[0]);
            bData = main.GetBubbleDataById(selectedBubbleId);

        }

        /// <summary>
        /// LEVEL EDITOR ESPECIFIC FUNCTIONS
        /// 
        /// </summary>


        public void SetEditing(bool v)
        {
            // Acts only on a real change, so calling it twice with the same value does not
            // subscribe the handlers twice or overwrite the saved camera position.
            if (editing!=v)
            {
                editing = v;

                if (editing)
                {
                    // The camera is saved before anything moves, so leaving edit mode can restore
                    // the play view.
                    SaveCameraCoordinates();
                    // Puts grids at their stored data positions so editing happens on the authored
                    // layout rather than on displaced play positions.
                    ResetHexGridsPos();
                    main.pauseTimeCounting();
                    // These subscription names are the keys passed to UnSubscribe below, so the
                    // two sets of names must match.
                    inputManager.Subscribe("BSSLevelEditorMMove", InputMouseType.MouseMove, InputPriority.VERY_HIGH, handleMouseMove, null);
                    inputManager.Subscribe("BSSLevelEditorMUp", InputMouseType.MouseUp, InputPriority.VERY_HIGH, handleMouseUp, null);
                }
                else
                {
                    RestoreCameraCoordinates();
                    RestoreHexGridsPos();
                    main.playTimeCounting();
                    inputManager.UnSubscribe("BSSLevelEditorMMove");
                    inputManager.UnSubscribe("BSSLevelEditorMUp");
                }

                // Refreshed after the editing flag changes, so grid visuals and markers appear
                // only while editing.
                ManageEditingVisuals();
                // set event
                if (OnChangeEditMode != null)
                {
                    OnChangeEditMode(v);
                }

                // main is notified last, after the editor's own state and listeners are updated.
                main.HandleEditorToggle(v);
                
            }
            

        }

        public void SelectGrid(HexGrid g)
        {
            if (_currentHexGrid != g)
            {
                _currentHexGrid = g;
                // The cross takes the grid's world x and y and keeps its own z.
                hexGridSelectionCross.position = new Vector3(_currentHexGrid.transform.position.x, _currentHexGrid.transform.position.y, hexGridSelectionCross.position.z);
                ManageEditingVisuals();

                // set event
                if (OnChangeSelectedGrid!=null)
                {
                    OnChangeSelectedGrid(g);
                }
            }
        }

        public void SelectWall(BShooterWall wall)
        {
            if (_currentWall != wall)
            {
                _currentWall = wall;
                wallSelectionCross.transform.position = new Vector3(_currentWall.transform.position.x, _currentWall.transform.position.y, wallSelectionCross.transform.position.z);
                ManageEditingVisuals();
            }
        }

        public void SetSelectedBubbleId(int bubbleId)
        {
            if (selectedBubbleId!=bubbleId)
            {
                selectedBubbleId = bubbleId;
                bData = main.GetBubbleDataById(selectedBubbleId);
            }
        }

        // DRAGGING

        protected void LateUpdate()
        {
            // Stores the mouse position each frame while dragging, so the next move delta is
            // measured from the last frame.
            if (editing && dragging && isInputEditorAllowed && !isEditorBlockedByPopUp)
            {
                lastMouseCoordinate = Input.mousePosition;
            }
        }

        protected void handleMouseMove(InputData inputData,Vector2 position)
        {
            if (editing && dragging && isInputEditorAllowed && !isEditorBlockedByPopUp)
            {
                bool isMouseDown = Input.GetMouseButton(0);
                Vector3 thisMouse = Input.mousePosition;

                // Delta is in screen pixels. For example, a 10 px upward move with mouseDeltaForce
                // 0.05 raises the camera y by 0.5.
                Vector3 deltaMouse = thisMouse - lastMouseCoordinate;

                // Moves with no button held only update lastMouseCoordinate, so a drag that starts
                // later does not jump.
                if (isMouseDown)
                {
                    Vector3 cameraPos = main.camera.transform.position;


                    if (draggingXY)
                    {
                        cameraPos.x += deltaMouse.x * mouseDeltaForce;
                    }

                    cameraPos.y += deltaMouse.y * mouseDeltaForce;

                    main.camera.transform.position = cameraPos;

                    // editingLimits follows the camera so the limits rectangle stays in view.
                    editingLimits.transform.position = cameraPos;
                }

                lastMouseCoordinate = Input.mousePosition;

            }
        }

        protected void handleMouseUp(InputData inputData, Vector2 position)
        {
            // In drag mode clicks never edit anything.
            if (dragging)
            {
                return;
            }

            if (editing && isInputEditorAllowed && !isEditorBlockedByPopUp)
            {
                // Each tool returns straight away; any other mode does nothing.
                switch (mode)
                {
                    case BShooterLevelEditorMode.BUBBLES:
                        UseBubbleEditor();
                        return;

                    case BShooterLevelEditorMode.HEXHOLDERS:
                        UseHexHoldersEditor();
                        return;

                    case BShooterLevelEditorMode.HEXGRIDS:
                        UseHexGridsEditor();
                        return;

                    case BShooterLevelEditorMode.WALLS:
                        UseWallsEditor();
                        return;



                    default:
                        return;
                }

            }
        }

        protected void UpdatehexGridSelectionCross()
        {
            if (_currentHexGrid!=null)
            {
            }
        }

        /// <summary>
        /// Converts the mouse to world space, then into this component's local space through
        /// FromTouchToWorld, and passes the x and y to level.SetCameraPos.
        /// </summary>
        protected void UseDrag()
        {
            inputManager.InputCoolDown();

            Vector2 position = main.camera.ScreenToWorldPoint(Input.mousePosition);

            Vector3 posInWorld = FromTouchToWorld(position);

            level.SetCameraPos(new Vector2(posInWorld.x, posInWorld.y));
        }

        protected void CreateDebugCube(Color c,Vector3 wpos,string cname)
        {

        }

        protected bool insideViewPortEdit()
        {
            // Viewport coordinates run from 0 to 1 and the bounds are inclusive. With the default
            // bounds, a click at (0.5, 0.5) passes.
            Vector3 vp = main.camera.ScreenToViewportPoint(Input.mousePosition);

            if (vp.y < clickMinY || vp.y > clickMaxY || vp.x < clickMinX || vp.x > clickMaxX)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts the click to the current grid's local space and ignores it if it lands on a
        /// wall collider. Otherwise it calls ToggleBubble. currentHexGrid must be set.
        /// </summary>
        protected void UseBubbleEditor()
        {
            inputManager.InputCoolDown();

            if (!insideViewPortEdit())
            {
                return;
            }

            Vector2 position = main.camera.ScreenToWorldPoint(Input.mousePosition);

            Vector3 posInGrid = currentHexGrid.transform.InverseTransformPoint(position);
            Vector3 rotation = currentHexGrid.transform.localEulerAngles;
            Vector3 pos = currentHexGrid.transform.localPosition;

            // With the grid at the origin and unrotated, its local coordinates equal world
            // coordinates, so posInGrid can go to the world-space OverlapPointAll and to
            // ToggleBubble.
            currentHexGrid.transform.localEulerAngles = Vector3.zero;
            currentHexGrid.transform.localPosition = Vector3.zero;

            Collider2D[] check = Physics2D.OverlapPointAll(posInGrid);
            bool overSomething = false;

            if (check.Length>0)
            {
                foreach (Collider2D col in check)
                {
                    BShooterWall wall = col.GetComponent<BShooterWall>();
                    if (wall != null)
                    {
                        overSomething = true;
                        break;
                    }
                }
            }
            
            if (!overSomething)
            {
                ToggleBubble(posInGrid);
            }
            // Rotation and position are restored on every path, including when a wall blocked the
            // click.
            currentHexGrid.transform.localEulerAngles = rotation;
            currentHexGrid.transform.localPosition = pos;
        }

        /// <summary>
        /// Maps the click to a hex coordinate, then acts on holderMode. The three pivot-style modes
        /// toggle: a cell already of that type loses its holder and pivot, otherwise it gains both,
        /// and then the markers are redrawn. The two corner modes set a corner of the displacement
        /// area and refresh its quad.
        /// </summary>
        protected void UseHexHoldersEditor()
        {
            inputManager.InputCoolDown();

            if (!insideViewPortEdit())
            {
                return;
            }

            if (_currentHexGrid == null)
            {
                return;
            }

            Vector2 position = main.camera.ScreenToWorldPoint(Input.mousePosition);

            Vector3 posInWorld = position;
            BSHexCoord hexCoord = currentHexGrid.nhc.GetHexCoordFromWorldPoint(posInWorld);

            switch (holderMode)
            {
                case BShooterLevelEditorHoldersMode.HOLDERS:
                    // Toggle rule: a cell that is already BLOCKED is cleared, and any other cell
                    // becomes BLOCKED.
                    if (currentHexGrid.nhc.IsType(hexCoord.q,hexCoord.r, BSHexCoordType.BLOCKED))
                    {
                        _currentHexGrid.data.DelHolder(posInWorld);
                        _currentHexGrid.data.DelHolder(hexCoord);
                        currentHexGrid.nhc.DestroySpecialPivot(hexCoord);
                    }
                    else
                    {
                        _currentHexGrid.data.SetHolder(hexCoord, HexHolderType.BLOCKED);
                        currentHexGrid.nhc.AddSpecialPivot(hexCoord,BSHexCoordType.BLOCKED);
                    }
                    UpdateSpecialPivotsGraphics();
                    break;
                case BShooterLevelEditorHoldersMode.PIVOTS:
                    if (currentHexGrid.nhc.IsType(hexCoord.q, hexCoord.r, BSHexCoordType.SPECIAL_PIVOT))
                    {
                        _currentHexGrid.data.DelHolder(posInWorld);
                        _currentHexGrid.data.DelHolder(hexCoord);
                        currentHexGrid.nhc.DestroySpecialPivot(hexCoord);
                    }
                    else
                    {
                        _currentHexGrid.data.SetHolder(hexCoord, HexHolderType.SPECIALPIVOT);
                        currentHexGrid.nhc.AddSpecialPivot(hexCoord, BSHexCoordType.SPECIAL_PIVOT);
                    }
                    UpdateSpecialPivotsGraphics();
                    break;
                case BShooterLevelEditorHoldersMode.SET_BOTTOMRIGHT:
                    // Corners take the raw world click position, not snapped to a hex cell.
                    main.SetDisplacementLimitBottomRight(posInWorld);
                    main.UpdateDisplacementQuad();
                    break;
                case BShooterLevelEditorHoldersMode.SET_TOPLEFT:
                    main.SetDisplacementLimitTopLeft(posInWorld);
                    main.UpdateDisplacementQuad();
                    break;

                case BShooterLevelEditorHoldersMode.OBJECTIVE_PIVOTS:
                    if (currentHexGrid.nhc.IsType(hexCoord.q, hexCoord.r, BSHexCoordType.OBJECTIVE_PIVOT))
                    {
                        _currentHexGrid.data.DelHolder(posInWorld);
                        _currentHexGrid.data.DelHolder(hexCoord);
                        currentHexGrid.nhc.DestroySpecialPivot(hexCoord);
                    }
                    else
                    {
                        _currentHexGrid.data.SetHolder(hexCoord, HexHolderType.OBJECTIVEPIVOT);
                        currentHexGrid.nhc.AddSpecialPivot(hexCoord, BSHexCoordType.OBJECTIVE_PIVOT);
                    }

                    UpdateSpecialPivotsGraphics();
                    break;
            }

        }

        /// <summary>
        /// Moves the selected wall to the click, expressed in the current grid's local space, and
        /// records that spot as the wall's initial position. It then recomputes the wall's blocked
        /// holders and refreshes the visuals. Nothing happens if no wall is selected.
        /// </summary>
        protected void UseWallsEditor()
        {
            inputManager.InputCoolDown();

            if (!insideViewPortEdit())
            {
                return;
            }

            Vector2 position = main.camera.ScreenToWorldPoint(Input.mousePosition);

            Vector3 posInGrid = currentHexGrid.transform.InverseTransformPoint(position);
            if (_currentWall != null)
            {
                _currentWall.transform.localPosition = new Vector2(posInGrid.x, posInGrid.y);
                _currentWall.SetInitialPos(new Vector2(_currentWall.transform.localPosition.x, _currentWall.transform.localPosition.y));
                wallSelectionCross.transform.position = new Vector3(posInGrid.x, posInGrid.y, wallSelectionCross.transform.position.z);
                // Blocked holders are recomputed only after the move and SetInitialPos, so they
                // match the wall's new place.
                _currentWall.UpdateBlockedHolders();
                ManageEditingVisuals();
            }

        }

        /// <summary>
        /// Moves the selected grid to the click. A child grid snaps through GetPositionToSnap and
        /// stores its offset from the parent as integers in data. Any other grid takes the click
        /// position directly as its initial position.
        /// </summary>
        protected void UseHexGridsEditor()
        {
            inputManager.InputCoolDown();

            if (!insideViewPortEdit())
            {
                return;
            }

            Vector2 position = main.camera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 posInWorld = position;            
                     
            if (_currentHexGrid!=null)
            {
                if (_currentHexGrid.hexGridDisplacementControl.typeOfGrid==HexGridDisplacementType.CHILD_HEXGRID)
                {
                    posInWorld = _currentHexGrid.hexGridDisplacementControl.GetPositionToSnap(posInWorld); 
                    Vector3 npos = posInWorld - _currentHexGrid.hexGridDisplacementControl.parentHexGrid.transform.position;
                    // The (int) cast truncates toward zero. For example, a snapped point (3.7,
                    // -2.4) with the parent at (1, 0) gives npos (2.7, -2.4) and an offset of (2,
                    // -2).
                    _currentHexGrid.data.OffsetFromMainPixel.x = (int)(npos.x);
                    _currentHexGrid.data.OffsetFromMainPixel.y = (int)(npos.y);
                    hexGridSelectionCross.position = new Vector3(posInWorld.x, posInWorld.y, hexGridSelectionCross.position.z);
                    _currentHexGrid.SetInitialPos(new Vector3(posInWorld.x, posInWorld.y, hexGridSelectionCross.position.z)); // set also the initial position 
                }
                else
                {
                    _currentHexGrid.SetInitialPos(new Vector2(posInWorld.x, posInWorld.y)); // set also the initial position 
                    hexGridSelectionCross.position = new Vector3(posInWorld.x, posInWorld.y, hexGridSelectionCross.position.z);
                }
            }
            
        }

        protected Vector3 FromTouchToWorld(Vector2 screenPos)
        {
            // Applies this component's inverse transform to the point; UseDrag passes it a point
            // already converted to world space.
            return transform.InverseTransformPoint(screenPos);
        }

        /// <summary>
        /// Four cases. An empty cell with no bubble gets the selected bubble. An empty cell that
        /// still has a bubble only logs an error. An occupied cell with a bubble sends that bubble
        /// to the pool and, if its id differs from the selection, puts the selected bubble there,
        /// so a click on the same type removes it and a click on another type swaps it. An occupied
        /// cell with no bubble object is left unchanged.
        /// </summary>
        protected void ToggleBubble(Vector3 pos)
        {
            BSHexCoord hexCoord = currentHexGrid.nhc.GetHexCoordFromWorldPoint(pos);
            Bubble b = _currentHexGrid.nhc.GetBubbleFromHexCoord(hexCoord);

            if (currentHexGrid.nhc.IsEmpty(hexCoord.q,hexCoord.r))
            {

                if (b==null)
                {
                    _currentHexGrid.CreateBubbleOn(hexCoord, bData, true);
                }
                else
                {
                    Debug.LogError("WTF.");
                }
                
            }
            else
            {
                // clicked on a bubble
                if (b != null)
                {
                    // clicked in a different type of bubble
                    bool differentBubble = b.bubbleIdReal!=bData.id;

                    //release bubble
                    b.SendToPool(true);

                    if (differentBubble)
                    {
                        _currentHexGrid.CreateBubbleOn(hexCoord, bData, true);
                    }                    
                }
                else
                {
                    // clicked on a ground bubble (blocker)
                }
                
            }
        }

        public void SetMode(BShooterLevelEditorMode m)
        {
            mode = m;
            // Both selection crosses are shown only in the HEXGRIDS and WALLS modes.
            if (m == BShooterLevelEditorMode.HEXGRIDS || m == BShooterLevelEditorMode.WALLS)
            {
                hexGridSelectionCross.gameObject.SetActive(true);
                wallSelectionCross.gameObject.SetActive(true);
            }
            else
            {
                hexGridSelectionCross.gameObject.SetActive(false);
                wallSelectionCross.gameObject.SetActive(false);
            }
            ManageEditingVisuals();

            // SILENT EVENT
            if (OnEditorModeChange != null)
            {
                // Fired on every call, even when the mode has not changed.
                OnEditorModeChange(m);
            }
        }

        protected void SaveCameraCoordinates()
        {
            cameraCoordinates = main.camera.transform.position;
        }

        public void RestoreCameraCoordinates()
        {
            main.camera.transform.position = cameraCoordinates;
            editingLimits.transform.position = cameraCoordinates;
        }

        /// <summary>
        /// Moves each grid to the pos in its HexGridDataComponent and sets its target to the same
        /// point, so it does not drift back toward an earlier target.
        /// </summary>
        protected void ResetHexGridsPos()
        {
            List<HexGrid> grids = level.hexGrids;

            foreach (HexGrid g in grids)
            {

                float posx = g.GetComponent<HexGridDataComponent>().pos.x;
                float posy = g.GetComponent<HexGridDataComponent>().pos.y;
                Vector2 pos = new Vector2(posx, posy);
                g.transform.position = pos;
                g.SetTargetPosition(pos);
            }
            
        }

        protected void RestoreHexGridsPos()
        {
            List<HexGrid> grids = level.hexGrids;

            foreach (HexGrid g in grids)
            {
                // Hands each grid's position back to its HexGridDisplacementControl.
                g.GetComponent<HexGridDisplacementControl>().DisplacementPositionToTarget();
            }
        }

        public void ManageEditingVisuals()
        {
            foreach (HexGrid g in level.hexGrids)
            {
                // Only the selected grid gets editing visuals, and only while editing.
                g.ManageEditingVisuals(editing && g == _currentHexGrid);
            }

            UpdateSpecialPivotsGraphics();
        }

        /// <summary>
        /// Redraws markers for the current grid's specialPivots and dynamicSpecialPivots, and only
        /// while editing. Pool entries not used in this pass are disabled, so when editing is off
        /// every marker is hidden. For example, 5 pooled blocked markers and 3 blocked cells reuse
        /// entries 0 to 2 and disable 3 and 4.
        /// </summary>
        protected void UpdateSpecialPivotsGraphics()
        {
            specialpivotGraphicsIdx = 0;
            blockedGraphicsIdx = 0;

            if (editing)
            {
                UpdateGraphicsGeneric(currentHexGrid.nhc.specialPivots);
                UpdateGraphicsGeneric(currentHexGrid.nhc.dynamicSpecialPivots);
            }

            DisableExcededSpecialPivotsGraphics();
            DisableExcededBlockedGraphics();
        }


        protected void UpdateGraphicsGeneric(List<BSHexCoord> referenceList)
        {
            for (int i = 0; i < referenceList.Count; i++)
            {
                DrawGraphic(referenceList[i]);                
            }
        }


        protected void DrawGraphic(BSHexCoord hc)
        {

            // Only the BLOCKED and SPECIAL_PIVOT types get a marker; any other type, such as
            // OBJECTIVE_PIVOT, is skipped.
            switch(hc.type)
            {
                case BSHexCoordType.BLOCKED:
                    DrawGraphicBlocked(hc);
                    break;
                case BSHexCoordType.SPECIAL_PIVOT:
                    DrawGraphicSpecialPivot(hc);
                    break;
            }
        }

        /// <summary>
        /// Reuses the pooled marker at the current index, or creates one and appends it when the
        /// pool is used up. The pool only grows until InitEditor clears it.
        /// </summary>
        protected void DrawGraphicBlocked(BSHexCoord hc)
        {
            int size = blockedGraphics.Count;

            SpriteRenderer marker = null;
            if (blockedGraphicsIdx < size)
            {
                marker = blockedGraphics[blockedGraphicsIdx];             
                blockedGraphics[blockedGraphicsIdx].gameObject.SetActive(true);
            }
            else
            {
                marker = GameObject.Instantiate(bShooterData.editorBlockedPrefab);
                blockedGraphics.Add(marker);
            }

            // Parented with worldPositionStays false; the world position is set just below from
            // the cell's local position through the nhc transform's local-to-world matrix.
            marker.transform.SetParent(currentHexGrid.nhc.transform, false);

            Vector3 npos = currentHexGrid.nhc.transform.localToWorldMatrix.MultiplyPoint(hc.Position());
            marker.transform.position = npos;

            blockedGraphicsIdx++;
        }

        /// <summary>
        /// Same pooling and placement as DrawGraphicBlocked, using the special-pivot pool and
        /// prefab.
        /// </summary>
        protected void DrawGraphicSpecialPivot(BSHexCoord hc)
        {
            int size = specialpivotGraphics.Count;

            SpriteRenderer marker = null;
            if (specialpivotGraphicsIdx < size)
            {
                marker = specialpivotGraphics[specialpivotGraphicsIdx];               
                specialpivotGraphics[specialpivotGraphicsIdx].gameObject.SetActive(true);
            }
            else
            {
                marker = GameObject.Instantiate(bShooterData.editorSpecialPivotPrefab);
                specialpivotGraphics.Add(marker);
            }

            marker.transform.SetParent(currentHexGrid.nhc.transform, false);

            Vector3 npos = currentHexGrid.nhc.transform.localToWorldMatrix.MultiplyPoint(hc.Position());
            marker.transform.position = npos;

            specialpivotGraphicsIdx++;
        }

        protected void DisableExcededSpecialPivotsGraphics()
        {
            // Hides pool entries past the number drawn in this pass without destroying them, so
            // later redraws can reuse them.
            if (specialpivotGraphicsIdx < specialpivotGraphics.Count)
            {
                // disable the rest
                for (int i = specialpivotGraphicsIdx; i < specialpivotGraphics.Count; i++)
                {
                    specialpivotGraphics[i].gameObject.SetActive(false);
                }
            }
        }

        protected void DisableExcededBlockedGraphics()
        {
            if (blockedGraphicsIdx < blockedGraphics.Count)
            {
                // disable the rest
                for (int i = blockedGraphicsIdx; i < blockedGraphics.Count; i++)
                {
                    blockedGraphics[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fires OnEditorHoldersModeChange on every call, even when the mode has not changed.
        /// </summary>
        public void SetHolderMode(BShooterLevelEditorHoldersMode m)
        {
            holderMode = m;

            // SILENT EVENT
            if (OnEditorHoldersModeChange != null)
            {
                OnEditorHoldersModeChange(m);
            }
        }
    }

    /// <summary>
    /// Base class that caches the editor singleton during InitialVariablesAssignment for
    /// subclasses.
    /// </summary>
    public class BubbleShooterLevelEditorMonobehaviour : BubbleShooterMonoBehaviour
    {
        protected BShooterLevelEditor levelEditor;

        protected override void InitialVariablesAssignment()
        {
            base.InitialVariablesAssignment();

            levelEditor = BShooterLevelEditor.Instance;
        }
    }
}
