/*
 * Runs one hex grid of bubbles: it builds the grid from its HexGridDataComponent and keeps two
 * records in step, the runtime cell map in nhc and the saved layout in data. Bubbles are created,
 * replaced and destroyed through it, and it moves the grid's rigidbody toward a target. Initialize
 * rebuilds pivots, bubbles and walls, then fires OnFinishInitialization and the
 * FinishedInitialization hook. Bullet hits go through CollidedBubble, and match groups are
 * gathered by a recursive flood fill. GetOrphans marks each normal bubble that no pivot can reach
 * as ORPHAN. Bubbles are taken from and returned to the pool on structureProvider.
 */
using System;
using System.Collections.Generic;
using Settworks.Hexagons;
using UnityEngine;
using UnityEngine.Serialization;
using RaycastHit2D = UnityEngine.RaycastHit2D;

namespace ElmeNex.BubbleShooter
{
    public class HexGrid : BubbleShooterMonoBehaviour
    {
        public HexGridCollisionHandler hgCollisionHandler;
        public bool BubbblesCollideWithOtherHexGrid;

        /// <summary>
        /// Raised from LoadData once pivots, bubbles and walls exist and the grid's rotation is
        /// restored. It fires before FinishedInitialization and the initial displacement.
        /// </summary>
        public event System.Action<HexGrid> OnFinishInitialization;

        public NewHexCoords nhc;

        [Header("Self Instances")]
        public HexGridDataComponent data;
        public HexGridDisplacementControl hexGridDisplacementControl;

        [Header("Other Data")]
        public HexGridType type;

        public HexGridData hexGridData;
        [Header("Instances")]
        public List<BShooterWall> walls = new List<BShooterWall>();

        /// <summary>
        /// Reads straight through to nhc.bubbles, the runtime list that GetOrphans walks.
        /// </summary>
        public List<Bubble> bubbles
        {
            get { return nhc.bubbles; }
        }

        /// <summary>
        /// Compared against a squared distance, so 0.1 counts the grid as arrived within about
        /// 0.316 units of targetPosition.
        /// </summary>
        public float DeltaSQRErrorToArriveToTarget = 0.1f;
        
        /// <summary>
        /// FixedUpdate drives the rigidbody toward this point. OnEnable and SetInitialPos set it to
        /// the current position, so the grid starts at rest.
        /// </summary>
        public Vector3 targetPosition;
        /// <summary>
        /// Seconds the animation curve spans for the current move. currentTime is clamped to it, so
        /// the curve is only read over 0 to 1.
        /// </summary>
        protected float MoveInTime = 1f;
        protected float currentTime;
        /// <summary>
        /// While true, FixedUpdate stops moving the grid but still runs the arrival check.
        /// </summary>
        public bool blockMovement;

        /// <summary>
        /// Invoked on every physics step while the grid is within the arrival threshold, not just
        /// once. This also happens while movement is blocked.
        /// </summary>
        public System.Action OnArriveToTarget;

        public void SetTargetPosition(Vector3 target)
        {
            // Restarting the clock and deriving the duration from speed keeps travel speed about
            // constant. A target 2 units away with MetersPerSecond 4 gives a MoveInTime of 0.5 s.
            // A zero distance gives 0, which FixedUpdate treats as an instant snap.
            currentTime = 0;
            float distance = (transform.position - target).magnitude;
            MoveInTime = distance / bShooterData.MetersPerSecond;

            targetPosition = target;
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            // Cached because FixedUpdate moves the grid through Rigidbody2D.MovePosition rather
            // than through the transform.
            rb2d = GetComponent<Rigidbody2D>();
            targetPosition = transform.position;
        }

        public Rigidbody2D rb2d;
        
        protected virtual void Update()
        {
            // Child grids are pinned each frame to their parent's position plus the stored pixel
            // offset. This is why FixedUpdate never moves them itself.
            if(hexGridDisplacementControl.typeOfGrid == HexGridDisplacementType.CHILD_HEXGRID &&
               hexGridDisplacementControl.parentHexGrid != null)
            {
                Vector3 offset = new Vector3(hexGridData.OffsetFromMainPixel.x, hexGridData.OffsetFromMainPixel.y, 0);
                
                transform.position = hexGridDisplacementControl.parentHexGrid.transform.position + offset;
            }
        }
        protected virtual void FixedUpdate()
        {
            if (!blockMovement && targetPosition != transform.position && hexGridDisplacementControl.typeOfGrid != HexGridDisplacementType.CHILD_HEXGRID)
            {
                // Movement waits while the time scale is exactly 0 or exactly 0.0001.
                if(Time.timeScale != 0f && Time.timeScale != 0.0001f)
                {
                    Vector3 pos = transform.position;
                    if(MoveInTime>0.001f)
                    {
                        // The lerp starts from the current position each step, not from where the
                        // move began, so the curve value is applied to the remaining gap. Once the
                        // curve reaches 1, the grid lands exactly on the target.
                        pos = Vector3.Lerp(pos, targetPosition, bShooterData.AnimationCurveHexGridDisplacement.Evaluate(currentTime / MoveInTime));
                        currentTime += Time.fixedDeltaTime;
                        currentTime = Mathf.Clamp(currentTime, 0, MoveInTime);
                    }
                    else
                    {
                        // A MoveInTime of 0.001 s or less skips the curve and snaps to the target.
                        pos = targetPosition;
                    }
                    rb2d.MovePosition(pos);    
                }
                
            }
            
            // Runs for every grid type and regardless of blockMovement.
            if((targetPosition - transform.position).sqrMagnitude < DeltaSQRErrorToArriveToTarget)
            {
                if (OnArriveToTarget != null)
                {
                    OnArriveToTarget();
                }
                
            }
        }

        public void Initialize()
        {
            LoadData();
        }

        /// <summary>
        /// Rebuilds the grid in a fixed order. Ids are registered with main, holder cells become
        /// pivots in nhc, bubbles spawn on their cells, and walls are created and initialized. Only
        /// then is the rotation restored and listeners notified.
        /// </summary>
        protected void LoadData()
        {
            Vector3 angles = transform.localEulerAngles;

            // The grid stays unrotated while pieces are placed, because bubbles get world
            // positions and CreateWall sets walls' world euler angles. Restoring the angle
            // afterwards turns all the children with the grid.
            transform.localEulerAngles = Vector3.zero;
            
            GetBubblesInSceneFromData(data);
            
            // Walks backward because entries whose cell is already a pivot or blocked are removed
            // from the list in place.
            for (int i = data.specialHoldersPositions.Count - 1; i >= 0; --i)
            {
                
                int R = 0;
                int Q = 0;
                // A version 0 entry logs an error and pauses the editor. Only version 1 entries
                // supply R and Q here.
                if(data.specialHoldersPositions[i].version == 0)
                {
                    Debug.LogError("Unsupported map version");
                    Debug.Break();
                }
                else if (data.specialHoldersPositions[i].version == 1)
                {
                    R = data.specialHoldersPositions[i].R;
                    Q = data.specialHoldersPositions[i].Q;
                }

                

                bool customHolderOccupied = 
                    nhc.IsType(Q, R, BSHexCoordType.SPECIAL_PIVOT) || 
                    nhc.IsType(Q, R, BSHexCoordType.BLOCKED) ||
                    nhc.IsType(Q, R, BSHexCoordType.OBJECTIVE_PIVOT);

                // A cell that is already a special pivot, objective pivot or blocked keeps its
                // type, and the extra holder entry is dropped from data.
                if (customHolderOccupied)
                {
                    data.specialHoldersPositions.RemoveAt(i);
                }
                else
                {
                    BSHexCoord hc = new BSHexCoord();
                    hc.r = data.specialHoldersPositions[i].R;
                    hc.q = data.specialHoldersPositions[i].Q;
                    
                    // OBJECTIVEPIVOT holders become objective pivots; every other holder type
                    // becomes a special pivot.
                    if(data.specialHoldersPositions[i].type == HexHolderType.OBJECTIVEPIVOT)
                    {
                        nhc.AddSpecialPivot(hc, BSHexCoordType.OBJECTIVE_PIVOT);
                    }
                    else
                    {
                        nhc.AddSpecialPivot(hc, BSHexCoordType.SPECIAL_PIVOT);
                    }
                }
            }

            HexData h = null;
            for (int i = data.bubblePositions.Count - 1; i >= 0; --i)
            {
                h = data.bubblePositions[i];

                Bubble b = null;
                BubbleData bubbleData = null;
                if(h.version == 0)
                {
                    Debug.LogError("Unsupported map version");
                    Debug.Break();
                }
                else if(h.version == 1)
                {
                    // Entries whose id has no BubbleData are skipped without a message. updateData
                    // is false because the entry already exists in data.
                    if (main.BubbleDataExists(h.id))
                    {
                        BSHexCoord hc = new BSHexCoord(h.Q, h.R);
                        
                        bubbleData = main.GetBubbleDataById(h.id);
                        b = CreateBubbleOn(hc, bubbleData, false);
                    }
                }

                if (b != null)
                {
                    // main is told of each spawned bubble before it is added to nhc here.
                    main.HandleSpawnBubbleOnLevelStart(b);
                    nhc.AddBubble(b);
                }
                
            }

            if (data.walls.Count > 0)
            {
                foreach (WallData wd in data.walls)
                {
                    CreateWall(wd);
                }
            }

            // Initializes every wall in the list, including any that were there before this load.
            foreach (BShooterWall wall in walls)
            {
                wall.Initialize();
            }


            transform.localEulerAngles = angles;

            if (OnFinishInitialization != null)
            {
                OnFinishInitialization(this);
            }
            
            FinishedInitialization();

            // Runs last, after listeners and the hook have seen the finished grid.
            hexGridDisplacementControl.DisplacementPositionInitial();
        }
        
        public bool wasModified;

        /// <summary>
        /// Adds each layout id to both of main's id lists only if absent, so repeated ids and
        /// repeated loads add nothing.
        /// </summary>
        public void GetBubblesInSceneFromData(HexGridDataComponent data)
        {
            foreach (HexData h in data.bubblePositions)
            {
                if (!main.bubblesIdsInScene.Contains(h.id))
                {
                    main.bubblesIdsInScene.Add(h.id);
                }
                
                if (!main.bubblesIdsInSceneSetup.Contains(h.id))
                {
                    main.bubblesIdsInSceneSetup.Add(h.id);
                }
            }
        }

        protected virtual void FinishedInitialization()
        {
            
        }

        public bool lastGizmosEnabledValue;

        /// <summary>
        /// A wall wider than it is tall uses wallPrefab, and any other, a square one included, uses
        /// wallSidePrefab. Rotation is set in world space; scale and position are set locally under
        /// this grid.
        /// </summary>
        public BShooterWall CreateWall(WallData wd)
        {
            BShooterWall wall = null;

            if (wd.size.x > wd.size.y)
            {
                wall = Instantiate<BShooterWall>(bShooterData.wallPrefab);
            }
            else
            {
                wall = Instantiate<BShooterWall>(bShooterData.wallSidePrefab);
            }

            wall.transform.SetParent(transform);
            wall.transform.eulerAngles = wd.rotation;
            wall.transform.localScale = wd.size;
            wall.transform.localPosition = wd.pos;
            wall.SetHexGrid(this);
            wall.visualActive = wd.visualActive;
            wall.data = wd;
            wall.type = wd.type;
            walls.Add(wall);
            
            return wall;
        }
        

        /// <summary>
        /// Recursive flood fill that gathers a match group into l. Each call adds b once, fetches
        /// its neighbour bubbles and lets condition.TestLinks filter them against bubbleId and the
        /// bubbles already in l. It then recurses into the survivors, each with its own id and
        /// cell. Levels below the first always pass false for ignoreNotMatcheables.
        /// </summary>
        protected List<Bubble> GetGroupHolders(Bubble b, BSHexCoord bhc, List<Bubble> l, int bubbleId, BSMatchConditionBase condition, bool ignoreNotMatcheables)
        {
            if (b != null && !l.Contains(b))
                l.Add(b);

            // Borrowed from the pool and handed back before returning.
            List<Bubble> bubbleList = structureProvider.bubbleListPool.GetList();

            nhc.PopulateWithNeighbourgBubbles(bubbleList, bhc, true);
            
            bubbleList = condition.TestLinks(l, bubbleId, bubbleList);

            for (int i = bubbleList.Count - 1; i >= 0; i--)
            {
                l = GetGroupHolders(bubbleList[i], bubbleList[i].newHexCoord, l, bubbleList[i].bubbleId, condition,false);
            }
            
            structureProvider.bubbleListPool.PutList(bubbleList);
            
            return l;
        }

        /// <summary>
        /// Takes a pooled bubble, places it at the cell's world position under this grid and
        /// registers it in nhc. With updateData, an existing saved entry for the cell is deleted
        /// before the new one is written, so it is replaced rather than duplicated. The saved id is
        /// bubbleIdReal.
        /// </summary>
        public Bubble CreateBubbleOn(BSHexCoord n, BubbleData bd, bool updateData)
        {
            Bubble b = structureProvider.GetBubbleFromPool(bd.bubblePrefab, bd);

            Vector3 worldPos = nhc.toWorldCoords(n.Position());

            b.transform.SetParent(transform);
            b.transform.position = worldPos;
            b.SetHexGrid(this);
            b.hexGrid.nhc.AddBubble(b);
            // Resets the bubble to unrotated and unit scale relative to the grid, whatever its
            // prefab or earlier state.
            b.transform.localRotation = new Quaternion(0, 0, 0, 1);
            b.transform.localScale = new Vector3(1, 1, 1);

            if (updateData)
            {
                data.DelBubble(b.newHexCoord);
                data.SetBubble(b.newHexCoord, b.bubbleIdReal);
            }

            b.HandleSpawn();

            return b;
        }

        /// <summary>
        /// Works like CreateBubbleOn, except the bubble is given its cell directly and is added to
        /// neither nhc nor data. main is told of its creation. If the bubble stands on an objective
        /// pivot, by its default type or by the cell's type, main is also told the pivot is
        /// occupied.
        /// </summary>
        public Bubble CreateUnregisteredBubbleOn(BSHexCoord n, BubbleData bd, bool updateData)
        {
            Bubble b = structureProvider.GetBubbleFromPool(bd.bubblePrefab, bd);

            Vector3 worldPos = nhc.toWorldCoords(n.Position());

            b.setHexCoord(n);
            b.transform.SetParent(transform);
            b.transform.position = worldPos;
            b.SetHexGrid(this);
            b.transform.localRotation = new Quaternion(0, 0, 0, 1);
            b.transform.localScale = new Vector3(1, 1, 1);

            b.HandleSpawn();

            bool isObjectivePivot = b.defaultHexCoordType == BSHexCoordType.OBJECTIVE_PIVOT || 
                                    b.hexGrid.nhc.IsType(b.newHexCoord.q, b.newHexCoord.r, BSHexCoordType.OBJECTIVE_PIVOT);
            if (isObjectivePivot)
            {
                main.HandleObjectivePivotOccupied();
            }

            main.HandleBubbleCreated(b);
            
            return b;
        }

        public void DestroyBubble(Bubble b, bool updateData)
        {
            DestroyBubble(b, updateData, true);
        }
        /// <summary>
        /// Removes the bubble from nhc and, optionally, from data, then reports a freed objective
        /// pivot. Finally it detaches the bubble from this grid and returns it to the pool.
        /// </summary>
        public void DestroyBubble(Bubble b, bool updateData, bool updateNhc)
        {
            if (updateNhc)
            {
                nhc.DestroyBubble(b);
            }

            if (updateData)
            {
                data.DelBubble(b.newHexCoord);
            }

            // The check reads the cell's type from nhc, not the bubble's own type.
            if (nhc.IsType(b.newHexCoord.q, b.newHexCoord.r, BSHexCoordType.OBJECTIVE_PIVOT))
            {
                main.HandleFreeObjectivePivot(b.newHexCoord);
            }

            b.SetHexGrid(null);
            structureProvider.PutBubbleOnPool(b);
        }

        /// <summary>
        /// Unlinks the bubble from nhc and data but, unlike DestroyBubble, leaves it attached to
        /// this grid and out of the pool.
        /// </summary>
        public void RemoveDataFromHexGrid(Bubble b)
        {
            nhc.DestroyBubble(b);
            data.DelBubble(b.newHexCoord);
        }

        /// <summary>
        /// Resolves a bullet landing on cell hc; the bullet dies first. If the cell holds a bubble
        /// that accepts the bullet's id as an overlap, that bubble is matched and pooled, and a new
        /// bubble of the bullet's type takes its cell. Any other occupying bubble is returned
        /// unchanged. An empty cell gets a new bubble, and new bubbles are written to data.
        /// </summary>
        public Bubble CollidedBubble(BubbleBullet b, BSHexCoord hc)
        {
            var pos = b.transform.position;

            BubbleData bubbleData = main.GetBubbleDataById(b.bubbleId);

            b.Die();

            Bubble collidedBubble = nhc.GetBubbleFromHexCoord(hc);
            Bubble newCollidedBubble = null;

            if (collidedBubble != null && collidedBubble.CanBeOverlapped(bubbleData.id))
            {
                collidedBubble.HandleMatched();
                collidedBubble.SendToPool(true);
                
                newCollidedBubble = CreateBubbleOn(hc, bubbleData, true);
                newCollidedBubble.HandleImpactOtherBubble();
                return newCollidedBubble;
            }
            
            if (collidedBubble != null)
            {
                collidedBubble.HandleImpactOtherBubble();
                return collidedBubble;
            }

            newCollidedBubble = CreateBubbleOn(hc, bubbleData, true);
            newCollidedBubble.HandleImpactOtherBubble();
            return newCollidedBubble;
        }

        /// <summary>
        /// Finds bubbles cut off from every pivot. Roots are normal bubbles standing on pivot
        /// cells. All other normal bubbles are first marked ORPHAN, then GetRKOrphans floods out
        /// from each root and restores what it reaches. Example: pivot P links to A, A links to B,
        /// and C stands apart. A, B and C are marked ORPHAN, the flood from P restores A and B, and
        /// only C is left in orphans.
        /// </summary>
        public void GetOrphans(ref List<Bubble> orphans, bool clear = false)
        {
            List<Bubble> bubblesPool = structureProvider.bubbleListPool.GetList();
            List<Bubble> allBubbles = null;   
            List<BSHexCoord> hexCoordsPool = structureProvider.hexCoordListPool.GetList();
            Dictionary<int, Bubble> orphanTestedDictionary = new Dictionary<int, Bubble>();
            Dictionary<int, Bubble> visited = new Dictionary<int, Bubble>();

            // Without clear, earlier entries stay in the list and may be removed by the flood.
            if (clear)
            {
                orphans.Clear();
            }

            hexCoordsPool.AddRange(nhc.specialPivots);
            hexCoordsPool.AddRange(nhc.dynamicSpecialPivots);

            allBubbles = nhc.bubbles;

            int len = hexCoordsPool.Count;

            for (int i = 0; i < len; i++)
            {
                BSHexCoord hc = hexCoordsPool[i];
                
                Bubble pivot = nhc.GetBubbleFromHexCoord(hc);
                
                if (pivot != null && pivot.bubbleState == BubbleState.NORMAL)
                {
                    if (hc.type == BSHexCoordType.SPECIAL_PIVOT ||
                        hc.type == BSHexCoordType.OBJECTIVE_PIVOT)
                    {
                        // Roots are keyed by the cell's hash. Dictionary.Add throws if the same
                        // cell appears in both pivot lists.
                        orphanTestedDictionary.Add(pivot.newHexCoord.GetHashCode(), pivot);
                    }
                }
            }
            
            len = allBubbles.Count;
            for (int i = 0; i < len; i++)
            {
                Bubble bubble = nhc.bubbles[i];

                // Roots from the first pass are skipped, so they are neither added twice nor
                // marked as orphans.
                if (orphanTestedDictionary.ContainsKey(bubble.newHexCoord.GetHashCode()))
                {
                    continue;
                }
                
                

                bool isNormal = bubble.bubbleState == BubbleState.NORMAL;

                bool testedBubbleIsPivot =
                    bubble.defaultHexCoordType == BSHexCoordType.SPECIAL_PIVOT ||
                    nhc.IsType(bubble.newHexCoord.q, bubble.newHexCoord.r, BSHexCoordType.SPECIAL_PIVOT) ||
                    nhc.IsType(bubble.newHexCoord.q, bubble.newHexCoord.r, BSHexCoordType.OBJECTIVE_PIVOT);
                
                // Bubbles in any state other than NORMAL go into neither the roots nor the orphan
                // list.
                if (isNormal)
                {
                    if (testedBubbleIsPivot)
                    {
                        orphanTestedDictionary.Add(bubble.newHexCoord.GetHashCode(), bubble);
                    }
                    else
                    {
                        bubble.SetBubbleState(BubbleState.ORPHAN);
                        orphans.Add(bubble);
                    }
                }
            }

            foreach (int k in orphanTestedDictionary.Keys)
            {
                GetRKOrphans(orphanTestedDictionary[k], ref orphans, ref visited);
            }

            structureProvider.bubbleListPool.PutList(bubblesPool);
            structureProvider.hexCoordListPool.PutList(hexCoordsPool);

            // wasModified is cleared only when nothing is orphaned; otherwise it keeps its value.
            if (orphans.Count == 0)
            {
                wasModified = false;
            }
        }

        /// <summary>
        /// Depth-first walk in which each cell is visited once, tracked in visited. Each bubble
        /// reached is set back to NORMAL and removed from orphans, and the walk continues into
        /// neighbours that are NORMAL or ORPHAN. Recursion depth can reach the size of the
        /// connected group.
        /// </summary>
        public void GetRKOrphans(Bubble node, ref List<Bubble> orphans, ref Dictionary<int, Bubble> visited)
        {
            int hash = node.newHexCoord.GetHashCode();

            if (!visited.ContainsKey(hash))
            {
                visited.Add(hash, node);
                node.SetBubbleState(BubbleState.NORMAL);
                orphans.Remove(node);
                List<BSHexCoord> listPool = structureProvider.hexCoordListPool.GetList();
                nhc.PopulateWithNeighbourgBubblesHexCoords(listPool, node.newHexCoord, false,false);
                for (var i = 0; i < listPool.Count; i++)
                {
                    Bubble neighbour = nhc.GetBubbleFromHexCoord(listPool[i]);
                    if (neighbour != null)
                    {
                        if (neighbour.bubbleState == BubbleState.NORMAL || neighbour.bubbleState == BubbleState.ORPHAN)
                        {
                            GetRKOrphans(neighbour, ref orphans, ref visited);
                        }
                    }
                }

                structureProvider.hexCoordListPool.PutList(listPool);

                listPool = null;
            }
            
        }

        /// <summary>
        /// Setting targetPosition as well keeps FixedUpdate from pulling the grid back toward an
        /// old target. data.pos keeps the saved layout in step.
        /// </summary>
        public void SetInitialPos(Vector2 p)
        {
            transform.position = p;
            targetPosition = p;
            data.pos = p;
        }

        public void SetInitialRotation(float a)
        {
            transform.localEulerAngles = new Vector3(0, 0, a);
            data.rotation = a;
        }

        /// <summary>
        /// The value is stored before the broadcast because ShowEditingVisuals is sent without an
        /// argument. It reaches this object and every child.
        /// </summary>
        public void ManageEditingVisuals(bool v)
        {
            lastGizmosEnabledValue = v;
            BroadcastMessage("ShowEditingVisuals", SendMessageOptions.DontRequireReceiver);
        }
        
        /// <summary>
        /// A grid with any displacement mode asks for a displacement and returns true. A grid with
        /// NONE does nothing and returns false.
        /// </summary>
        public bool CheckHexGridLimits()
        {
            if (data.displacementMode != HexGridDisplacementMode.NONE)
            {
                hexGridDisplacementControl.DisplacementPositionToTarget();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Swaps b for a bubble of newBubbleData on the same cell, keeping b's state. The new
        /// bubble starts with its visual hidden and holds b in replacedBubble. b is removed from
        /// nhc and data but is not pooled here. The saved entry uses bubbleId, whereas
        /// CreateBubbleOn saves bubbleIdReal.
        /// </summary>
        public virtual Bubble ReplaceBall(FocusData fd, TurnData td, Bubble b, BubbleData newBubbleData)
        {
            var oldHexCoord = b.newHexCoord;
            var oldState = b.bubbleState;
            
            nhc.DestroyBubble(b);
            data.DelBubble(b.newHexCoord);
            
            Bubble newBubble = structureProvider.GetBubbleFromPool(newBubbleData.bubblePrefab,newBubbleData);

            Vector3 worldPos = nhc.toWorldCoords(oldHexCoord.Position());

            newBubble.transform.SetParent(transform);
            newBubble.transform.position = worldPos;
            newBubble.SetHexGrid(this);
            newBubble.hexGrid.nhc.AddBubble(newBubble);

            newBubble.transform.localRotation = new Quaternion(0, 0, 0, 1);
            
            data.DelBubble(newBubble.newHexCoord);
            data.SetBubble(newBubble.newHexCoord, newBubble.bubbleId);
            newBubble.SetBubbleState(oldState);
            newBubble.visual.gameObject.SetActive(false);

            newBubble.replacedBubble = b;
                                
            newBubble.HandleSpawn();

            return newBubble;
        }


        /// <summary>
        /// Same steps as the overload above, with no focus or turn data.
        /// </summary>
        public virtual Bubble ReplaceBall(Bubble b, BubbleData newBubbleData)
        {
            var oldHexCoord = b.newHexCoord;
            var oldState = b.bubbleState;
            
            nhc.DestroyBubble(b);
            data.DelBubble(b.newHexCoord);
            
            Bubble newBubble = structureProvider.GetBubbleFromPool(newBubbleData.bubblePrefab,newBubbleData);

            Vector3 worldPos = nhc.toWorldCoords(oldHexCoord.Position());

            newBubble.transform.SetParent(transform);
            newBubble.transform.position = worldPos;
            newBubble.SetHexGrid(this);
            newBubble.hexGrid.nhc.AddBubble(newBubble);

            newBubble.transform.localRotation = new Quaternion(0, 0, 0, 1);
            
            data.DelBubble(newBubble.newHexCoord);
            data.SetBubble(newBubble.newHexCoord, newBubble.bubbleId);
            newBubble.SetBubbleState(oldState);
            newBubble.visual.gameObject.SetActive(false);

            newBubble.replacedBubble = b;
                                
            newBubble.HandleSpawn();
            
            return newBubble;
        }


        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void SetCurrentSpeed(float s, HexGridRotator.DIRECTION dir)
        {
        }

        

        public BSHexCoord GetHexCoordFromCenter(Vector3 worldpos)
        {
            return nhc.GetHexCoordFromWorldPoint(worldpos);
        }

        public List<Bubble> GetMatchForNew(Bubble b, BSHexCoord bhc, List<Bubble> l, int bubbleId, BSMatchConditionBase condition, bool ignoreNotMatcheables)
        {
            return GetGroupHolders(b, bhc, l, bubbleId, condition, ignoreNotMatcheables);
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void CollidedNew(BubbleBullet bullet, Bubble bubble, RaycastHit2D collision)
        {
            
            
        }
    }
}
