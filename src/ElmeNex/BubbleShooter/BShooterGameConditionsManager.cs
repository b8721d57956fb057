/*
 * Tracks a bubble-shooter level's statistics and score, and decides when its configured win and
 * lose conditions are met. Gameplay code feeds events in through AddMatch, AddMatched,
 * AddMatchBubble, AddOrphans, AddOrphanBubble, AddExplosions and AddNewMatch. These raise shared
 * counters, per-bubble-id dictionaries, the score and a match multiplier, and show pooled point
 * popups. Each BSGameConditionBase holds rules that must all hold; the Check passes compare
 * counters against rule numbers through OperatorQuery, call main.Win or main.Lose for the first
 * fully matched condition, and then stop both polling coroutines. InitTimeConditions must run
 * before Init, because its ResetGame destroys the points pools that Init builds.
 */
using Settworks.Hexagons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Uses main, level, bShooterData and gameConditionsManager, which it does not declare itself;
    /// the two polling coroutines run on this component.
    /// </summary>
    public class BShooterGameConditionsManager : BubbleShooterMonoBehaviour
    {
		/// <summary>
		/// Replaced wholesale by InitTimeConditions. Each entry fires only when every rule in its
		/// inclusiveConditions holds, and list order decides which entry fires first.
		/// </summary>
		[SerializeField]
		public List<BSGameConditionBase> conditions = new List<BSGameConditionBase> ();
        /// <summary>
        /// Holds the entries of conditions that contain at least one TIME rule, filled by
        /// InitTimeConditions and emptied by ResetGame. A condition with two TIME rules is added
        /// twice.
        /// </summary>
        public List<BSGameConditionBase> timeConditions = new List<BSGameConditionBase>();

        /// <summary>
        /// Clamped at zero, so extra shots never show a negative count. Example: maxBullets 21 and
        /// bulletsShot 23 give -2, returned as 0. With no LOSE bullets rule, maxBullets stays 0 and
        /// this reads 0.
        /// </summary>
        public int shotsRemaining
        {
            get
            {
                int shotsRemaining = maxBullets - bulletsShot;
                return(shotsRemaining >= 0 ? shotsRemaining : 0);
            }
        }

        /// <summary>
        /// Counts down from the first time condition's TIME number. Example: limit 60 and levelTime
        /// 45 give 15; levelTime 70 gives 0. With no time conditions GetMaxTime is 0, so this reads
        /// 0.
        /// </summary>
        public int timeRemaining
        {
            get
            {
                int timeRemaining = GetMaxTime() - main.levelTime;
                return(timeRemaining >= 0 ? timeRemaining : 0);
            }
        }

        /// <summary>
        /// Returns 0 when no time condition is listed. Entries added by InitTimeConditions always
        /// hold a TIME rule, so Find finds one for them.
        /// </summary>
        public int GetMaxTime()
        {
            // The TIME rule of the first time condition gives the limit; it need not be the
            // condition's first rule.
            if(timeConditions.Count> 0)
            return timeConditions[0].inclusiveConditions.Find(gcd => gcd.cMode == BubbleGameConditionMode.TIME).number;

            return 0;
        }

        /// <summary>
        /// Per-bubble-id counters that ResetGame seeds with 0 for every id in bShooterData.data.
        /// The Add methods index them with +=, which throws KeyNotFoundException for an id outside
        /// that data.
        /// </summary>
        public Dictionary<int,int> matchedBubblesById = new Dictionary<int, int>();
        public Dictionary<int,int> orphansById = new Dictionary<int, int>();
        public Dictionary<int,int> orphansAndMatchedBubblesById = new Dictionary<int, int>();

        public int score = 0;
        /// <summary>
        /// matches counts match events (one per AddMatch or AddNewMatch), while matchedBubbles and
        /// orphans count single bubbles. Each Add method raises orphansAndMatchedBubbles by the
        /// same amount, so it stays their sum.
        /// </summary>
        public int matches = 0;
        public int matchedBubbles = 0;
        public int orphans = 0;
        public int orphansAndMatchedBubbles = 0;
        /// <summary>
        /// This class only reads and resets this value; CheckBulletsShot and shotsRemaining compare
        /// against it.
        /// </summary>
        public int bulletsShot = 0;

        /// <summary>
        /// True when any condition, win or lose, holds a BULLETS rule. Init sets it through
        /// initializeHasBulletsLimitCondition, and ResetGame clears it.
        /// </summary>
        public bool hasBulletsLimitCondition = false;
        /// <summary>
        /// Shot budget taken from a LOSE BULLETS rule by initializeMaxBullets. ModifyMaxBullets
        /// keeps it in step with cachedBulletCondition.
        /// </summary>
        protected int maxBullets = 0;
        protected GameConditionData cachedBulletCondition;


        /// <summary>
        /// -1 means no match yet in the current chain. The first AddMatch or AddNewMatch raises it
        /// to 0, and the match and orphan scorers lift -1 to 0 before computing points.
        /// AddPointsPerPivot passes it unchanged, -1 included.
        /// </summary>
        protected int multiplier = -1;


        /// <summary>
        /// While true, every scoring path adds a power-up bonus on top of the base points.
        /// FinishRules and ResetGame clear it.
        /// </summary>
        public bool UsingPowerUps = false;

        public GameObject PointsPrefab;
        /// <summary>
        /// Holds one popup creator per dying object, created lazily by AddBubblePoints and reused
        /// for later points on the same object. It is built in Init, so scoring before Init throws.
        /// </summary>
        private Dictionary<IDie,BubblePointsCreator> bubblePointsList;
        /// <summary>
        /// Holds the objective pivots that were still filled when first gathered. A check pass
        /// builds it lazily and AddPointsPerPivot drains it as pivots empty.
        /// </summary>
        private List<PivotPointsCreator> targetPivots;
        /// <summary>
        /// Shared popup pool for non-target bubbles and for pivot payouts.
        /// </summary>
        private GameObjectPool pool;

        public void ResetMultiplier()
        {
            multiplier = -1;
        }


        /// <summary>
        /// Scratch list reused by AddMatched, AddOrphans and AddExplosions. Each of them clears it
        /// first, so its contents hold only until the next such call.
        /// </summary>
        private List<IDie> IDieList = new List<IDie>();

        /// <summary>
        /// Distinct bubble ids named by any rule, rebuilt in Init and emptied by ResetGame.
        /// </summary>
        private List<int> BubbleIdsInConditions = new List<int>();


        /// <summary>
        /// Popup prefabs for TARGET bubbles, loaded in Init from resources whose names end in the
        /// bubble id.
        /// </summary>
        public Dictionary<int,GameObject> PointsPrefabByBId = new Dictionary<int,GameObject>();
        public int InitialPointsPoolSize = 15;
        /// <summary>
        /// Holds one pool per TARGET bubble id. AddBubblePoints takes a target's popup from here,
        /// so every TARGET id scored must have been in bShooterData.data when Init ran.
        /// </summary>
        private Dictionary<int,GameObjectPool> pointsPoolByBubbleId = new Dictionary<int,GameObjectPool>();

        /// <summary>
        /// Raised by AddNewMatch with true and the multiplier counted from 1.
        /// </summary>
        public BSBoolIntEvent OnMulti = new BSBoolIntEvent();

        /// <summary>
        /// Set when a WIN condition fires. CheckPreconditions, CheckPostConditions and
        /// CheckTimeConditions then skip LOSE matches, and HandleOnBubbleGameFinished reports this
        /// flag to main.
        /// </summary>
        private bool alreadyWon = false;

        /// <summary>
        /// Unhooks the win-party callback only while the BubbleShooter singleton still exists, then
        /// destroys the points pools before the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            if(BubbleShooter.exists)
            {
                IntroBubblesEffects ibe = BubbleShooter.Instance.GetComponentInChildren<IntroBubblesEffects>();
                if(ibe!=null)
                    ibe.OnEndWinParty -= HandleOnBubbleGameFinished;
            }

            DestroyPointsPools();

            base.OnDestroy();
        }

        /// <summary>
        /// Resets all state first, which also empties timeConditions, so repeated calls do not pile
        /// up entries. It then adopts the new list, gathers the time conditions and derives the
        /// bullet budget.
        /// </summary>
        public void InitTimeConditions(List<BSGameConditionBase>conditions)
        {
            ResetGame();
            this.conditions = conditions;
            foreach(BSGameConditionBase gcb in this.conditions)
            {
                foreach(GameConditionData gcd in gcb.inclusiveConditions)
                {
                    if(gcd.cMode == BubbleGameConditionMode.TIME)
                    {
                        timeConditions.Add(gcb);
                    }
                }
            }

            // Needs the new list already assigned, since it scans this.conditions for the LOSE
            // BULLETS rule.
            initializeMaxBullets();
        }




		/// <summary>
		/// Builds the shared popup pool plus one prefab and pool per TARGET entry in
		/// bShooterData.data, keyed by id. AddBubblePoints later depends on those keys.
		/// </summary>
		public virtual void Init()
        {
            bubblePointsList = new Dictionary<IDie, BubblePointsCreator>();

            // Resources.Load returns null when no asset has that name, and the as cast also turns
            // a wrong-typed asset into null.
            PointsPrefab = Resources.Load("PointsPrefab") as GameObject;
            pool = new GameObjectPool("PointsPool",PointsPrefab,InitialPointsPoolSize);

            foreach (BubbleData bd in bShooterData.data)
            {
                if(bd.bubbleType == BubbleType.TARGET)
                {
                    PointsPrefabByBId[bd.id] = Resources.Load("PointsPrefab_"+bd.id) as GameObject;
                    pointsPoolByBubbleId[bd.id] = new GameObjectPool("PointsPool"+bd.descriptiveName,PointsPrefabByBId[bd.id],InitialPointsPoolSize);
                }
            }

            initializeHasBulletsLimitCondition();
            // Polling starts immediately, so conditions and timeConditions must already be in
            // place here.
            StartCheckingTimeConditions();

            // Reads gameConditionsManager.conditions rather than this.conditions.
            BubbleIdsInConditions = GetBubbleIdsInConditions();

            IntroBubblesEffects ibe = BubbleShooter.Instance.GetComponentInChildren<IntroBubblesEffects>();
            // The handler is removed again either in HandleOnBubbleGameFinished once it fires or
            // in OnDestroy.
            if(ibe!=null)
                ibe.OnEndWinParty += HandleOnBubbleGameFinished;
		}





        /// <summary>
        /// Re-runs the win-only precondition pass about once a second until
        /// StopCheckingTimeConditions stops it. It calls through gameConditionsManager, not through
        /// this.
        /// </summary>
        protected IEnumerator checkTheOtherConditions()
        {
            while(true)
            {
                gameConditionsManager.CheckWinPreconditions();
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Unsubscribes itself first so a later party does not call it again. It then keeps the
        /// level's best score and tells main whether the level was won.
        /// </summary>
        private void HandleOnBubbleGameFinished()
        {
            IntroBubblesEffects ibe = BubbleShooter.Instance.GetComponentInChildren<IntroBubblesEffects>();
            if(ibe!=null)
                ibe.OnEndWinParty -= HandleOnBubbleGameFinished;
            
            if(BubbleShooter.exists)
            {
                // The comparison is strict, so an equal score leaves the stored best alone.
                // Example: stored 1200 and score 1500 saves 1500; score 1200 saves nothing.
                if(score > PersistentDataSystem.Instance.GetLevelScore(BubbleShooter.Instance.levelFileName))
                {
                    PersistentDataSystem.Instance.SetLevelScore(BubbleShooter.Instance.levelFileName,score);
                }
            }

            main.HandleGameplayFinished(alreadyWon,score);
        }

        /// <summary>
        /// Destroys each per-target pool and empties that dictionary, then destroys the shared
        /// pool. PointsPrefabByBId keeps its entries.
        /// </summary>
        protected void DestroyPointsPools()
        {
            foreach(KeyValuePair<int,GameObjectPool> entry in pointsPoolByBubbleId)
            {
                entry.Value.DestroyPool();
            }


            pointsPoolByBubbleId.Clear();

            if(pool!=null)
                pool.DestroyPool();
        }

        /// <summary>
        /// Returns counters, flags, pivots and id dictionaries to their start state. The conditions
        /// list and the creators in bubblePointsList are left as they are.
        /// </summary>
        public void ResetGame()
        {
            alreadyWon = false;
            DestroyPointsPools();

            if(targetPivots!=null)
                targetPivots.Clear();

            // Setting this to null makes the next check pass rebuild the pivot list from the
            // grids.
            targetPivots = null;
            UsingPowerUps = false;


            BubbleIdsInConditions.Clear();

            ResetMultiplier();

            score = 0;
            matches = 0;
            matchedBubbles = 0;
            orphans = 0;
            bulletsShot = 0;
            orphansAndMatchedBubbles = 0;

            maxBullets = 0;
            hasBulletsLimitCondition = false;
            cachedBulletCondition = null;


            matchedBubblesById.Clear();
            orphansById.Clear();
            orphansAndMatchedBubblesById.Clear();

            timeConditions.Clear();

            // Seeds every known bubble id with 0, so later += and reads need no key check. An id
            // absent from bShooterData.data is never seeded.
            foreach(BubbleData bd in bShooterData.data)
            {
                matchedBubblesById[bd.id] = 0;
                orphansById[bd.id] = 0;
                orphansAndMatchedBubblesById[bd.id] = 0;
            }



        }

        /// <summary>
        /// Changes both the cached LOSE rule and maxBullets, so the lose check and shotsRemaining
        /// move together. Example: rule "more than 20" and maxBullets 21; ModifyMaxBullets(5) makes
        /// the rule 25 and maxBullets 26. With no LOSE BULLETS rule, cachedBulletCondition is null
        /// and the call throws.
        /// </summary>
        public void ModifyMaxBullets(int value)
        { 
            cachedBulletCondition.number += value;
            maxBullets += value;
        }
        /// <summary>
        /// Raises every TIME rule in the time conditions, which moves GetMaxTime, timeRemaining and
        /// the time checks alike. Example: limit 60 and AddTime(10) give 70. A condition listed
        /// twice in timeConditions is raised twice.
        /// </summary>
        public void AddTime(int number)
        {
            foreach(BSGameConditionBase gcb in timeConditions)
            {
                foreach(GameConditionData gcd in gcb.inclusiveConditions)
                {
                    if(gcd.cMode == BubbleGameConditionMode.TIME)
                    {
                        gcd.number += number;
                    }
                }
            }
        }

        // Checks if one of the set-goals pivot is empty, and in that case it adds the points for the player.
        // We have a special check for this case due to it not being a "win condition" any more but rather
        // an incremental thingy.
        public void CheckEmptyPivots()
        {
            // Pays only for pivots that emptied since the last payout; each pivot pays once
            // because AddPointsPerPivot removes it.
            AddPointsPerPivot();
        }

        /// <summary>
        /// Scoring after this call gets no power-up bonus.
        /// </summary>
        public void FinishRules()
        {
            UsingPowerUps = false;
        }

        /// <summary>
        /// Checks conditions in list order; the first one whose rules all match ends the pass. Only
        /// bubble-count rules can match here; a SCORE, TIME, BULLETS or EMPTY_WIN_PIVOTS rule stays
        /// false, so a condition that holds one never fires from this pass.
        /// </summary>
        public void CheckPreconditions()
        {
            if(targetPivots == null)
            {
                targetPivots = GetTargetPivots();
            }

            foreach(BSGameConditionBase gcb in conditions)
            {
                // Starts true, so a condition with no rules fires at once with cachedGCD null.
                bool _continue = true;

                GameConditionData cachedGCD = null;

                // There is no early break: every rule is evaluated even after one has failed.
                foreach (GameConditionData gcd in gcb.inclusiveConditions)
                {
                    bool conditionMatched = false;

                    switch(gcd.cMode)
                    {
                        case BubbleGameConditionMode.BUBBLES_IN_SCENE:
                            conditionMatched = CheckBubblesInScene(gcd);
                            if(conditionMatched)
                            {
                                cachedGCD = gcd;
                            }
                            break;

                        case BubbleGameConditionMode.MATCHED_BUBBLES:
                            conditionMatched = CheckMatchedBubbles(gcd);
                            if(conditionMatched)
                            {
                                cachedGCD = gcd;
                            }
                            break;

                        // ORPHAN_BUBBLES and MATCHES rules are both tested here against the
                        // combined matched-plus-orphan counters, like MATCHED_AND_ORPHAN_BUBBLES.
                        case BubbleGameConditionMode.ORPHAN_BUBBLES:
                            conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
                            if(conditionMatched)
                            {
                                cachedGCD = gcd;
                            }
                            break;

                        case BubbleGameConditionMode.MATCHED_AND_ORPHAN_BUBBLES:
                            conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
                            if(conditionMatched)
                            {
                                cachedGCD = gcd;
                            }
                            break;

                        case BubbleGameConditionMode.MATCHES:
                            conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
                            if(conditionMatched)
                            {
                                cachedGCD = gcd;
                            }
                            break;
                    }

                    if(!conditionMatched)
                    {
                        _continue = false;
                    }
                }



                // When this fires, cachedGCD is the condition's last rule, because every rule had
                // to match and each match overwrites it.
                if(_continue)
                {
                    if(gcb.conditionType == BubbleGameConditionType.WIN)
                    {
                        main.Win(gcb);
                        alreadyWon = true;
                    }
                    else if(gcb.conditionType == BubbleGameConditionType.LOSE && !alreadyWon)
                    {
                        // A LOSE match after a win is skipped, yet the pass still stops polling
                        // and returns below.
                        main.Lose(cachedGCD);
                    }

                    // Stops both polling coroutines whichever type fired, so the time and win
                    // polling end once the level is decided.
                    StopCheckingTimeConditions();
                    return;
                }



            }
        }


		/// <summary>
		/// Win-only form of CheckPreconditions, polled each second by checkTheOtherConditions. It
		/// does not test alreadyWon.
		/// </summary>
		public void CheckWinPreconditions()
		{
			if (targetPivots == null)
			{
				targetPivots = GetTargetPivots();
			}

			foreach (BSGameConditionBase gcb in conditions)
			{
				if (gcb.conditionType == BubbleGameConditionType.WIN)
				{
					bool _continue = true;

					GameConditionData cachedGCD = null;

					foreach (GameConditionData gcd in gcb.inclusiveConditions)
					{
						bool conditionMatched = false;

						switch(gcd.cMode)
						{
							case BubbleGameConditionMode.BUBBLES_IN_SCENE:
								conditionMatched = CheckBubblesInScene(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.MATCHED_BUBBLES:
								conditionMatched = CheckMatchedBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.ORPHAN_BUBBLES:
								conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.MATCHED_AND_ORPHAN_BUBBLES:
								conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.MATCHES:
								conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;
						}

						if(!conditionMatched)
						{
							_continue = false;
						}
                    }

					if (_continue)
					{
						main.Win(gcb);
						alreadyWon = true;
						StopCheckingTimeConditions();
						return;
					}

				}
			}
		}



        /// <summary>
        /// Uses the same firing rules as CheckPreconditions for another set of modes: bubbles in
        /// scene, score, emptied objective pivots and bullets shot. Bubble-count and TIME rules
        /// stay false here, and this pass does not build targetPivots.
        /// </summary>
        public void CheckPostConditions()
        {
            foreach(BSGameConditionBase gcb in conditions)
            {
                bool _continue = true;

                GameConditionData cachedGCD = null;

                foreach (GameConditionData gcd in gcb.inclusiveConditions)
                {
                    bool conditionMatched = false;

                    switch(gcd.cMode)
                    {
                        case BubbleGameConditionMode.BUBBLES_IN_SCENE:
                            conditionMatched = CheckBubblesInScene(gcd);
                            if(conditionMatched)
                            {
                                cachedGCD = gcd;
                            }
                            break;

                        case BubbleGameConditionMode.SCORE:
                            conditionMatched = CheckScore(gcd);
                            if(conditionMatched)
                            {
                                cachedGCD = gcd;
                            }
                            break;

                        case BubbleGameConditionMode.EMPTY_WIN_PIVOTS:
                            conditionMatched = CheckEmptyObjectivePivots(gcd);
                            if(conditionMatched)
                            {
                                cachedGCD = gcd;
                            }
                            break;

                        case BubbleGameConditionMode.BULLETS:
                            conditionMatched = CheckBulletsShot(gcd);
                            if(conditionMatched)
                            {
                                cachedGCD = gcd;
                            }
                            break;
                    }

                    if(!conditionMatched)
                    {
                        _continue = false;
                    }
                }



                if(_continue)
                {
                    if(gcb.conditionType == BubbleGameConditionType.WIN)
                    {
                        main.Win(gcb);
                        alreadyWon = true;
                    }
                    else if(gcb.conditionType == BubbleGameConditionType.LOSE && !alreadyWon)
                    {
                        // As in CheckPreconditions, a LOSE match after a win is skipped but still
                        // ends polling.
                        main.Lose(cachedGCD);
                    }

                    StopCheckingTimeConditions();
                    return;
                }



            }
        }

        /// <summary>
        /// Adds the points for every objective pivot that has become empty.
        /// </summary>
        private void AddPointsPerPivot()
        {
            // Nothing happens until some check pass has built targetPivots.
            if(targetPivots != null)
            {
                for(int i = 0; i < targetPivots.Count; i++)
                {
                    PivotPointsCreator pivot = targetPivots[i];
                    // Pivots that were already empty when the list was built were never added, so
                    // they never pay.
                    if(pivot.IsEmpty())
                    {
                        // Base star points for the current multiplier, plus a power-up bonus while
                        // UsingPowerUps is set. The popup comes from the shared pool.
                        int points = AppData.CalculatePoints("PIVOT",multiplier,AppData.pointsPerStar,AppData.IncrementStarPerMultiplier,AppData.pointsPerStarLimit);
                        if(UsingPowerUps)
                        {
                            points += AppData.CalculatePoints("PIVOT(PowerUP)",multiplier,AppData.pointsPerPowerUp,AppData.IncrementPowerUpPerMultiplier,AppData.pointsPerPowerUpLimit);
                        }

                        pivot.Execute(pool,points);
                        score += points;
                        // Removing the pivot and stepping i back stops the next pivot, which
                        // shifts into slot i, from being skipped. Example: pivots [A, B] with A
                        // empty: A is removed, i goes to -1 and then 0, and B is checked.
                        targetPivots.RemoveAt(i);
                        --i;
                    }
                }

                // Shrinks capacity after removals; this list only ever gets smaller.
                targetPivots.TrimExcess();
            }
        }



        /// <summary>
        /// Adds the points per match or orphan.
        /// </summary>
        /// <param name="bubble">Bubble.</param>
        private void AddPointsPerMatchOrOrphan(IDie bubble)
        {
            // Scoring before any match lifts the multiplier from -1 to 0, so the first points use
            // the base rate.
            if(multiplier == -1)
                multiplier = 0;

            int points = 0;

            // AddMatched or AddOrphans sets bubbleState just before this call. Any other state
            // scores 0, though a zero popup is still added.
            switch(bubble.bubbleState)
            {
                case BubbleState.MATCHED:
                    points = AppData.CalculatePoints("Match Bubble",multiplier,AppData.pointsPerMatch,AppData.IncrementMatchPerMultiplier,AppData.pointsPerMatchLimit);
                    if(UsingPowerUps)
                    {
                        points += AppData.CalculatePoints("Match Bubble(POWER UP)",multiplier,AppData.pointsPerPowerUp,AppData.IncrementPowerUpPerMultiplier,AppData.pointsPerPowerUpLimit);
                    }   
                    break;
                case BubbleState.ORPHAN:
                    points = AppData.CalculatePoints("Orphan Bubble",multiplier,AppData.pointsPerOrphan,AppData.IncrementOrphansPerMultiplier,AppData.pointsPerOrphanLimit);
                    if(UsingPowerUps)
                    {
                        points += AppData.CalculatePoints("Orphan Bubble(POWER UP)",multiplier,AppData.pointsPerPowerUp,AppData.IncrementPowerUpPerMultiplier,AppData.pointsPerPowerUpLimit);
                    }
                    break;
            }	

            // The popup and the score get the same value.
            AddBubblePoints(bubble,points);
            score += points;
        }

        /// <summary>
        /// Adds the points per type.
        /// </summary>
        /// <param name="bubble">Bubble.</param>
        private void AddPointsPerType(IDie bubble)
        {
            // Callers run a state-based scorer first, and that scorer has already lifted
            // multiplier from -1.
            int points = 0;

            // This GetType belongs to IDie and returns a BubbleType, which is what the cases
            // compare against.
            switch(bubble.GetType())
            {
                case BubbleType.TARGET:
                    points += AppData.CalculatePoints("targetBubble",multiplier,AppData.pointsPerStar,AppData.IncrementStarPerMultiplier,AppData.pointsPerStarLimit);
                    if(UsingPowerUps)
                    {
                        points +=AppData.CalculatePoints("targetBubble(POWER UP)",multiplier,AppData.pointsPerPowerUp,AppData.IncrementPowerUpPerMultiplier,AppData.pointsPerPowerUpLimit);
                    }
                    break;
                case BubbleType.BLOCKER:
                case BubbleType.SPECIAL:
                case BubbleType.PUZZLE:
                    // The label is built from the enum member name, for example "PUZZLE Bubble".
                    points += AppData.CalculatePoints(bubble.GetType().ToString()+" Bubble",multiplier,AppData.pointsPerSpecialItem,AppData.IncrementSpecialPerMultiplier,AppData.pointsPerSpecialLimit);
                    if(UsingPowerUps)
                    {
                        points +=AppData.CalculatePoints(bubble.GetType().ToString()+" Bubble(POWER UP)",multiplier,AppData.pointsPerPowerUp,AppData.IncrementPowerUpPerMultiplier,AppData.pointsPerPowerUpLimit);
                    }
                    break;
            }

            // Types outside the listed cases arrive here with 0 points.
            AddBubblePoints(bubble,points);
            score += points;
        }



        /// <summary>
        /// For each non-null object, adds state points and then type points. Both land on the same
        /// popup creator: the second call reuses and resets the one the first call created. Null
        /// entries are skipped.
        /// </summary>
        public void UpdateStadistics(List<IDie> dying)
        {
            for(int i= 0;i< dying.Count;i++)
            {
                IDie die = dying[i];

                if(die!= null)
                {
                    AddPointsPerMatchOrOrphan(die);
                    AddPointsPerType(die);
                }
            }
        }

        /// <summary>
        /// Destroys each creator's popup but keeps the dictionary entries.
        /// </summary>
        private void RemoveAllPoints()
        {
            foreach(IDie bubblepoints in bubblePointsList.Keys)
            {
                bubblePointsList[bubblepoints].Destroy();
            }
        }

        /// <summary>
        /// Creates a popup animation (+points) and adds the values.
        /// </summary>
        /// <param name="points">Points.</param>
        private void AddBubblePoints(IDie bubble, int points)
        {
            BubblePointsCreator newCreator;

            // The first points for an object create its creator; later points reuse it after
            // Reset. Entries are never removed here, and DiePoints only unhooks the terminate
            // event.
            if(!bubblePointsList.ContainsKey(bubble))
            {
                // Only Bubble and OnOrphanDeadBehaviour carry an id. Any other object, and an id
                // of 0, fall back to id 1 when choosing the popup prefab.
                int id = 0;

                if(bubble is Bubble)
                    id = ((Bubble)bubble).bubbleId;
                else if(bubble is OnOrphanDeadBehaviour)
                    id = ((OnOrphanDeadBehaviour)bubble).bubbleId;
                if(id == 0)
                    id = 1;
                // A TARGET id takes its pool from pointsPoolByBubbleId, which Init filled for each
                // TARGET entry; a missing key throws KeyNotFoundException.
                if(main.GetBubbleDataById(id).bubbleType == BubbleType.TARGET)
                {
                    newCreator = new BubblePointsCreator(bubble, pointsPoolByBubbleId[id]);
                }
                else
                {
                    newCreator = new BubblePointsCreator(bubble, pool);
                }



                bubblePointsList.Add(bubble, newCreator);

                newCreator.OnTerminate += DiePoints;
            }
            else
            {
                newCreator = bubblePointsList[bubble];
                newCreator.Reset();
            }


            newCreator.AddPoints(points);
        }

        /// <summary>
        /// Unhooks this handler when a creator terminates; the creator stays in bubblePointsList.
        /// </summary>
        private void DiePoints(BubblePointsCreator creator)
        {
            creator.OnTerminate -= DiePoints;
        }


        /// <summary>
        /// Raises multiplier before scoring, so the first match of a chain scores at multiplier 0.
        /// Example: after ResetMultiplier it is -1, AddMatch makes it 0, and a second AddMatch
        /// makes it 1. OnMulti is not raised here.
        /// </summary>
        public void AddMatch(List<Bubble> match)
        {
            ++multiplier;
            ++matches;

            AddMatched(match);

        }


        public void AddMatched(List<Bubble> match)
        {
            matchedBubbles += match.Count;
            orphansAndMatchedBubbles += match.Count;

            // Clearing drops the previous call's objects from the shared scratch list.
            IDieList.Clear();

            int id = -1;
            for(int i=0; i < match.Count; ++i)
            {
                id = match[i].bubbleId;
                matchedBubblesById[id] += 1;
                orphansAndMatchedBubblesById[id] += 1;

                IDieList.Add(match[i]);

                // MATCHED is set only for scoring, because AddPointsPerMatchOrOrphan reads it to
                // pick match points. The loop below returns each bubble to NORMAL.
                match[i].SetBubbleState(BubbleState.MATCHED);
            }

            UpdateStadistics(IDieList);

            for(int i=0 ; i < match.Count; i++)
            {
                match[i].SetBubbleState(BubbleState.NORMAL);
            }
        }

        /// <summary>
        /// Adds only the multiplier stuff.
        /// </summary>
        public void AddNewMatch()
        {
            // Unlike AddMatch, this counts no bubbles and scores nothing.
            ++multiplier;
            ++matches;

            // The multiplier is reported counting from 1: the first match after a reset makes it 0
            // and sends 1.
            OnMulti.Invoke(true, multiplier + 1);
        }
        /// <summary>
        /// Single-bubble form of AddMatched. It always scores match points whatever the bubble's
        /// state, lifts multiplier from -1 to 0 first, and then adds type points.
        /// </summary>
        public void AddMatchBubble(Bubble b)
        {
            ++matchedBubbles;
            ++orphansAndMatchedBubbles;

            int id = b.bubbleId;
            matchedBubblesById[id] += 1;
            orphansAndMatchedBubblesById[id] += 1;

            IDie die = b;

            if(multiplier == -1)
                multiplier = 0;

            int points = AppData.CalculatePoints("Match Bubble",multiplier,AppData.pointsPerMatch,AppData.IncrementMatchPerMultiplier,AppData.pointsPerMatchLimit);
            if(UsingPowerUps)
            {
                points += AppData.CalculatePoints("Match Bubble(POWER UP)",multiplier,AppData.pointsPerPowerUp,AppData.IncrementPowerUpPerMultiplier,AppData.pointsPerPowerUpLimit);
            }

            AddBubblePoints(die,points);
            score += points;

            AddPointsPerType(die);
        }

        /// <summary>
        /// Orphan counterpart of AddMatchBubble, scored at the orphan rates.
        /// </summary>
        public void AddOrphanBubble(Bubble b)
        {
            ++orphans;
            ++orphansAndMatchedBubbles;

            int id = b.bubbleId;
            orphansById[id] += 1;
            orphansAndMatchedBubblesById[id] += 1;

            IDie die = b;
            if(multiplier == -1)
                multiplier = 0;

            int points = AppData.CalculatePoints("Orphan Bubble",multiplier,AppData.pointsPerOrphan,AppData.IncrementOrphansPerMultiplier,AppData.pointsPerOrphanLimit);
            if(UsingPowerUps)
            {
                points += AppData.CalculatePoints("Orphan Bubble(POWER UP)",multiplier,AppData.pointsPerPowerUp,AppData.IncrementPowerUpPerMultiplier,AppData.pointsPerPowerUpLimit);
            }

            AddBubblePoints(die,points);
            score += points;

            AddPointsPerType(die);
        }

        /// <summary>
        /// List form: marks each bubble ORPHAN so AddPointsPerMatchOrOrphan picks orphan points,
        /// then restores NORMAL. It does not change matches or multiplier.
        /// </summary>
        public void AddOrphans(List<Bubble> orphansList)
        {
            orphans += orphansList.Count;
            orphansAndMatchedBubbles += orphansList.Count;
            IDieList.Clear();


            int id = -1;
            for(int i = 0; i < orphansList.Count; ++i)
            {
                id = orphansList[i].bubbleId;
                orphansById[id] += 1;

                orphansAndMatchedBubblesById[id] += 1;

                IDieList.Add(orphansList[i]);

                orphansList[i].SetBubbleState(BubbleState.ORPHAN);
            }

            UpdateStadistics(IDieList);

            for(int i=0 ; i < orphansList.Count; i++)
            {
                orphansList[i].SetBubbleState(BubbleState.NORMAL);
            }
        }

        /// <summary>
        /// Scores explosion effects without changing any counter. Their points depend on each
        /// effect's own bubbleState and type.
        /// </summary>
        public void AddExplosions(List<BubbleExplosionFX> explosions)
        {
            IDieList.Clear();

            for(int i = 0; i < explosions.Count; ++i)
            {
                IDieList.Add(explosions[i]);
            }

            UpdateStadistics(IDieList);
        }


		/// <summary>
		/// Full win pass over every mode, TIME included; ORPHAN_BUBBLES and MATCHES again read the
		/// combined counters. Only WIN entries are examined, and the first fully matched one wins.
		/// </summary>
		public void CheckWinConditions()
		{
			if (targetPivots == null)
			{
				targetPivots = GetTargetPivots();
			}

			foreach (BSGameConditionBase gcb in conditions)
			{
				if (gcb.conditionType == BubbleGameConditionType.WIN)
				{
					bool _continue = true;

					GameConditionData cachedGCD = null;

					foreach (GameConditionData gcd in gcb.inclusiveConditions)
					{
						bool conditionMatched = false;

						switch(gcd.cMode)
						{
							case BubbleGameConditionMode.BUBBLES_IN_SCENE:
								conditionMatched = CheckBubblesInScene(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.MATCHED_BUBBLES:
								conditionMatched = CheckMatchedBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.ORPHAN_BUBBLES:
								conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.MATCHED_AND_ORPHAN_BUBBLES:
								conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.MATCHES:
								conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

                            case BubbleGameConditionMode.SCORE:
								conditionMatched = CheckScore(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
                                break;

							case BubbleGameConditionMode.EMPTY_WIN_PIVOTS:
								conditionMatched = CheckEmptyObjectivePivots(gcd);
                                if(conditionMatched)
                                {
                                    cachedGCD = gcd;
                                }
                                break;

                            case BubbleGameConditionMode.BULLETS:
								conditionMatched = CheckBulletsShot(gcd);
                                if(conditionMatched)
                                {
                                    cachedGCD = gcd;
                                }
                                break;
                            case BubbleGameConditionMode.TIME:
								conditionMatched = CheckTimeCondition(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
                                break;
						}

						if(!conditionMatched)
						{
							_continue = false;
						}
					}

					if (_continue)
					{
						main.Win(gcb);
						alreadyWon = true;
						StopCheckingTimeConditions();
						return;
					}

				}
			}

		}



		/// <summary>
		/// Full lose pass. Unlike the combined passes, it calls main.Lose without checking
		/// alreadyWon, and it passes the condition's last rule as cachedGCD.
		/// </summary>
		public void CheckLoseConditions()
		{
			if (targetPivots == null)
			{
				targetPivots = GetTargetPivots();
			}

			foreach (BSGameConditionBase gcb in conditions)
			{
				if (gcb.conditionType == BubbleGameConditionType.LOSE)
				{
					bool _continue = true;

					GameConditionData cachedGCD = null;

					foreach (GameConditionData gcd in gcb.inclusiveConditions)
					{
						bool conditionMatched = false;

						switch(gcd.cMode)
						{
							case BubbleGameConditionMode.BUBBLES_IN_SCENE:
								conditionMatched = CheckBubblesInScene(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.MATCHED_BUBBLES:
								conditionMatched = CheckMatchedBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.ORPHAN_BUBBLES:
								conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.MATCHED_AND_ORPHAN_BUBBLES:
								conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

							case BubbleGameConditionMode.MATCHES:
								conditionMatched = CheckMatchedAndOrphanBubbles(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
								break;

                            case BubbleGameConditionMode.SCORE:
								conditionMatched = CheckScore(gcd);
								if(conditionMatched)
								{
									cachedGCD = gcd;
								}
                                break;

							case BubbleGameConditionMode.EMPTY_WIN_PIVOTS:
								conditionMatched = CheckEmptyObjectivePivots(gcd);
                                if(conditionMatched)
                                {
                                    cachedGCD = gcd;
                                }
                                break;

                            case BubbleGameConditionMode.BULLETS:
								conditionMatched = CheckBulletsShot(gcd);
                                if(conditionMatched)
                                {
                                    cachedGCD = gcd;
                                }
                                break;
                            case BubbleGameConditionMode.TIME:
                                    conditionMatched = CheckTimeCondition(gcd);
                                    if(conditionMatched)
                                    {
                                        cachedGCD = gcd;
                                    }
                                    break;
						}

						if(!conditionMatched)
						{
							_continue = false;
						}
					}

					if (_continue)
					{
						main.Lose(cachedGCD);
						StopCheckingTimeConditions();
						return;
					}

				}
			}

		}




        //+++ Conditions Related +++//
        protected void initializeMaxBullets()
        {
            // The break leaves only the rule loop, so later LOSE conditions are still scanned and
            // the last one holding a BULLETS rule sets the budget. With none, maxBullets stays 0
            // and cachedBulletCondition stays null.
            foreach(var condition in conditions)
            {
                if(condition.conditionType == BubbleGameConditionType.LOSE)
                {
                    foreach(var gcd in condition.inclusiveConditions)
                    {
                        if(gcd.cMode == BubbleGameConditionMode.BULLETS)
                        {
                            cachedBulletCondition = gcd;
                            // MORETHAN adds one so the budget equals the shot count at which the
                            // rule fires. Example: "more than 20" gives 21, and the rule fires
                            // when bulletsShot reaches 21, just as shotsRemaining hits 0. "Equal
                            // or more than 20" gives 20.
                            if(gcd.cOperator == BubbleGameConditionOperator.MORETHAN)
                                maxBullets = gcd.number + 1;
                            else
                                maxBullets = gcd.number;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks at WIN and LOSE conditions alike.
        /// </summary>
        protected void initializeHasBulletsLimitCondition()
        {
            bool _hasBulletsLimitCondition = false;
            foreach(var condition in conditions)
            {
                foreach(var gcd in condition.inclusiveConditions)
                {
                    if(gcd.cMode == BubbleGameConditionMode.BULLETS)
                    {
                        _hasBulletsLimitCondition = true;
                        break;
                    }
                }
            }
            hasBulletsLimitCondition = _hasBulletsLimitCondition;
        }



        /// <summary>
        /// Starts both coroutines by method name, and StopCheckingTimeConditions stops them by the
        /// same strings. Renaming either method breaks both the start and the stop.
        /// </summary>
        public void StartCheckingTimeConditions()
        {
            StartCoroutine("checkTheOtherConditions");
            StartCoroutine("checkTimeConditions_cor");
        }

        protected void StopCheckingTimeConditions()
        {
            StopCoroutine("checkTimeConditions_cor");
            StopCoroutine("checkTheOtherConditions");
        }

        /// <summary>
        /// Adds up fixed-step time and runs CheckTimeConditions once more than 0.5 has built up and
        /// no shot is in progress. During a shot the timer keeps growing, so the check runs on the
        /// first fixed step after the shot ends. Example: with a 0.02 fixed step, a check runs
        /// about every 26 steps.
        /// </summary>
        private IEnumerator checkTimeConditions_cor()
        {
            float timer  =0;
            while(true)
            {
                yield return new WaitForFixedUpdate();

                timer += Time.fixedDeltaTime;

                if(timer > 0.5f && !main.newShootersManager.shootInProgress)
                {
                    timer = 0f;
                    CheckTimeConditions();
                }
            }
        }

        /// <summary>
        /// Unlike the other passes, this one combines rules with &amp;=, which still evaluates
        /// every rule. Any mode not listed, including MATCHES and ORPHAN_BUBBLES, falls to the
        /// combined matched-plus-orphan check.
        /// </summary>
        public void CheckTimeConditions()
        {
            bool conditionMatched = false;
            GameConditionData cachedGCD = null;

            foreach(BSGameConditionBase gcb in timeConditions)
            {
                // Every rule of the condition must hold, its other rules read as the win and
                // lose checks read them.
                conditionMatched = true;
                foreach (GameConditionData gcd in gcb.inclusiveConditions)
                {
                    // cachedGCD becomes the last rule seen, not necessarily a TIME rule.
                    cachedGCD = gcd;
                    switch(gcd.cMode)
                    {
                        case BubbleGameConditionMode.TIME:
                            conditionMatched &= CheckTimeCondition(gcd);
                            break;
                        case BubbleGameConditionMode.BUBBLES_IN_SCENE:
                            conditionMatched &= CheckBubblesInScene(gcd);
                            break;
                        case BubbleGameConditionMode.MATCHED_BUBBLES:
                            conditionMatched &= CheckMatchedBubbles(gcd);
                            break;
                        case BubbleGameConditionMode.SCORE:
                            conditionMatched &= CheckScore(gcd);
                            break;
                        case BubbleGameConditionMode.EMPTY_WIN_PIVOTS:
                            conditionMatched &= CheckEmptyObjectivePivots(gcd);
                            break;
                        case BubbleGameConditionMode.BULLETS:
                            conditionMatched &= CheckBulletsShot(gcd);
                            break;
                        default:
                            conditionMatched &= CheckMatchedAndOrphanBubbles(gcd);
                            break;
                    }
                }

                // The firing rules match CheckPreconditions: a win sets alreadyWon, a lose after a
                // win is skipped, and polling stops either way.
                if(conditionMatched)
                {
                    if(gcb.conditionType == BubbleGameConditionType.WIN)
                    {
                        main.Win(gcb);
                        alreadyWon = true;
                    }
                    else if(gcb.conditionType == BubbleGameConditionType.LOSE && !alreadyWon)
                    {
                        main.Lose(cachedGCD);
                    }

                    StopCheckingTimeConditions();
                    return;
                }
            }
        }

        /// <summary>
        /// Checks the Empty pivots.
        /// </summary>
        /// <returns><c>true</c>, if empty pivots was checked, <c>false</c> otherwise.</returns>
        /// <param name="gcd">Gcd.</param>
        protected bool CheckEmptyObjectivePivots(GameConditionData gcd)
        {
            // Counts the objective pivots that are empty now, not only those emptied since the
            // start. Example: 3 objective pivots with 2 empty fails "EQUALS 3".
            return OperatorQuery(getEmptyObjectivePivots(), gcd.number, gcd.cOperator);
        }

        /// <summary>
        /// Counts objective-type special pivots whose cell is empty, over every hex grid of the
        /// level.
        /// </summary>
        public int getEmptyObjectivePivots()
        {
            
            int result = 0;

            HexGrid hg = null;

            for(int i =0; i < level.hexGrids.Count; i++)
            {
                hg = level.hexGrids[i];
                for (int j = 0; j < hg.nhc.specialPivots.Count; j++)
                {
                    BSHexCoord hp = hg.nhc.specialPivots[j];
                    if (hp.type == BSHexCoordType.OBJECTIVE_PIVOT && hg.nhc.IsEmpty(hp.q, hp.r))
                    {
                        ++result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Collects only the objective pivots whose cell is still filled at call time, each wrapped
        /// for a later point payout.
        /// </summary>
        public List<PivotPointsCreator> GetTargetPivots()
        {
            List<PivotPointsCreator> result = new List<PivotPointsCreator>();

            HexGrid hg = null;

            for(int i =0; i < level.hexGrids.Count; i++)
            {
                hg = level.hexGrids[i];

                for (int j = 0; j < hg.nhc.specialPivots.Count; j++)
                {
                    BSHexCoord hp = hg.nhc.specialPivots[j];
                    if (hp.type == BSHexCoordType.OBJECTIVE_PIVOT && !hg.nhc.IsEmpty(hp.q, hp.r))
                    {
                        result.Add(new PivotPointsCreator(hp, hg.nhc));	//	Asi guardo la referencia, pero sin informacion
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Checks the time condition.
        /// </summary>
        /// <returns><c>true</c>, if the time condition is met, <c>false</c> otherwise.</returns>
        /// <param name="gcd">Gcd.</param>
        protected bool CheckTimeCondition(GameConditionData gcd)
        {
            // Compares main.levelTime, the same clock that timeRemaining uses.
            return OperatorQuery(main.levelTime, gcd.number, gcd.cOperator);
        }



        /// <summary>
        /// Returns true as soon as any rule of gameConditionsManager's conditions lists the id.
        /// </summary>
        private bool CheckBubbleIdInCondition(int id)
        {
            foreach(BSGameConditionBase cond in gameConditionsManager.conditions)
            {
                foreach(GameConditionData gcd in cond.inclusiveConditions)
                {
                    if(gcd.bubbleIds.Contains(id))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns distinct ids in first-seen order; the Contains check drops duplicates across
        /// rules.
        /// </summary>
        private List<int> GetBubbleIdsInConditions()
        {
            List<int> result = new List<int>();
            foreach(BSGameConditionBase cond in gameConditionsManager.conditions)
            {
                foreach(GameConditionData gcd in cond.inclusiveConditions)
                {
                    for(int i = 0; i < gcd.bubbleIds.Count; ++i)
                    {
                        if(!result.Contains(gcd.bubbleIds[i]))
                        {
                            result.Add(gcd.bubbleIds[i]);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks the bubbles in scene.
        /// </summary>
        /// <returns><c>true</c>, if bubbles in scene was checked, <c>false</c> otherwise.</returns>
        /// <param name="gcd">Gcd.</param>
        protected bool CheckBubblesInScene(GameConditionData gcd)
        {
            HexGrid hg = null;
            Bubble bubble = null;

            int i = 0;

            // A rule with bubble ids counts only bubbles whose id is listed, and a rule without
            // ids counts every bubble. Example: two grids with 10 and 5 bubbles, 4 of them id 3:
            // ids {3} gives 4, and no ids gives 15.
            for(int j = 0; j < level.hexGrids.Count; j++)
            {
                if(gcd.bubbleIds.Count > 0)
                {
                    hg = level.hexGrids[j];

                    for(int k = 0; k < hg.bubbles.Count; k++)
                    {
                        bubble = hg.bubbles[k];

                        if(gcd.bubbleIds.Count > 0 && gcd.bubbleIds.Contains(bubble.bubbleId))
                        {
                            ++i;
                        }
                    }
                }
                else
                {
                    i += level.hexGrids[j].bubbles.Count;
                }
            }

            return OperatorQuery(i, gcd.number, gcd.cOperator);
        }


        /// <summary>
        /// Checks the bullet count.
        /// </summary>
        /// <returns><c>true</c>, if bullet count was checked, <c>false</c> otherwise.</returns>
        /// <param name="gcd">Gcd.</param>
        protected bool CheckBulletsShot(GameConditionData gcd)
        {
            // Compares bulletsShot directly; maxBullets is not consulted.
            return OperatorQuery(bulletsShot, gcd.number, gcd.cOperator);
        }

        /// <summary>
        /// Checks the matched bubbles.
        /// </summary>
        /// <returns><c>true</c>, if matched bubbles was checked, <c>false</c> otherwise.</returns>
        /// <param name="gcd">Gcd.</param>
        protected bool CheckMatchedBubbles(GameConditionData gcd)
        {
            // With no ids, the total is used; otherwise the per-id counts are summed. Example: ids
            // {2, 5} with 3 and 4 matched give 7, so "EQUAL_OR_MORETHAN 6" holds. An id that was
            // never seeded throws.
            if(gcd.bubbleIds.Count == 0)
            {
                return OperatorQuery(matchedBubbles, gcd.number, gcd.cOperator);
            }
            else
            {
                int i = 0;
                int bubbleId = -1;
                for(int j =0; j < gcd.bubbleIds.Count; j++)
                {
                    bubbleId = gcd.bubbleIds[j];
                    i += matchedBubblesById[bubbleId];
                }
                return OperatorQuery(i, gcd.number, gcd.cOperator);
            }
        }
        /// <summary>
        /// Checks the orphan bubbles.
        /// </summary>
        /// <returns><c>true</c>, if orphan bubbles was checked, <c>false</c> otherwise.</returns>
        /// <param name="gcd">Gcd.</param>
        protected bool CheckOrphanBubbles(GameConditionData gcd)
        {
            // Same shape as CheckMatchedBubbles, over the orphan counters.
            if(gcd.bubbleIds.Count == 0)
            {
                return OperatorQuery(orphans, gcd.number, gcd.cOperator);
            }
            else
            {
                int i = 0;
                int bubbleId = -1;
                for(int j =0; j < gcd.bubbleIds.Count; j++)
                {
                    bubbleId = gcd.bubbleIds[j];
                    i += orphansById[bubbleId];
                }
                return OperatorQuery(i, gcd.number, gcd.cOperator);
            }
        }
        /// <summary>
        /// Checks the matched and orphan bubbles.
        /// </summary>
        /// <returns><c>true</c>, if matched and orphan bubbles was checked, <c>false</c> otherwise.</returns>
        /// <param name="gcd">Gcd.</param>
        protected bool CheckMatchedAndOrphanBubbles(GameConditionData gcd)
        {
            // Same shape over the combined counters. Every pass that handles ORPHAN_BUBBLES and
            // MATCHES rules also sends them here.
            if(gcd.bubbleIds.Count == 0)
            {
                return OperatorQuery(orphansAndMatchedBubbles, gcd.number, gcd.cOperator);
            }
            else
            {
                int i = 0;
                int bubbleId = -1;
                for(int j =0; j < gcd.bubbleIds.Count; j++)
                {
                    bubbleId = gcd.bubbleIds[j];
                    i += orphansAndMatchedBubblesById[bubbleId];
                }
                return OperatorQuery(i, gcd.number, gcd.cOperator);
            }
        }
        /// <summary>
        /// Checks the matches.
        /// </summary>
        /// <returns><c>true</c>, if matches was checked, <c>false</c> otherwise.</returns>
        /// <param name="gcd">Gcd.</param>
        protected bool CheckMatches(GameConditionData gcd)
        {
            // Reads the count of match events, not of bubbles.
            return OperatorQuery(matches, gcd.number, gcd.cOperator);
        }

        /// <summary>
        /// Checks the score.
        /// </summary>
        /// <returns><c>true</c>, if score was checked, <c>false</c> otherwise.</returns>
        /// <param name="gcd">Gcd.</param>
        protected bool CheckScore(GameConditionData gcd)
        {
            return OperatorQuery(score, gcd.number, gcd.cOperator);
        }




        /// <summary>
        /// Compares two values with the given operator.
        /// </summary>
        /// <returns><c>true</c>, if the comparison holds, <c>false</c> otherwise.</returns>
        /// <param name="a">The current value.</param>
        /// <param name="b">The value to compare with.</param>
        /// <param name="op">Op.</param>
        protected bool OperatorQuery(int a, int b, BubbleGameConditionOperator op)
        {
            // The current value a is always the left operand. Example: a 5 and b 5 give false for
            // MORETHAN, true for EQUAL_OR_MORETHAN and false for DIFFERENT. An operator outside
            // the six cases yields false, so such a rule never matches.
            switch(op)
            {
                case BubbleGameConditionOperator.DIFFERENT:
                    return a != b;

                case BubbleGameConditionOperator.EQUAL_OR_LESSTHAN:
                    return a <= b;

                case BubbleGameConditionOperator.EQUAL_OR_MORETHAN:
                    return a >= b;

                case BubbleGameConditionOperator.EQUALS:
                    return a == b;

                case BubbleGameConditionOperator.LESSTHAN:
                    return a < b;

                case BubbleGameConditionOperator.MORETHAN:
                    return a > b;
            }

            return false;
        }
    }
}
