/*
 * Resolves bubble-shooter shots over fixed time steps. When the game starts, a coroutine advances
 * a turn counter every turnTime seconds. Each step drops vanished targets, runs every active
 * FocusData for that turn, destroys orphaned bubbles, and runs the time and board checks. A
 * FocusData is built from a bullet hit or from a grid coordinate and records the positions it must
 * match. It spreads outward one ring of neighbours per turn, destroying matched bubbles as it
 * reaches them. A focus ends once it has no turn data left; when the last one ends, an orphan
 * sweep runs without any focus, followed by the depletion event and the game-condition checks.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using Settworks.Hexagons;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Owns the active focus datas and the per-turn pipeline. It subscribes to the game lifecycle
    /// events in Awake and unsubscribes from the same four in OnDestroy.
    /// </summary>
    public class Turns : BubbleShooterMonoBehaviour
    {
        /// <summary>
        /// Invoked from ExecuteTurn on the step after the last focus ended, once the orphan sweep
        /// without focus has run.
        /// </summary>
        public UnityEvent OnFocusDataDepleted = new UnityEvent();
        /// <summary>
        /// Invoked at the start of every turn step. gameEnded removes all of its listeners, so
        /// subscribers must add themselves again for the next game.
        /// </summary>
        public UnityEvent OnBeforeTurn = new UnityEvent();
        /// <summary>
        /// Set by CreateFocusFromBullet. It is handed to HandleFocusDatasDepleted in
        /// VerifyGameConditions and then reset to false.
        /// </summary>
        public bool hasShootThisGroup = false;
        /// <summary>
        /// Set by DeleteRemovedFocusDatas when a removal empties the list. It is read by the next
        /// ExecuteTurn, and stays set through any steps where new focus datas exist, until the list
        /// is empty at the start of a step.
        /// </summary>
        public bool focusDatasDepletedThisTurn = false;
        /// <summary>
        /// Invoked once for each focus as it leaves focusDatas in DeleteRemovedFocusDatas.
        /// </summary>
        public BSFocusDataEvent OnFocusDataEnded = new BSFocusDataEvent();
        public bool turnsActive = false;
        /// <summary>
        /// Added to every live focus's orphanDistance on each turn, so the radius around a focus
        /// origin in which orphans are destroyed grows by 0.9 hex-position units per turn.
        /// </summary>
        public float orphanFocusRadialZoneDelta = 0.9f;
        /// <summary>
        /// Index of the current step. It is reset to 0 when the coroutine starts; new focus datas
        /// schedule their first turn data at turn + 1.
        /// </summary>
        public int turn = 0;
        public float turnTime = 0.3f;

        /// <summary>
        /// Active focus datas. ExecuteTurn walks them in reverse and queues finished ones in
        /// focusDatasToRemove, so the list is never changed while being iterated.
        /// </summary>
        public List<FocusData> focusDatas = new List<FocusData>();
        public List<FocusData> focusDatasToRemove = new List<FocusData>();

        /// <summary>
        /// Set when the focus datas deplete; consumed in turnsProccess right after ExecuteTurn and
        /// the pivot check.
        /// </summary>
        public bool displacementCheckTrigger = false;
        /// <summary>
        /// A set, so a bubble queued by several grids or passes is destroyed once. It is flushed
        /// near the end of ExecuteTurn after all focus datas are resolved.
        /// </summary>
        public HashSet<Bubble> toOrphan = new HashSet<Bubble>();

        /// <summary>
        /// Static, so it is shared by every Turns instance. It goes up in gameStarted and down in
        /// gameEnded, and is read only to log duplicate coroutines.
        /// </summary>
        protected static int numCoroutinesRunning = 0;

        /// <summary>
        /// Set together with the depletion flags; VerifyGameConditions then runs at the end of the
        /// same ExecuteTurn call.
        /// </summary>
        public bool triggerGameConditionsTest = false;
        
        /// <summary>
        /// Gates VerifyTimeConditions. It is true after start or continue, and false after finish
        /// or teardown.
        /// </summary>
        public bool checkTime = true;
        
        protected override void Awake()
        {
            base.Awake();
            
            // These handlers drive the coroutine lifetime: start launches turnsProccess and
            // teardown stops it and clears all focus state.
            main.OnBubbleGameStartReady.AddListener(gameStarted);
            main.OnDestroyGameplay.AddListener(gameEnded);
            main.OnBubbleGameContinued.AddListener(gameContinued);
            main.OnBubbleGameFinished.AddListener(gameFinished);
        }

        protected void gameContinued()
        {
            checkTime = true;
        }
        
        protected void gameFinished()
        {
            checkTime = false;
        }

        protected void gameStarted()
        {
            checkTime = true;
            turnsActive = true;
            // Started by name so that StopCoroutine("turnsProccess") in gameEnded can stop it. A
            // second start without an end in between raises the counter above 1 and logs an error.
            StartCoroutine("turnsProccess");
            numCoroutinesRunning++;
            if (numCoroutinesRunning > 1)
            {
                Debug.LogError("turnsProccess running more than 1 instance");
            }
        }
        
        protected void gameEnded(bool destroyedByPlayer)
        {
            checkTime = false;
            // Listeners of OnBeforeTurn and OnMulti are dropped and every focus and orphan
            // collection is emptied, so the next game starts from a blank turn state.
            OnBeforeTurn.RemoveAllListeners();
            gameConditionsManager.OnMulti.RemoveAllListeners();
            StopCoroutine("turnsProccess");
            focusDatas.Clear();
            focusDatasToRemove.Clear();
            toOrphan.Clear();
            numCoroutinesRunning--;
            turnsActive = false;
        }

        protected IEnumerator turnsProccess()
        {
            turn = 0;

            // cTime is the start of the last processed step. The inner loop catches up: with
            // turnTime 0.3, cTime 10.0 and Time.time 10.95, steps run for 10.3, 10.6 and 10.9 in
            // one frame, then stop because 10.95 is not past 11.2. The first step only runs after
            // a full turnTime has passed.
            float cTime = Time.time;

            while (true)
            {
                while ((Time.time > cTime + turnTime))
                {
                    if (numCoroutinesRunning > 1)
                    {
                        Debug.LogWarning("still more than 1 coroutine turnsProccess on Turns");
                    }
                    OnBeforeTurn.Invoke();

                    // Pruning runs before the turn so that emptied cells no longer count in the
                    // toMatch versus alreadyMatched comparisons made inside ExecuteTurn.
                    CheckReferencedBubbles();

                    ExecuteTurn();

                    if (checkTime)
                    {
                        VerifyTimeConditions();
                    }

                    gameConditionsManager.CheckEmptyPivots();
                    // The flag is raised by ExecuteTurn when the focus datas deplete, so the
                    // displacement check runs once per depletion, after that step's orphans are
                    // destroyed.
                    if (displacementCheckTrigger)
                    {
                        displacementCheckTrigger = false;
                        collisionsHandler.DoCheckDisplacement();
                    }

                    cTime += turnTime;
                    turn++;
                }

                // Yielding once per frame means steps are only evaluated at frame ends; any
                // backlog is handled by the inner catch-up loop.
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// For each focus, positions still awaiting a match whose cell is now empty are dropped
        /// from toMatch. They are collected first because a HashSet cannot be modified while it is
        /// enumerated. Positions already matched are kept, so they still count on both sides of the
        /// toMatch.Count &gt; alreadyMatched.Count tests.
        /// </summary>
        protected void CheckReferencedBubbles()
        {
            HashSet<BubblePosData> nullBubbles = new HashSet<BubblePosData>();
            foreach (FocusData fd in focusDatas)
            {
                //remove null bubbles
                nullBubbles.Clear();
                foreach (BubblePosData bp in fd.toMatch)
                {
                    if (!fd.alreadyMatched.Contains(bp))
                    {
                        Bubble b = bp.hexGrid.nhc.GetBubbleFromHexCoord(bp.hexCoord);
                        if (b == null)
                        {
                            nullBubbles.Add(bp);
                        }
                    }
                }

                foreach (BubblePosData bp in nullBubbles)
                {
                    fd.toMatch.Remove(bp);
                }
            }
        }

        /// <summary>
        /// Orphan sweep used once no focus remains. Every orphan found in a modified grid is queued
        /// for destruction. A single new focus is created at the first live orphan and shared by
        /// the rest of that grid's live orphans for their ON_ORPHANED triggers.
        /// </summary>
        protected void ExecuteOrphansNoFocus(HexGrid hg)
        {
            // Grids not flagged as modified are skipped, so orphan detection only runs where a
            // bubble was removed or marked.
            if (!hg.wasModified)
            {
                return;
            }
            List<Bubble> orphans = structureProvider.bubbleListPool.GetList();
            hg.GetOrphans(ref orphans, true);

            FocusData fd = null;
            TurnData fdTurn = null;

            for (int j = 0; j < orphans.Count; j++)
            {
                orphans[j].SetBubbleState(BubbleState.ORPHAN);
                if (orphans[j] != null && !orphans[j].isDead && orphans[j].hexGrid != null)
                {
                    if (fdTurn == null)
                    {
                        // The focus is created lazily for the first live orphan only. It is added
                        // to focusDatas with turn data at turn + 1 and the orphan's cell as a
                        // match, so the list is non-empty again on the next step.
                        fd = CreateFocusOnHexCoord(orphans[j].hexGrid, orphans[j].newHexCoord, true, "test", false);
                        fdTurn = fd.GetOrCreateTurn(turn);
                    }
                    orphans[j].NewCollisionSystemTrigger(fd, fdTurn, null, BubbleAdvancedTriggered.ON_ORPHANED);
                }

                // Every orphan is queued here, including ones that failed the live-bubble check
                // above.
                toOrphan.Add(orphans[j]);
            }

            structureProvider.bubbleListPool.PutList(orphans);
            orphans = null;
        }

        /// <summary>
        /// Orphan sweep while focus datas are active. An orphan is destroyed only if no focus still
        /// plans to match it and it lies within every checked focus's orphanDistance of that
        /// focus's origin. Once one focus spares a bubble, later focus datas do not re-check it.
        /// </summary>
        protected void ExecuteOrphans(HexGrid hg)
        {
            if (!hg.wasModified)
            {
                return;
            }
            List<Bubble> orphans = structureProvider.bubbleListPool.GetList();
            hg.GetOrphans(ref orphans, true);

            for (int j = 0; j < orphans.Count; j++)
            {
                bool isOrphan = true;
                orphans[j].SetBubbleState(BubbleState.ORPHAN);
                for (int i = 0; i < focusDatas.Count; i++)
                {
                    FocusData fd = focusDatas[i];

                    // fdResult.orphaned keeps the largest single-grid orphan count seen, not a sum
                    // across grids. For example, 4 orphans in one grid and 2 in another leave it
                    // at 4.
                    if (fd.fdResult.orphaned < orphans.Count)
                    {
                        fd.fdResult.orphaned = orphans.Count;
                    }

                    // A bubble that a focus will match later is left for that focus to destroy as
                    // a match, not as an orphan.
                    if (fd.bubblesToMatch.ContainsKey(orphans[j]))
                    {
                        isOrphan = false;
                    }

                    if (isOrphan)
                    {
                        //check if outside the orphan radious 
                        float distance = Vector2.Distance(orphans[j].newHexCoord.Position(), fd.originFocus.hexCoord.Position());
                        // orphanDistance starts at float.MaxValue for a focus with no turns left
                        // and otherwise grows each turn. Orphans beyond it are spared for now and
                        // can be caught on a later turn as the radius grows.
                        if (distance > fd.orphanDistance)
                        {
                            isOrphan = false;
                        }
                        else
                        {

                        }
                    }
                }
                // Spared bubbles go back to NORMAL so they act as ordinary board bubbles. Queued
                // ones are only destroyed after every grid has been scanned.
                if (orphans[j].bubbleState == BubbleState.ORPHAN)
                {
                    if (isOrphan)
                    {
                        toOrphan.Add(orphans[j]);
                    }
                    else
                    {
                        orphans[j].SetBubbleState(BubbleState.NORMAL);
                    }
                }
            }

            structureProvider.bubbleListPool.PutList(orphans);
            orphans = null;
        }

        /// <summary>
        /// One turn step. It runs each focus's turn data, sweeps orphans, resolves the shot bubble
        /// of each focus that has no turns left, destroys queued orphans, removes finished focus
        /// datas and, after depletion, runs the game-condition checks.
        /// </summary>
        public void ExecuteTurn()
        {
            for (int i = focusDatas.Count - 1; i >= 0; i--)
            {
                FocusData fd = focusDatas[i];
                fd.orphanDistance += orphanFocusRadialZoneDelta;
                // A focus with no turn data left runs no turn. Its orphan radius is made unlimited
                // so it never spares orphans in ExecuteOrphans.
                if (fd.turnCount == 0)
                {
                    fd.orphanDistance = float.MaxValue;
                }
                else
                {
                    ExecuteTurn(fd);
                }
            }

            if (focusDatas.Count > 0)
            {
                for (int j = focusDatas.Count - 1; j >= 0; j--)
                {
                    // Bubbles still awaiting a match are temporarily marked MATCHED and their
                    // grids flagged modified. Orphan detection then treats them as already gone,
                    // and ExecuteOrphans only scans modified grids.
                    foreach (Bubble b in focusDatas[j].bubblesToMatch.Keys)
                    {
                        if (!b.isDead && b.hexGrid != null)
                        {
                            b.SetBubbleState(BubbleState.MATCHED);
                            b.hexGrid.wasModified = true;
                        }
                    }
                }
                for (int i = 0; i < level.hexGrids.Count; i++)
                {
                    ExecuteOrphans(level.hexGrids[i]);
                }
                
                // The temporary MATCHED state is undone for every pending bubble once the sweep is
                // over.
                for (int j = focusDatas.Count - 1; j >= 0; j--)
                {
                    foreach (Bubble b in focusDatas[j].bubblesToMatch.Keys)
                    {
                        b.SetBubbleState(BubbleState.NORMAL);
                    }
                }
            }
            else
            {

                // With no focus left, the depletion work runs once: the sweep without focus, the
                // depletion event, and the flags that make turnsProccess check displacement and
                // this call verify game conditions.
                if (focusDatasDepletedThisTurn)
                {
                    for (int i = 0; i < level.hexGrids.Count; i++)
                    {
                        ExecuteOrphansNoFocus(level.hexGrids[i]);
                    }
                    focusDatasDepletedThisTurn = false;
                    displacementCheckTrigger = true;
                    triggerGameConditionsTest = true;

                    OnFocusDataDepleted.Invoke();
                }
            }

            for (int i = focusDatas.Count - 1; i >= 0; i--)
            {
                FocusData fd = focusDatas[i];
                // The data for the current turn is dropped first, so turnCount 0 below means the
                // focus has nothing scheduled beyond this step.
                RemoveTurn(fd);
                if (fd.turnCount == 0 && fd.bubbleOrigin != null && !fd.bubbleOrigin.isDead && fd.bubbleOrigin.hexGrid != null)
                {
                    // A shot bubble that matched or became an orphan is destroyed when its focus
                    // ends, if it is still alive and on a grid.
                    if (fd.bulletResult == BubbleAdvancedTriggeredResult.BECOME_MATCHED || fd.bulletResult == BubbleAdvancedTriggeredResult.BECOME_ORPHAN)
                    {
                        BubbleMatchDestroy(fd, fd.bubbleOrigin, false, false);
                        fd.bubbleOrigin = null;
                    }
                    else
                    {
                        // Otherwise the unregistered shot bubble is placed into its cell. If a
                        // different bubble now occupies the cell, that bubble is destroyed and
                        // replaced when it accepts overlap by the shot's id; otherwise the shot
                        // bubble is destroyed instead.
                        Bubble b = fd.bubbleOrigin.hexGrid.nhc.GetBubbleFromHexCoord(fd.bubbleOrigin.newHexCoord);
                        if (b != null && b != fd.bubbleOrigin)
                        {
                            if (b.CanBeOverlapped(fd.bubbleOriginId))
                            {
                                HexGrid hg = b.hexGrid;
                                BubbleMatchDestroy(fd, b, true, true);
                                if (fd.bubbleOrigin.isDead)
                                {
                                    Debug.Log("ERROR!");
                                }
                                hg.nhc.AddBubble(fd.bubbleOrigin);
                            }
                            else
                            {
                                BubbleMatchDestroy(fd, fd.bubbleOrigin, false, false);
                                fd.bubbleOrigin = null;
                            }
                        }
                        else
                        {
                            // The cell is empty or already holds the shot bubble, so the bubble is
                            // registered there.
                            fd.bubbleOrigin.hexGrid.nhc.AddBubble(fd.bubbleOrigin);
                        }
                    }
                }

                if (fd.turnCount == 0)
                {
                    focusDatasToRemove.Add(fd);
                }
            }

            // Orphans are destroyed only after every focus has resolved its shot bubble for this
            // step.
            foreach (Bubble b in toOrphan)
            {
                BubbleOrphanDestroy(b);
            }
            toOrphan.Clear();

            // This can set focusDatasDepletedThisTurn, which the next step reads to run the
            // depletion branch.
            DeleteRemovedFocusDatas();

            if (triggerGameConditionsTest)
            {
                VerifyGameConditions();
                triggerGameConditionsTest = false;
            }
        }

        /// <summary>
        /// Only queues the focus. It leaves focusDatas at the end of the next ExecuteTurn, or of
        /// the current one if this is called during it.
        /// </summary>
        public void RemoveFocusData(FocusData fd)
        {
            focusDatasToRemove.Add(fd);
        }

        protected void DeleteRemovedFocusDatas()
        {
            if (focusDatasToRemove.Count > 0)
            {
                foreach (FocusData fd in focusDatasToRemove)
                {
                    // The event fires before the focus leaves the list, so listeners can still
                    // find it there.
                    OnFocusDataEnded.Invoke(fd);
                    focusDatas.Remove(fd);
                }

                // Depletion is flagged only when this removal empties the list, not when the list
                // was already empty.
                if (focusDatas.Count == 0)
                {
                    focusDatasDepletedThisTurn = true;
                }

                focusDatasToRemove.Clear();
            }
        }

        protected override void OnDestroy()
        {
            // The coroutine is stopped here too, because gameEnded may not run before the object
            // is destroyed.
            StopAllCoroutines();
            main.OnBubbleGameStartReady.RemoveListener(gameStarted);
            main.OnDestroyGameplay.RemoveListener(gameEnded);
            main.OnBubbleGameContinued.RemoveListener(gameContinued);
            main.OnBubbleGameFinished.RemoveListener(gameFinished);
            base.OnDestroy();
        }

        /// <summary>
        /// Builds a CUSTOM focus whose first turn data is scheduled at turn + 1, so it first
        /// executes on the next step. With matchFocus, the origin cell itself is queued as a match
        /// for that turn. doCheckReferences is only stored on the focus.
        /// </summary>
        public FocusData CreateFocusOnHexCoord(HexGrid hg, BSHexCoord hc , bool matchFocus, string focusName, bool doCheckReferences)
        {
            //new focus
            FocusData fd = new FocusData();
            fd.checkReferences = doCheckReferences;
            fd.focusName = focusName;
            fd.dataType = FocusDataType.CUSTOM;
            fd.originTurn = turn;
            fd.originFocus = new BubblePosData();
            fd.originFocus.hexGrid = hg;
            fd.originFocus.hexCoord = hc;

            TurnData td = fd.AddTurn(fd.originTurn + 1);

            if (matchFocus)
            {
                fd.AddMatch(td, hg, hc);
            }
            focusDatas.Add(fd);

            return fd;
        }


        /// <summary>
        /// Turns a bullet hit into a BULLET focus. The bullet becomes an unregistered bubble at the
        /// hit cell, and each match condition is tried in order. The first one whose ValidMatch
        /// accepts the connected group decides the focus's matches and its condition. The shooter
        /// is then notified and the new bubble's collision movement is started.
        /// </summary>
        public FocusData CreateFocusFromBullet(BubbleBullet bullet, BSHexCoord focusOriginHexCoord,
            BShooterColliderBase collisionObject,  RaycastHit2D rh, string focusName)
        {
            // The candidate list is borrowed from the pool and returned before the shot-ended
            // callback.
            List<Bubble> outCopy = structureProvider.bubbleListPool.GetList();

            

            bool validMatch = false;
            Vector2 direction = bullet.direction;
            int id = bullet.bubbleId;
            
            Bubble originBubble = null;
            BSMatchConditionBase matchCondition = null;

            BubbleData bd = main.GetBubbleDataById(id);

            // A bullet whose data cannot sit in the map never becomes a bubble. It leaves
            // originBubble null and validMatch false, so the focus is created as NONE.
            if (!bd.canBeInMap)
            {
                
            }
            else
            {
                originBubble = BulletToBubble(focusOriginHexCoord, bullet, collisionObject, rh);

                // Conditions are tried in list order and the first accepted one wins. If none is
                // accepted, matchCondition ends as the last one tried, but it is not stored on the
                // focus.
                for (int i = 0; i < main.conditions.Count; i++)
                {
                    matchCondition = main.conditions[i];
                    
                    outCopy.Clear();
                    outCopy = collisionObject.hexGrid.GetMatchForNew(originBubble, focusOriginHexCoord, outCopy, originBubble.bubbleId, matchCondition, false);
                    
                    
                    if (matchCondition.ValidMatch(outCopy))
                    {
                        validMatch = true;
                        break;
                    }
                }
                
            }

            //build new focus
            
            FocusData fd = new FocusData();
            fd.focusName = focusName;
            fd.dataType = FocusDataType.BULLET;
            fd.bubbleOrigin = originBubble;
            fd.bubbleOriginId = id;
            // BECOME_MATCHED makes ExecuteTurn destroy the shot bubble on the focus's first turn.
            // NONE leaves it to be registered in the grid once the focus ends.
            fd.bulletResult =
                validMatch
                    ? BubbleAdvancedTriggeredResult.BECOME_MATCHED
                    : BubbleAdvancedTriggeredResult.NONE;

            fd.collisionBubble = collisionObject as Bubble;

            if (validMatch)
            {
                

                // The shot bubble is left out of the targets because its destruction is driven by
                // bulletResult instead.
                for (int i = 0; i < outCopy.Count; i++)
                {
                    if (outCopy[i] != originBubble)
                    {
                        main.turnsProvider.AddMatched(fd, outCopy[i]);
                    }
                }

                //add condition
                fd.condition = matchCondition;
                //notify game conditions manager
                gameConditionsManager.AddNewMatch();
              
                
            }
            else
            {
                // A shot that matches nothing resets the multiplier kept by the game conditions
                // manager.
                gameConditionsManager.ResetMultiplier();
            }
            

            fd.originTurn = turn;
            fd.originFocus = new BubblePosData();
            fd.originFocus.hexGrid = collisionObject.hexGrid;
            fd.originFocus.hexCoord = focusOriginHexCoord;
            // The first turn data sits at turn + 1, so the focus first executes on the next step.
            TurnData td = fd.AddTurn(fd.originTurn + 1);
            
            focusDatas.Add(fd);


            if (fd.collisionBubble != null)
            {
                // The direct hit is kept as a grid position, so the first turn triggers whatever
                // bubble occupies that cell at that time.
                fd.directHit = new BubblePosData(fd.collisionBubble.hexGrid, fd.collisionBubble.newHexCoord);
                fd.hasDirectHiBubble = true;
            }

            if (originBubble != null)
            {
                originBubble.BulletToBubble();
            }

            structureProvider.bubbleListPool.PutList(outCopy);

            main.HandleShootEnded(bullet.nshooter, fd.collisionBubble , rh);
            
            if (originBubble != null)
            {
                collisionsHandler.bubbleCollisionMovement(collisionObject.hexGrid, originBubble, direction);
            }
            // Read and reset by VerifyGameConditions once the focus datas deplete.
            hasShootThisGroup = true;
           return fd;
        }

        /// <summary>
        /// Executes the focus only if it has turn data for the current turn.
        /// </summary>
        protected void ExecuteTurn(FocusData fd)
        {
            TurnData td = fd.GetTurnDataForTurn(turn);
            if (td != null)
            {
                ExecuteTurn(fd, td);
            }
        }

        protected void RemoveTurn(FocusData fd)
        {
            TurnData tdLast = fd.GetTurnDataForTurn(turn);
            if (tdLast != null)
            {
                RemoveTurn(fd, tdLast);
            }
        }

        /// <summary>
        /// Runs one turn of a focus. The first turn, with no lastTurn, seeds the affected set
        /// around the origin and fires the hit triggers. Later turns match the pending targets that
        /// the previous turn reached and extend the affected set to their neighbours, so a match
        /// spreads one ring per turn.
        /// </summary>
        protected void ExecuteTurn(FocusData fd, TurnData turnData)
        {
            if (fd.lastTurn == null)
            {
                // Affected cells are the occupied neighbours of the origin plus any neighbour cell
                // that is a pending target.
                turnData.affected = GetAffected(fd, turnData, fd.originFocus);

                // With targets still pending, a matched shot bubble is destroyed now, the next
                // turn is forced, and turn data for turn + 1 is created so the focus keeps
                // running.
                if (fd.toMatch.Count > fd.alreadyMatched.Count)
                {
                    //destroy origin bubble ?
                    if (fd.bulletResult == BubbleAdvancedTriggeredResult.BECOME_MATCHED)
                    {
                        turnData.forceNextTurn = true;
                        if (fd.bubbleOrigin != null)
                        {
                            gameConditionsManager.AddMatchBubble(fd.bubbleOrigin);
                            BubbleMatchDestroy(fd, fd.bubbleOrigin, false, false);
                            fd.bubbleOrigin = null;
                        }
                    }

                    fd.GetOrCreateTurn(turn + 1);
                }

                //first contact sepecial case
                if (fd.dataType == FocusDataType.BULLET)
                {
                    Bubble collisionBubble = null;
                    if (fd.hasDirectHiBubble)
                    {
                        collisionBubble = fd.directHit.hexGrid.nhc.GetBubbleFromHexCoord(fd.directHit.hexCoord);

                        if (collisionBubble != null)
                        {
                            collisionBubble.NewCollisionSystemTrigger(fd, turnData, fd.bubbleOrigin,
                                BubbleAdvancedTriggered.ON_DIRECT_HIT);

                            collisionBubble.NewCollisionSystemHit(fd, turnData, fd.bubbleOrigin,
                                BubbleAdvancedTriggered.ON_DIRECT_HIT);
                            collisionBubble.HandleImpacted();
                        }
                    }

                    for (int i = 0; i < 6; i++)
                    {
                        BSHexCoord hc = fd.originFocus.hexCoord.Neighbor(i);
                        Bubble neighbour = fd.originFocus.hexGrid.nhc.GetBubbleFromHexCoord(hc);

                        if (neighbour != null && neighbour != collisionBubble)
                        {
                            neighbour.NewCollisionSystemTrigger(fd, turnData, fd.bubbleOrigin,
                                BubbleAdvancedTriggered.ON_INDIRECT_HIT);
                            neighbour.NewCollisionSystemHit(fd, turnData, fd.bubbleOrigin,
                                BubbleAdvancedTriggered.ON_INDIRECT_HIT);
                            neighbour.HandleIndirectImpactReceived();
                        }
                    }
                }

                // On the first turn, td.matched holds only the matches queued directly into this
                // turn data, such as the origin cell of a matchFocus focus.
                ExecuteMatched(fd, turnData);
            }
            else
            {
                // The focus continues to turn + 1 when it has no condition and unmatched targets,
                // when the previous turn matched something or was forced, or when
                // ignoreDestruction is set.
                if ((fd.condition == null && fd.toMatch.Count > fd.alreadyMatched.Count)
                    || ((fd.lastTurn.matched.Count)> 0 || fd.lastTurn.forceNextTurn || fd.ignoreDestruction))
                {
                    //block turn only for checking  might need to be forceable
                    fd.GetOrCreateTurn(turn + 1);

                    // If the previous turn reached no cells while targets remain, the nearest
                    // remaining target is added to this turn's affected set, so it gets matched on
                    // the following turn.
                    if(fd.condition == null && fd.lastTurn.affected.Count == 0)
                        if (fd.toMatch.Count > fd.alreadyMatched.Count)
                        {
                            //focus match not affectred by last turn, nor by neighbours
                            //test for orphaned focus bubbles
                            GetOtherAffected(fd, turnData, turnData.affected, fd.toMatch, fd.alreadyMatched);
                        }
                }

                //get matched from affected
                FillMatchedFromAffected(fd, turnData, turnData.matched, fd.lastTurn.affected);

                //get remaining items for checking
                GetAlphasFromLastTurnAffected(fd, turnData, turnData.toCheck, fd.lastTurn.affected);

                //check neighbours from matched
                HashSet<BubblePosData> neigh = new HashSet<BubblePosData>(FocusData.bcomparer);
                // Each matched position's neighbours become this turn's affected set. For example,
                // with targets A, B and C in a row and A next to the origin: turn one reaches A,
                // turn two matches A and reaches B, and turn three matches B and reaches C.
                foreach (BubblePosData bpd in turnData.matched)
                {
                    neigh = GetAffected(fd, turnData, bpd);
                    foreach (BubblePosData bpdneigh in neigh)
                    {
                        if (!turnData.affected.Contains(bpdneigh))
                        {
                            turnData.affected.Add(bpdneigh);
                        }
                    }

                    neigh.Clear();
                }

                //display
                ExecuteMatched(fd, turnData);

                //contemplate the remaining alphas
                foreach (BubblePosData bpd in turnData.toCheck)
                {
                    Bubble cb = bpd.hexGrid.nhc.GetBubbleFromHexCoord(bpd.hexCoord);
                    if (cb != null && !cb.isDead && cb.hexGrid != null)
                    {
                        cb.NewCollisionSystemTrigger(fd, turnData, fd.bubbleOrigin,
                            BubbleAdvancedTriggered.ON_SURROUNDING_MATCHED);
                        cb.NewCollisionSystemHit(fd, turnData, fd.bubbleOrigin,
                            BubbleAdvancedTriggered.ON_SURROUNDING_MATCHED);
                        
                    }
                }

                //check if all affected bubbles have triggered
                foreach (BubblePosData bpd in fd.lastTurn.toCheck)
                {
                    // Those positions are marked processed while their cell is still occupied, so
                    // later turns do not put them into toCheck again.
                    if (!fd.proccessed.Contains(bpd))
                    {
                        Bubble b = bpd.hexGrid.nhc.GetBubbleFromHexCoord(bpd.hexCoord);
                        if (b != null)
                        {
                            fd.proccessed.Add(bpd);
                        }
                    }
                }
            }

            // This destroys the shot bubble if the first-turn branch did not already consume it,
            // which is the case when a hit turned it BECOME_ORPHAN; a shot that matched nothing
            // (NONE) stays and sticks.
            if (fd.bubbleOrigin != null)
            {

                if (fd.bulletResult == BubbleAdvancedTriggeredResult.BECOME_MATCHED || fd.bulletResult == BubbleAdvancedTriggeredResult.BECOME_ORPHAN)
                {
                    gameConditionsManager.AddMatchBubble(fd.bubbleOrigin);
                    BubbleMatchDestroy(fd, fd.bubbleOrigin, false, false);
                    fd.bubbleOrigin = null;
                }
            }
        }

        /// <summary>
        /// Collects the previous turn's affected positions that are not targets and not yet
        /// processed; these receive the surrounding-match triggers.
        /// </summary>
        protected void GetAlphasFromLastTurnAffected(FocusData fd, TurnData turnData, HashSet<BubblePosData> toCheck,
            HashSet<BubblePosData> affected)
        {
            foreach (BubblePosData bpd in affected)
            {
                if (!fd.toMatch.Contains(bpd))
                {
                    if (!fd.proccessed.Contains(bpd))
                    {
                        toCheck.Add(bpd);
                    }
                }
            }
        }
        
        /// <summary>
        /// The counterpart of GetAlphasFromLastTurnAffected: affected positions that are targets
        /// and not yet processed become this turn's matches.
        /// </summary>
        protected void FillMatchedFromAffected(FocusData fd, TurnData turnData, HashSet<BubblePosData> matched,
            HashSet<BubblePosData> affected)
        {

            foreach (BubblePosData bpd in affected)
            {
                if (fd.toMatch.Contains(bpd))
                {
                    if (!fd.proccessed.Contains(bpd))
                    {
                        matched.Add(bpd);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys the bubbles in this turn's matched set and marks each handled position as
        /// processed and already matched. Positions whose cell is empty or dead are then taken off
        /// the focus's targets.
        /// </summary>
        protected void ExecuteMatched(FocusData fd, TurnData td)
        {
            HashSet<BubblePosData> invalid = new HashSet<BubblePosData>(FocusData.bcomparer);

            if(td.matched.Count > 0)
            {
                // The matched notification is sent once per turn, before any bubble in the set is
                // destroyed.
                main.HandleBubblesMatched(fd, td);
            }
            
            foreach (BubblePosData bpd in td.matched)
            {
                if (!fd.proccessed.Contains(bpd))
                {
                    if (bpd.hexGrid != null)
                    {
                        Bubble b = bpd.hexGrid.nhc.GetBubbleFromHexCoord(bpd.hexCoord);
                        if (b != null && !b.isDead && b.hexGrid != null)
                        {
                            // Bubble ids listed as destroy exceptions stay alive, but their
                            // position is still recorded as processed and matched.
                            if (!fd.BubbleIdDestroyExceptions.Contains(b.bubbleId))
                            {

                                gameConditionsManager.AddMatchBubble(b);
                                b.SetBubbleState(BubbleState.MATCHED);

                                b.NewCollisionSystemTrigger(fd, td, fd.bubbleOrigin, BubbleAdvancedTriggered.ON_MATCH);

                                // The bubble is taken out of bubblesToMatch before it is
                                // destroyed, so ExecuteTurn no longer marks it or counts it as
                                // pending.
                                fd.bubblesToMatch.Remove(b);
                                BubbleMatchDestroy(fd, b, true, true);
                            }
                        }
                        else if (b == null || b.isDead || b.hexGrid == null)
                        {
                            invalid.Add(bpd);
                        }

                        fd.proccessed.Add(bpd);
                        fd.alreadyMatched.Add(bpd);
                    }
                }
            }

            if (invalid.Count > 0)
            {
                foreach (BubblePosData bpd in invalid)
                {
                    RemoveMatched(fd, bpd);
                }
            }
        }

        public void ForceMatchNextTurn(FocusData fd, Bubble b)
        {
            // Scheduling into turn + 1 also creates that turn data when it is missing, which keeps
            // the focus alive for at least one more step.
            TurnData td = fd.GetOrCreateTurn(turn+1);
            fd.AddMatch(td, b);
        }
        
        public void ForceMatchNextTurn(FocusData fd, HexGrid hg, BSHexCoord hc)
        {
            TurnData td = fd.GetOrCreateTurn(turn+1);
            fd.AddMatch(td, hg, hc);
        }

        /// <summary>
        /// The position is recorded even when the cell is empty; the bubble map is only filled for
        /// an occupied cell.
        /// </summary>
        public void AddMatched(FocusData fd, HexGrid hg, BSHexCoord hc)
        {
            BubblePosData bpd = new BubblePosData(hg, hc);
            fd.toMatch.Add(bpd);
            Bubble b = hg.nhc.GetBubbleFromHexCoord(hc);
            if (b != null)
            {
                fd.bubblesToMatch[b] = bpd;
            }
        }

        public void AddMatched(FocusData fd, Bubble b)
        {
            // The position comes from the bubble's current grid and newHexCoord.
            BubblePosData bpd = new BubblePosData(b.hexGrid, b.newHexCoord);
            fd.toMatch.Add(bpd);
            fd.bubblesToMatch[b] = bpd;
        }

        public void RemoveMatched(FocusData fd, Bubble b)
        {
            if (fd.bubblesToMatch.ContainsKey(b))
            {
                // The position is rebuilt from the bubble's current grid and newHexCoord, and that
                // rebuilt position is what gets removed from toMatch.
                BubblePosData bpd = new BubblePosData(b.hexGrid, b.newHexCoord);
                fd.toMatch.Remove(bpd);
                fd.bubblesToMatch.Remove(b);
            }
        }

        public void RemoveMatched(FocusData fd, HexGrid hg, BSHexCoord hc)
        {
            BubblePosData bpd = new BubblePosData(hg, hc);
            if (fd.toMatch.Contains(bpd))
            {
                fd.toMatch.Remove(bpd);
                // The bubble entry is dropped only if a bubble occupies the cell at the time of
                // the call.
                Bubble b = hg.nhc.GetBubbleFromHexCoord(hc);
                if (b != null)
                {
                    fd.bubblesToMatch.Remove(b);
                }
            }
        }

        public void RemoveMatched(FocusData fd, BubblePosData bpd)
        {
            if (fd.toMatch.Contains(bpd))
            {
                // For an empty cell only the position is removed, and bubblesToMatch is left as it
                // is.
                Bubble b = bpd.hexGrid.nhc.GetBubbleFromHexCoord(bpd.hexCoord);
                if (b != null)
                {
                    fd.bubblesToMatch.Remove(b);
                }
                fd.toMatch.Remove(bpd);
            }
        }

        protected void RemoveTurn(FocusData fd, TurnData turn)
        {
            fd.RemoveTurn(turn);
        }
        
        /// <summary>
        /// Returns a new set built with FocusData.bcomparer. It holds the neighbour coordinates
        /// reported by the grid, plus any of the six surrounding cells that are targets of this
        /// focus, even if the grid did not report them.
        /// </summary>
        protected HashSet<BubblePosData> GetAffected(FocusData fd, TurnData turn, BubblePosData bpd)
        {
            HashSet<BubblePosData> outData = new HashSet<BubblePosData>(FocusData.bcomparer);

            List<BSHexCoord> nh = new List<BSHexCoord>();
            bpd.hexGrid.nhc.PopulateWithNeighbourgBubblesHexCoords(nh, bpd.hexCoord, false, true);
            for (int i = 0; i < nh.Count; i++)
            {
                BubblePosData bpdn = new BubblePosData(bpd.hexGrid, nh[i]);
                outData.Add(bpdn);
            }

            for (int i = 0; i < 6; i++)
            {
                BubblePosData bpdn = new BubblePosData(bpd.hexGrid,
                    bpd.hexCoord.Neighbor(i));
                if (fd.toMatch.Contains(bpdn) && !outData.Contains(bpdn))
                {
                    //always consider matched brush from another focus
                    outData.Add(bpdn);
                }
            }

            return outData;
        }

        /// <summary>
        /// Creates the bubble unregistered in the grid; ExecuteTurn registers it through
        /// nhc.AddBubble once its focus ends without it being destroyed. The bullet object is
        /// consumed here.
        /// </summary>
        public Bubble BulletToBubble(BSHexCoord hc, BubbleBullet bullet, 
            BShooterColliderBase collisionObject,  RaycastHit2D rh)
        {
            
            BubbleData bd = main.GetBubbleDataById(bullet.bubbleId);

            Bubble b = collisionObject.hexGrid.CreateUnregisteredBubbleOn(hc, bd, false);
            if (collisionObject is Bubble)
            {
                collisionObject.hexGrid.CollidedNew(bullet, collisionObject as Bubble, rh);
            }

            b.HandleImpactOtherBubble();

            bullet.Die();
            return b;
        }
        
       /// <summary>
       /// This finds the nearest still-existing target of the focus to restart from. Already
       /// matched entries are skipped, the first one as well. Entries without a grid are pruned
       /// afterwards.
       /// </summary>
       protected void GetOtherAffected(FocusData fd, TurnData turnData, HashSet<BubblePosData> baffected , HashSet<BubblePosData> btoMatch,
            HashSet<BubblePosData> alreadymatched)
        {
            // Nearest is measured by world distance from the focus origin, and the earlier entry
            // wins on a tie.
            BubblePosData nearest = new BubblePosData();
            float nearestDistance = float.MaxValue;
            Vector3 referencePos = fd.originFocus.hexGrid.nhc.GetWorldPosition(fd.originFocus.hexCoord);
            bool first = false;
            
            HashSet<BubblePosData> removeNull = new HashSet<BubblePosData>(FocusData.bcomparer);

            foreach (BubblePosData bpd in btoMatch)
            {
                if (bpd.hexGrid != null)
                {
                    if (!first)
                    {
                        Bubble b = bpd.hexGrid.nhc.GetBubbleFromHexCoord(bpd.hexCoord);
                        if (b != null && !alreadymatched.Contains(bpd))
                        {
                            nearest = bpd;
                            Vector3 bPos = bpd.hexGrid.nhc.GetWorldPosition(bpd.hexCoord);
                            nearestDistance = Vector3.Distance(referencePos, bPos);
                            first = true;
                        }
                    }
                    else
                    {
                        if (!alreadymatched.Contains(bpd))
                        {
                            Bubble b = bpd.hexGrid.nhc.GetBubbleFromHexCoord(bpd.hexCoord);
                            if (b != null)
                            {
                                Vector3 pos = bpd.hexGrid.nhc.GetWorldPosition(bpd.hexCoord);
                                float distance = Vector3.Distance(referencePos, pos);
                                if (distance < nearestDistance)
                                {
                                    nearest = bpd;
                                    nearestDistance = distance;
                                }
                            }
                        }
                    }
                }
                else
                {
                    removeNull.Add(bpd);
                }
            }

            if (first)
            {
                baffected.Add(nearest);
                // The chosen target is removed from proccessed so that FillMatchedFromAffected can
                // match it next turn.
                fd.proccessed.Remove(nearest);
            }

            foreach (BubblePosData bpd in removeNull)
            {
                btoMatch.Remove(bpd);
            }

        }

        /// <summary>
        /// Called once per depletion. It checks preconditions, then post-conditions, then reports
        /// whether a shot happened in this group, and clears that flag for the next group.
        /// </summary>
        protected void VerifyGameConditions()
        {
            gameConditionsManager.CheckPreconditions();
            collisionsHandler.CheckGamePostConditions();
            main.HandleFocusDatasDepleted(hasShootThisGroup);
            hasShootThisGroup = false;
        }
        
        /// <summary>
        /// Runs every step while checkTime is true, right after ExecuteTurn.
        /// </summary>
        protected void VerifyTimeConditions()
        {
            gameConditionsManager.CheckTimeConditions();
            main.TestResult();
        }

        /// <summary>
        /// Destroys a matched bubble and counts it in the focus result. The objective-pivot count
        /// uses the bubble's default type or its cell type while the bubble still has a grid. The
        /// matched count rises even when the bubble has no grid.
        /// </summary>
        public void BubbleMatchDestroy(FocusData fd, Bubble b, bool updateData, bool updateNhc)
        {
            if (b.hexGrid != null)
            {
                bool pivot = b.defaultHexCoordType == BSHexCoordType.OBJECTIVE_PIVOT ||
                             b.hexGrid.nhc.IsType(b.newHexCoord.q, b.newHexCoord.r, BSHexCoordType.OBJECTIVE_PIVOT);
                if (pivot)
                {
                    fd.matchedObjectivePivots++;
                }
            }
            main.HandleBubbleMatchedAndDestroyed(b);
            b.HandleMatched();
            
            b.SendToPool(updateData, updateNhc);

            fd.fdResult.matched++;
        }

        /// <summary>
        /// Records the orphan with the game conditions manager and notifies the bubble before
        /// returning it to the pool.
        /// </summary>
        public void BubbleOrphanDestroy(Bubble b)
        {
            gameConditionsManager.AddOrphanBubble(b);
            b.HandleOrphaned();
            b.SendToPool(true);
        }
    }
}
