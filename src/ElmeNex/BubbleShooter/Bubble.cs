/*
 * Defines the grid bubble component for a bubble shooter and several subclasses that change how a
 * bubble reacts to hits and matches. The base Bubble runs a two-state machine. In the free state
 * it eases its visual back onto its grid cell, and in the movement state it plays a collision
 * bounce curve before returning to free. Each lifecycle event goes through a Handle method that
 * hands the event to replacedBubble when one is set. The collision-system hooks apply
 * flag-filtered triggers and hits, count down life and decide the bullet's fate. Subclasses add
 * neighbourhood recolouring, one-time self-replacement, parent/child groups that act as one, and a
 * colour-shifting group that force-matches when hit by its chosen colour.
 */
using UnityEngine;
using System.Collections.Generic;
using Settworks.Hexagons;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// CLASE BASE DE LAS BURBUJAS
    /// </summary>
    [RequireComponent(typeof(StateMachine))]
    public class Bubble : BShooterColliderBase, IDie, IBubble
    {
        /// <summary>
        /// Keys used in Awake to register the two states: FREE eases the visual back to the cell,
        /// and IN_MOVEMENT plays the collision curve.
        /// </summary>
        public enum STATES
        {
            FREE,
            IN_MOVEMENT
        }



        /// <summary>
        /// Backing field for OnDie; SendToPool clears it.
        /// </summary>
        protected OnDieCallback _OnDie;
        /// <summary>
        /// When set, every Handle method forwards its event to this bubble instead of firing this
        /// bubble's own listener; AditionalChecks pools it and clears the reference.
        /// </summary>
        public Bubble replacedBubble = null;

        /// <summary>
        /// Plain delegates; the matching Handle method fires each one only when a listener is
        /// attached.
        /// </summary>
        public System.Action<Bubble> OnSpawn;
        public System.Action<Bubble> OnMatched;
        public System.Action<Bubble> OnOrphaned;
        public System.Action<Bubble> OnImpactOtherBubble;
        public System.Action<Bubble> OnHitReceived;
        public System.Action<Bubble> OnReplace;
        public System.Action<Bubble> OnEnterViewport;
        public System.Action<Bubble> OnExitViewport;

        public Transform visual;
        [MHeader("Parameters")]
        public bool overridesHexGridRotation = false;
        public float hexGridRotationValue = 0;
        public HexGridRotator.DIRECTION hexGridRotationDirection;
        [System.NonSerialized]
        protected BubbleData _bData;
        /// <summary>
        /// The grid cell of this bubble: setHexCoord writes r and q, setHexCoordType writes the
        /// type, and OnUpdateFree copies r and q into hexCoordQ and hexCoordR every free frame.
        /// </summary>
        protected BSHexCoord _newHexCoord;
        public int hexCoordQ;
        public int hexCoordR;

        /// <summary>
        /// Set by Die and cleared by Spawn and Respawn; read through isDead.
        /// </summary>
        protected bool dead;

        /// <summary>
        /// The animation fields are filled by whoever starts a collision move and are read each
        /// frame by OnUpdateMovement.
        /// </summary>
        [System.NonSerialized]
        public AnimationCurve AnimationCurveOnCollide;
        [System.NonSerialized]
        public Vector3 AnimationDirection;
        [System.NonSerialized]
        public float AnimationIntensity;
        [System.NonSerialized]
        public float AnimationCurrentTime;
        [System.NonSerialized]
        public float AnimationMaxTime;

        public BSHexCoordType defaultHexCoordType;

        [HideInInspector]
        [SerializeField]
        protected BubbleState _bubbleState;

        protected StateMachine stateMachine;
        protected State FreeState;
        protected State MovementState;

        protected Vector2 lastPosition;

        /// <summary>
        /// Flags of the events that cost this bubble a life in NewCollisionSystemHit.
        /// </summary>
        [EnumFlags]
        [MHeader("Advanced functionality")]
        public BubbleAdvancedTriggered getHitEvent;
        /// <summary>
        /// Flags of the events that run the trigger chain in NewCollisionSystemTrigger.
        /// </summary>
        [EnumFlags]
        public BubbleAdvancedTriggered triggeredEvent;
        /// <summary>
        /// Invoked once in SendToPool and then emptied, so listeners do not outlive a trip to the
        /// pool.
        /// </summary>
        public BSBubbleEvent OnBubbleToPool;
        public BubbleAdvancedTriggeredResult result;

        /// <summary>
        /// bulletMatched and bulletOrphan choose which events set the bullet's result in
        /// NewCollisionSystemTestBulletDestiny.
        /// </summary>
        [EnumFlags]
        public BubbleAdvancedTriggered bulletMatched;
        [EnumFlags]
        public BubbleAdvancedTriggered bulletOrphan;
        public bool insideViewport = true;

        public BSBubbleEvent OnImpactedByBubble = new BSBubbleEvent();
        public BSBubbleEvent OnIndirectImpactReceived = new BSBubbleEvent();
        public BSIntEvent OnLoseLifeButNotDie = new BSIntEvent();
        public List<int> BubbleIdPermitedAfterManualPhaseEnd = new List<int>();
        /// <summary>
        /// Returned as is by doOriginatesBubbleFromBullet; subclasses can override that method to
        /// decide per bullet id.
        /// </summary>
        public bool originateBubbleFromBulletOnHit = true;
        /// <summary>
        /// Copy of life taken in Awake, before any hit, so Respawn can restore the starting count.
        /// </summary>
        protected int initialLife;
        /// <summary>
        /// Logs an error when no data is assigned. It is virtual so that BubbleFog can report its
        /// hidden id instead of the data id.
        /// </summary>
        public virtual int bubbleId
        {
            get
            {
                if (_bData == null)
                {
                    Debug.LogError("Bubble Data not defined in object " + name);
                }
                return _bData.id;
            }
        }
        /// <summary>
        /// Lowered by one for each qualifying hit and clamped at zero; a hit that reaches zero
        /// sends the bubble to be matched on the next turn.
        /// </summary>
        public int life = 3;
        protected Collider2D myCollider2D;
        public bool isDead
        {
            get
            {
                return dead;
            }
        }
        /// <summary>
        /// Explicit interface implementation, so only callers holding an IDie get the bubble type;
        /// ordinary calls still reach object.GetType.
        /// </summary>
        BubbleType IDie.GetType()
        {
            return bData.bubbleType;
        }

        public Vector3 GetPosition()
        {
            return transform.position;
        }

        /// <summary>
        /// Getter and Setters
        /// </summary>
        public OnDieCallback OnDie
        {
            get { return _OnDie; }
            set { _OnDie = value; }
        }

        public BubbleState bubbleState
        {
            get { return _bubbleState; }
        }

        public BubbleData bData
        {
            get { return _bData; }
            set { _bData = value; }
        }

        public BSHexCoord newHexCoord
        {
            get { return _newHexCoord; }
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            // Recentres the visual so that a bubble reused from the pool does not keep an offset
            // from its last animation.
            if (visual != null)
            {
                visual.localPosition = Vector2.zero;
            }
            // Forcing the flag to false first makes CheckViewport see a change and fire
            // OnEnterViewport for a bubble that is enabled on screen.
            insideViewport = false;
            CheckViewport();
        }
        public override bool TriggerTurnProccess
        {
            get
            {


                return DoTriggerTurnProccess;

            }
        }

        /// <summary>
        /// Stays -1 until Awake turns the rays layer into a mask.
        /// </summary>
        protected int rayLayer = -1;
        /// <summary>
        /// Not overridden by BubbleFog, so it always reports the id of the assigned data.
        /// </summary>
        public virtual int bubbleIdReal
        {
            get
            {
                if (_bData == null)
                {
                    Debug.LogError("Bubble Data not defined in object " + name);
                }
                return _bData.id;
            }
        }
        protected virtual void OnBeginFree(State oldState, State newState)
        {

        }

        protected virtual void OnUpdateFree(State oldState, State newState)
        {
            if (hexGrid == null || visual == null)
                return;

            // Drifts the visual back to the grid cell while it is over 0.001 squared units away
            // from it.
            var dist = Vector2.SqrMagnitude((Vector2)myTransform.position - (Vector2)visual.position);
            if (dist > 0.001f)
            {

                // Keeps the visual's own z so that only x and y move. MoveTowards never
                // overshoots; at a speed of 5 and a 0.02 s frame, each step is at most 0.1 units.
                Vector3 finalPos = myTransform.position;
                finalPos.z = visual.position.z;
                visual.position = Vector3.MoveTowards(visual.position, finalPos, bShooterData.BubbleAdjustSpeed * Time.deltaTime);
            }

            lastPosition = visual.position;
            // Public copies of the cell, refreshed on every free frame.
            hexCoordQ = _newHexCoord.q;
            hexCoordR = _newHexCoord.r;


        }

        public virtual void StartCollisionMove()
        {
            // Going through FreeState first means MovementState is always entered from FreeState,
            // so its begin callback restarts the animation timer.
            stateMachine.SetState(FreeState);
            stateMachine.SetState(MovementState);
        }

        protected virtual void OnBeginMovement(State oldState, State newState)
        {
            // Restarting at zero makes each collision play the full curve.
            AnimationCurrentTime = 0;
        }

        protected virtual void OnUpdateMovement(State oldState, State newState)
        {
            if (AnimationCurrentTime < AnimationMaxTime)
            {
                // Returns without advancing time, so the bubble stays in the movement state until
                // a grid and a visual exist.
                if (hexGrid == null || visual == null)
                    return;
                // The normalized time is stretched by 1.5 before sampling. With AnimationMaxTime
                // 0.4 and 0.2 s elapsed, the curve is read at 0.75.
                float f = AnimationCurveOnCollide.Evaluate((AnimationCurrentTime / AnimationMaxTime) * 1.5f);
                f *= AnimationIntensity;
                // The offset is applied to the cell's world position rather than to the current
                // visual position, so it does not build up from frame to frame.
                Vector3 pos = hexGrid.nhc.toWorldCoords(newHexCoord.Position());
                visual.position = pos + f * AnimationDirection * 1.5f;

                AnimationCurrentTime += Time.deltaTime;
            }
            else
            {
                // Once time runs out, the free state takes over and eases the visual back to the
                // cell.
                stateMachine.SetState(FreeState);
            }
        }

        protected override void Awake()
        {
            // Read before base.Awake so the value set in the inspector is what Respawn restores.
            initialLife = life;
            base.Awake();
            // Turns a layer index into a one-bit mask through its name; for example, layer 8 gives
            // the mask 256.
            rayLayer = LayerMask.GetMask(LayerMask.LayerToName(main.RaysLayer));
            myCollider2D = GetComponent<Collider2D>();
            if (myTransform == null)
            {
                myTransform = transform;
            }
            // RequireComponent normally supplies the StateMachine; adding one here covers the case
            // where none is attached.
            if (stateMachine == null)
            {
                stateMachine = GetComponent<StateMachine>();
            }
            if (stateMachine == null)
            {
                stateMachine = gameObject.AddComponent<StateMachine>();
            }

            FreeState = stateMachine.AddState(
                STATES.FREE,
                OnBeginFree,
                OnUpdateFree,
                null);

            MovementState = stateMachine.AddState(
                STATES.IN_MOVEMENT,
                OnBeginMovement,
                OnUpdateMovement,
                null);
            // Every bubble starts in the free state.
            stateMachine.SetState(STATES.FREE);
        }

        public virtual bool doOriginatesBubbleFromBullet(int bulletBubbleId)
        {
            return originateBubbleFromBulletOnHit;
        }


        /// <summary>
        /// Unlike Spawn, also restores life to its starting value.
        /// </summary>
        public virtual void Respawn()
        {
            life = initialLife;
            dead = false;
            insideViewport = false;
            SetBubbleState(BubbleState.NORMAL);
        }
        public virtual void Spawn()
        {
            dead = false;
            insideViewport = false;
            SetBubbleState(BubbleState.NORMAL);
        }

        public virtual void Die()
        {
            // Detaching from the grid, stopping coroutines and forcing the free state with a
            // zeroed timer keep a later reuse from resuming an old animation.
            dead = true;
            SetHexGrid(null);
            StopAllCoroutines();
            stateMachine.SetState(FreeState);
            AnimationCurrentTime = 0;
        }

        public virtual void SetBubbleState(BubbleState s)
        {
            _bubbleState = s;
            // Only NORMAL touches the collider: it turns it back on. Other states leave the
            // collider as it is.
            if (s == BubbleState.NORMAL)
            {
                myCollider2D.enabled = true;
            }
        }


        public void setHexCoord(BSHexCoord hc)
        {
            // Copies r and q only; the coordinate type is kept and is set separately through
            // setHexCoordType.
            _newHexCoord.r = hc.r;
            _newHexCoord.q = hc.q;
        }


        public void setHexCoordType(BSHexCoordType t)
        {
            _newHexCoord.type = t;
        }
        public void AditionalChecks()
        {
            // Runs on the bubble that replaced another one. The old bubble gets its replace event,
            // gets its visual shown, has its cell entry deleted, is detached and is pooled. Then
            // this bubble's visual is shown.
            if (replacedBubble != null)
            {
                replacedBubble.HandleReplace();
                replacedBubble.visual.gameObject.SetActive(true);
                replacedBubble.hexGrid.data.DelBubble(replacedBubble.newHexCoord);
                replacedBubble.SetHexGrid(null);
                structureProvider.PutBubbleOnPool(replacedBubble);
                visual.gameObject.SetActive(true);
                replacedBubble = null;
            }
        }

        public void HandleSpawn()
        {
            // The hook always runs. The event is forwarded only when this bubble has an OnSpawn
            // listener, and in that case a set replacedBubble fires its own listener instead.
            DoOnSpawn();
            if (OnSpawn != null)
            {
                if (replacedBubble != null)
                {
                    replacedBubble.HandleSpawn();
                }
                else
                {
                    OnSpawn(this);
                }
            }

        }
        protected virtual void DoOnSpawn() { }

        /// <summary>
        /// Same pattern as every Handle method: whether to forward is decided by this bubble's
        /// listener, but the event is fired by the end of the replacedBubble chain.
        /// </summary>
        public virtual void HandleMatched()
        {
            if (OnMatched != null)
            {
                if (replacedBubble != null)
                {
                    replacedBubble.HandleMatched();
                }
                else
                {
                    OnMatched(this);
                }
            }
        }

        public virtual void HandleOrphaned()
        {
            if (OnOrphaned != null)
            {
                if (replacedBubble != null)
                {
                    replacedBubble.HandleOrphaned();
                }
                else
                {
                    OnOrphaned(this);
                }
            }
        }

        public void HandleImpactOtherBubble()
        {
            if (OnImpactOtherBubble != null)
            {
                if (replacedBubble != null)
                {
                    replacedBubble.HandleImpactOtherBubble();
                }
                else
                {
                    OnImpactOtherBubble(this);
                }
            }
        }

        public void HandleImpacted()
        {
            if (OnImpactedByBubble != null)
            {
                if (replacedBubble != null)
                {
                    replacedBubble.HandleImpacted();
                }
                else
                {
                    OnImpactedByBubble.Invoke(this);
                }
            }
        }

        public void HandleHitReceived()
        {
            if (OnHitReceived != null)
            {
                if (replacedBubble != null)
                {
                    replacedBubble.HandleHitReceived();
                }
                else
                {
                    OnHitReceived(this);
                }
            }
        }
        public void HandleIndirectImpactReceived()
        {
            if (OnIndirectImpactReceived != null)
            {
                if (replacedBubble != null)
                {
                    replacedBubble.HandleIndirectImpactReceived();
                }
                else
                {
                    OnIndirectImpactReceived.Invoke(this);
                }
            }
        }

        public void HandleReplace()
        {

            if (OnReplace != null)
            {
                if (replacedBubble != null)
                {
                    replacedBubble.HandleReplace();
                }
                else
                {
                    OnReplace(this);
                }
            }
        }

        public override void PrepareForDestroyCurrentGame()
        {
            // Drops match listeners before the base cleanup so that tearing down the game fires
            // none of them.
            OnMatched = null;
            base.PrepareForDestroyCurrentGame();
        }

        public void SendToPool(bool updateData)
        {
            SendToPool(updateData, true);
        }
        /// <summary>
        /// Envía la bala al pool de balas
        /// </summary>
        public virtual void SendToPool(bool updateData, bool updateNhc)
        {

            // Order matters: the die callback is cleared, exit-viewport is fired once and then
            // cleared, pool listeners run once and are removed, and only then is the grid asked to
            // destroy the bubble. A bubble with no grid skips that last step.
            _OnDie = null;
            insideViewport = false;
            if (OnExitViewport != null)
            {
                OnExitViewport(this);
                OnExitViewport = null;
            }
            OnBubbleToPool.Invoke(this);
            OnBubbleToPool.RemoveAllListeners();
            if (hexGrid != null)
            {
                hexGrid.DestroyBubble(this, updateData, updateNhc);
            }
        }

        protected virtual void FixedUpdate()
        {
            // Checks visibility on every physics step.
            CheckViewport();
        }

        public void CheckViewport()
        {
            // Viewport coordinates run from 0 to 1 on each axis; a point such as (1.2, 0.5) is off
            // the right edge and counts as outside.
            var viewportPoint = main.camera.WorldToViewportPoint(transform.position);
            bool inside = true;
            if (viewportPoint.y < 0 || viewportPoint.y > 1 || viewportPoint.x < 0 || viewportPoint.x > 1)
            {
                inside = false;
            }
            // Events fire only when the state flips, not on every check.
            if (inside != insideViewport)
            {
                insideViewport = inside;
                if (insideViewport)
                {
                    if (OnEnterViewport != null)
                    {
                        OnEnterViewport(this);
                    }
                }
                else
                {
                    if (OnExitViewport != null)
                    {
                        OnExitViewport(this);
                    }

                }

            }
        }
        public virtual void NewCollisionSystemTrigger(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
            ///aqui se recibe una burbuja que es disparada y se producen los efectos propios de la burbuja que recibio el impacto
            if (triggeredEvent.HasFlag(ev))
            {
                SetBubbleState(BubbleState.NORMAL);
                NewCollisionSystemTriggerActivated(fd, td, bubble, ev);
                NewCollisionSystemPostAction(fd, td, bubble, ev);
                NewCollisionSystemTestBulletDestiny(fd, td, bubble, ev);
            }
        }

        public virtual void NewCollisionSystemHit(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
            // Becoming orphaned never costs a life.
            if (ev == BubbleAdvancedTriggered.ON_ORPHANED)
                return;
            if (getHitEvent.HasFlag(ev))
            {
                SetBubbleState(BubbleState.NORMAL);

                // For example, life 3 becomes 2, fires the hit listener and sends
                // OnLoseLifeButNotDie(2); life 1 becomes 0 and is sent to be matched. The clamp
                // keeps repeated hits from going below zero.
                life--;
                life = Mathf.Clamp(life, 0, int.MaxValue);
                OnLoseLife();
                if (life > 0)
                {
                    // OnLoseLifeButNotDie fires only when an OnHitReceived listener is also
                    // attached.
                    if (OnHitReceived != null)
                    {
                        HandleHitReceivedNew(fd, td);
                        OnLoseLifeButNotDie.Invoke(life);
                    }
                }
                if (life <= 0)
                {
                    NewCollisionSystemHitDie(fd, td, bubble, ev);
                }
                // The activated effect, post action and bullet-fate test run both when the bubble
                // survives and when it dies.
                NewCollisionSystemHitActivated(fd, td, bubble, ev);
                NewCollisionSystemPostAction(fd, td, bubble, ev);
                NewCollisionSystemTestBulletDestiny(fd, td, bubble, ev);


            }
        }

        public virtual void DestroyedByRotatingNew(HexGrid dHg)
        {
            // Creates a focus on this bubble's cell in the given grid.
            main.turnsProvider.CreateFocusOnHexCoord(dHg, newHexCoord, true, "DestroyedByRotatingNew", true);
        }

        public virtual bool CanBeOverlapped(int overlapId)
        {
            return true;
        }

        public virtual void BulletToBubble()
        {
        }

        public virtual void CustomAction(Bubble triggeredBy)
        {
        }

        public virtual void OnLoseLife()
        {

        }
        protected virtual void NewCollisionSystemTriggerActivated(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
        }
        protected virtual void NewCollisionSystemHitActivated(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
        }
        protected virtual void NewCollisionSystemPostAction(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {

        }

        protected void NewCollisionSystemTestBulletDestiny(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
            // Matching wins over orphaning. When no flag applies or no bubble is given,
            // fd.bulletResult keeps its previous value.
            if (bulletMatched.HasFlag(ev) && bubble != null)
            {
                fd.bulletResult = BubbleAdvancedTriggeredResult.BECOME_MATCHED;
            }
            else
            {
                if (bulletOrphan.HasFlag(ev) && bubble != null)
                {
                    fd.bulletResult = BubbleAdvancedTriggeredResult.BECOME_ORPHAN;
                }
            }
        }

        public void HandleHitReceivedNew(FocusData fd, TurnData td)
        {
            if (OnHitReceived != null)
            {
                OnHitReceived(this);
            }
        }

        protected virtual void NewCollisionSystemHitDie(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
            // Death does not pool the bubble here; it queues the bubble to be matched on the next
            // turn.
            main.turnsProvider.ForceMatchNextTurn(fd, this);
        }
    }
}
//BURBUJA ROTA
public class BubbleBreakable : ElmeNex.BubbleShooter.Bubble
{

}
/// <summary>
/// When its bullet settles as a bubble, recolours the nearby normal bubbles to the collision
/// handler's replacement data, then matches and pools itself.
/// </summary>
public class BubbleColorReplacement : ElmeNex.BubbleShooter.Bubble
{
    public ElmeNex.BubbleShooter.BubbleData ReplacementData;
    public override void BulletToBubble()
    {
        base.BulletToBubble();
        OnColorReplacement();
    }

    protected void OnColorReplacement()
    {
        // Assumes the active collision handler is an ExampleCollisionsHandler and takes its
        // replacement data.
        ReplacementData = (main.collisionHandler as ExampleCollisionsHandler).ReplacementData;
        List<BSHexCoord> visited = new List<BSHexCoord>();
        // Depths 0 to 2 cover this cell plus the cells up to two steps away.
        ReplaceBallRecursive(hexGrid, newHexCoord, 0, 2, ref visited);
        // The recolouring happens first; the bubble then reports a match and goes back to the pool
        // with grid data updated.
        HandleMatched();
        SendToPool(true);
    }

    /// <summary>
    /// The visited list stops a cell from being processed twice, but the neighbours of a visited
    /// cell are still walked, so the depth limit is what ends the recursion.
    /// </summary>
    private void ReplaceBallRecursive(ElmeNex.BubbleShooter.HexGrid grid, BSHexCoord coord, int currentDepth, int maxDepth, ref List<BSHexCoord> visited)
    {
        // Comprueba si se ha alcanzado la profundidad máxima
        if (currentDepth <= maxDepth)
        {
            // Encuentra todas las celdas adyacentes
            List<BSHexCoord> neighbours = new List<BSHexCoord>();
            // Neighbours are collected before the visited check, so even a repeated cell passes
            // the walk on to its neighbours.
            grid.nhc.PopulateWithNeighbourgBubblesHexCoords(neighbours, coord, false, true);

            if (!visited.Contains(coord))
            {
                visited.Add(coord);
                ElmeNex.BubbleShooter.Bubble ball = grid.nhc.GetBubbleFromHexCoord(coord);

                if (ball != null && !ball.isDead)
                {
                    // A normal bubble is swapped for a new one using the replacement data;
                    // AditionalChecks on the new bubble then pools the old one.
                    if (ball.bData.bubbleType == BubbleType.NORMAL)
                    {
                        ElmeNex.BubbleShooter.Bubble newBall = grid.ReplaceBall(ball, ReplacementData);
                        newBall.AditionalChecks();
                    }
                    else
                    {
                        // A non-normal bubble reacts only if its id is one of those listed, by
                        // running its CustomAction with this bubble as the trigger; any other id
                        // is left alone.
                        if (ball.bubbleId == 6)
                        {
                            ball.CustomAction(this);
                        }
                        else if (ball.bubbleId == 9)
                        {
                            ball.CustomAction(this);
                        }
                        else if (ball.bubbleId == 10)
                        {
                            ball.CustomAction(this);
                        }
                        else if (ball.bubbleId == 16 || ball.bubbleId == 17 || ball.bubbleId == 18)
                        {
                            ball.CustomAction(this);
                        }
                    }
                }
            }
            // Recorre recursivamente las celdas adyacentes con profundidad incrementada
            int nextDepth = currentDepth + 1;
            for (int i = 0; i < neighbours.Count; i++)
            {
                BSHexCoord adjacentCoord = neighbours[i];
                ReplaceBallRecursive(grid, adjacentCoord, nextDepth, maxDepth, ref visited);


            }
        }
    }
}
namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Reports HiddenBubbleId as its id. On its first trigger, it replaces itself with a bubble
    /// built from that id's data.
    /// </summary>
    public class BubbleFog : ElmeNex.BubbleShooter.Bubble
    {
        public int HiddenBubbleId = -1;
        /// <summary>
        /// Makes the replacement happen at most once until Respawn clears it.
        /// </summary>
        bool replacementDid = false;
        public override int bubbleId
        {
            get
            {
                if (_bData == null)
                {
                    Debug.LogError("Bubble Data not defined in object " + name);
                }
                return HiddenBubbleId;
            }
        }
        public List<int> DoNotPropagate = new List<int>();
        /// <summary>
        /// Execute the extra functionality that this specific bubble do.
        /// </summary>
        protected Bubble DoReplaceAction(FocusData fd, TurnData td, BubbleData copyBubbleData)
        {
            // The impact event fires even when no replacement follows. Ids listed in
            // DoNotPropagate skip the swap and make the method return null. Otherwise this bubble
            // is taken out of the focus's match lists so that the old bubble is not matched, and
            // the new bubble is finalised and set to NORMAL.
            HandleImpacted();
            Bubble newBubble = null;
            if (!DoNotPropagate.Contains(copyBubbleData.id))
            {
                newBubble = hexGrid.ReplaceBall(fd, td, this, copyBubbleData);
                if (fd.bubblesToMatch.ContainsKey(this))
                {
                    BubblePosData data = fd.bubblesToMatch[this];
                    fd.bubblesToMatch.Remove(this);
                    fd.toMatch.Remove(data);
                }
                newBubble.AditionalChecks();
                newBubble.SetBubbleState(BubbleState.NORMAL);
            }
            return newBubble;
        }
        protected override void NewCollisionSystemTriggerActivated(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
            if (replacementDid)
                return;
            // While the focus has a condition and this bubble is already queued to match, the fog
            // is left in place.
            if (fd.condition != null && fd.bubblesToMatch.ContainsKey(this))
                return;
            replacementDid = true;
            // The data for the hidden id comes from main and is used as the template for the
            // replacement.
            BubbleData bubbleData = main.GetBubbleDataById(HiddenBubbleId);
            DoReplaceAction(fd, td, bubbleData);
        }
        public override void Respawn()
        {
            // Clearing the flag lets a reused fog bubble replace itself again.
            replacementDid = false;
            base.Respawn();
        }
    }
}
public class BubbleIce : SpriteChangingBubble
{

}
namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Groups bubbles: a bubble with no parentBubble is the root and holds linkedBubbles, and a
    /// child hands most calls to its parent so that the group moves, matches, changes state and
    /// pools as one.
    /// </summary>
    public class BubbleLinked : Bubble
    {
        public List<BubbleLinked> linkedBubbles = new List<BubbleLinked>();
        public BubbleLinked parentBubble;
        public bool Destroying = false;
        /// <summary>
        /// Stops the root from matching twice; it is reset when the bubble is enabled.
        /// </summary>
        bool alreadyMatched = false;
        protected override void OnEnable()
        {
            alreadyMatched = false;
            base.OnEnable();
        }
        public override void StartCollisionMove()
        {
            // A child makes its parent play the collision move instead of playing it itself.
            if (parentBubble == null)
            {
                base.StartCollisionMove();
            }
            else
            {
                parentBubble.StartCollisionMove();
            }
        }

        public override void HandleMatched()
        {
            // Children hand the match to the root. The root marks itself, fires each child's base
            // match, and then fires its own. HandleMatchedLinked skips this override, so it cannot
            // loop back to the root.
            if (parentBubble == null)
            {
                if (alreadyMatched)
                {
                    return;
                }
                alreadyMatched = true;
                foreach (var item in linkedBubbles)
                {
                    item.HandleMatchedLinked();
                }
                base.HandleMatched();
            }
            else
            {
                parentBubble.HandleMatched();
            }
        }

        public void HandleMatchedLinked()
        {
            base.HandleMatched();
        }

        public void HandleOrphanedLinked()
        {
            base.HandleOrphaned();
        }

        public override void HandleOrphaned()
        {
            // Works like matching but has no guard flag, so repeated calls fire again.
            if (parentBubble == null)
            {
                foreach (var item in linkedBubbles)
                {
                    item.HandleOrphanedLinked();
                }
                base.HandleOrphaned();
            }
            else
            {
                parentBubble.HandleOrphaned();
            }
        }

        public override void SendToPool(bool updateData, bool updateNhc)
        {
            // Only the root is pooled through the base path. Its children are removed from the
            // grid data and detached, but are not sent to the pool here.
            if (parentBubble == null)
            {
                base.SendToPool(updateData, updateNhc);

                foreach (var item in linkedBubbles)
                {
                    if (item.hexGrid != null)
                    {

                        item.hexGrid.RemoveDataFromHexGrid(item);
                        item.SetHexGrid(null);
                    }
                }
            }
            else
            {
                parentBubble.SendToPool(updateData, updateNhc);
            }
        }

        public void DoRespawn()
        {
            // Finds the cell under the bubble's current world position and pools any bubble
            // already there before taking the cell.
            var hc = hexGrid.nhc.GetHexCoordFromWorldPoint(transform.position);
            var occupant = hexGrid.nhc.GetBubbleFromHexCoord(hc);
            if (occupant != null)
            {
                occupant.SendToPool(true);
            }
            setHexCoord(hc);
            // The root sets the state on each linked bubble; a child sets its own, and its
            // override routes that to its parent.
            if (parentBubble == null)
            {
                foreach (var item in linkedBubbles)
                {
                    item.SetBubbleState(BubbleState.NORMAL);
                }
            }
            else
            {
                SetBubbleState(BubbleState.NORMAL);
            }
            // A child takes its parent's data so that the whole group reports the same bubble.
            if (parentBubble != null)
            {
                bData = parentBubble.bData;
            }
            hexGrid.nhc.AddBubble(this, newHexCoord);
        }

        public override void SetBubbleState(BubbleState s)
        {
            // The root applies the base state change to every child and then to itself; a child
            // passes the request up to its parent.
            if (parentBubble == null)
            {
                foreach (var item in linkedBubbles)
                {
                    item.CallToSetBubbleStateBase(s);
                }
                CallToSetBubbleStateBase(s);
            }
            else
            {
                parentBubble.SetBubbleState(s);
            }
        }

        public void CallToSetBubbleStateBase(BubbleState state)
        {
            base.SetBubbleState(state);
        }

        public override void SetHexGrid(HexGrid hg)
        {
            base.SetHexGrid(hg);
            // Attaching the root to a grid attaches each child and places it in its cell.
            // Detaching with null leaves the children as they are.
            if (hg != null)
            {
                foreach (var item in linkedBubbles)
                {
                    item.SetHexGrid(hg);

                    item.DoRespawn();
                }
            }
        }

        /// <summary>
        /// Empty but virtual, so that subclasses can extend it and still call base.Update.
        /// </summary>
        protected virtual void Update()
        {
        }
    }
}
namespace ElmeNex.BubbleShooter
{
    public class BubbleMimetic : ElmeNex.BubbleShooter.Bubble
    {
        bool replacementDid = false;
        public List<int> DoNotPropagate = new List<int>();
        protected Bubble DoReplaceAction(FocusData fd, TurnData td, BubbleData copyBubbleData)
        {
            Bubble newBubble = null;
            if (!DoNotPropagate.Contains(copyBubbleData.id))
            {
                newBubble = hexGrid.ReplaceBall(fd, td, this, copyBubbleData);
                if (fd.bubblesToMatch.ContainsKey(this))
                {
                    BubblePosData data = fd.bubblesToMatch[this];
                    fd.bubblesToMatch.Remove(this);
                    fd.toMatch.Remove(data);
                }
                newBubble.AditionalChecks();
                newBubble.SetBubbleState(BubbleState.NORMAL);
            }
            return newBubble;
        }
        protected override void NewCollisionSystemTriggerActivated(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
            if (replacementDid)
                return;
            if (fd.condition == null)
                return;
            replacementDid = true;
            BubbleData bubbleData = null;
            if (fd.condition != null)
            {
                bubbleData = main.GetBubbleDataById(fd.bubbleOriginId);
            }
            else
            {
                bubbleData = main.GetBubbleDataById(fd.bubbleOriginId);
            }
            DoReplaceAction(fd, td, bubbleData);
        }
        public override void Respawn()
        {
            replacementDid = false;
            base.Respawn();
        }
    }
}
namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// Maps a bubble id to the tint that BubblePaged shows when that id is chosen.
    /// </summary>
    [System.Serializable]
    public class PageData
    {
        public int BubbleId;
        public Color color = Color.white;
    }
    /// <summary>
    /// A linked group that tints itself with a randomly chosen level colour. A bullet of that
    /// colour forces the whole group to match; any other bullet makes it pick a new colour.
    /// </summary>
    public class BubblePaged : BubbleLinked
    {
        public List<PageData> MetamorphosisSetup = new List<PageData>();
        public SpriteRenderer sprite;
        public BubbleData MySelectedData;
        [System.NonSerialized]
        public Color targetColor;
        protected float currentTime;
        public float ChangeColorTime = 1f;
        /// <summary>
        /// Limits the reaction to once per shot; OnShootStart clears it whenever a bullet is fired.
        /// </summary>
        bool executed = false;
        protected override void Start()
        {
            // If the game has not started yet, picking a colour waits for the start-ready event.
            if (!main.bubbleShooterGameStarted)
            {
                main.OnBubbleGameStartReady.AddListener(OnStart);
            }
            else
            {
                OnStart();
            }
            base.Start();
        }


        void OnShootStart(NewShooter shooter, BubbleBullet bullet)
        {
            executed = false;
        }
        void SelectRandomData()
        {
            if (sprite == null)
                return;
            // Retries while the pick repeats the previous id and more than one base bubble type is
            // in the scene. With none in the scene, the current choice is kept; with exactly one,
            // a repeat is accepted.
            int oldId = MySelectedData != null ? MySelectedData.id : -1;
            BubbleData newData = MySelectedData;
            int n = main.NumBaseBubblesInScene();
            do
            {
                if (n > 0)
                {
                    newData = main.GetRandomBulletDataFromLevel(true, null);
                }
                else
                {
                    newData = null;
                }
            } while (newData != null && n > 1 && oldId == newData.id);

            if (newData != null)
            {
                MySelectedData = newData;
            }
            // Restarting currentTime makes Update fade from the current tint to the new one.
            targetColor = GetColor(MySelectedData.id);
            currentTime = 0;

        }
        protected override void OnEnable()
        {
            if (main != null)
            {
                // Subscribes to shots while enabled; OnDisable removes this listener and the start
                // listener.
                main.OnBulletShot.AddListener(OnShootStart);
            }
            base.OnEnable();

        }
        protected override void OnDisable()
        {
            if (main != null)
            {
                main.OnBulletShot.RemoveListener(OnShootStart);
                main.OnBubbleGameStartReady.RemoveListener(OnStart);
            }
            base.OnDisable();
        }

        void OnStart()
        {
            executed = false;
            SelectRandomData();
        }

        Color GetColor(int id)
        {
            // Returns the first entry with that id, or black when no entry matches.
            for (int i = 0; i < MetamorphosisSetup.Count; i++)
            {
                if (MetamorphosisSetup[i].BubbleId == id)
                {
                    return MetamorphosisSetup[i].color;
                }
            }
            return Color.black;
        }
        protected override void Update()
        {
            if (sprite != null)
            {
                // The lerp factor rises from 0 to 1 over ChangeColorTime, and each frame starts
                // from the current colour. With ChangeColorTime 1, at 0.5 s each frame covers half
                // of the remaining gap.
                var n = currentTime / ChangeColorTime;
                sprite.color = Color.Lerp(sprite.color, targetColor, n);
                currentTime += Time.deltaTime;
                // The clamp holds the factor at 1 once the fade time has passed, so the sprite
                // settles exactly on the target colour.
                currentTime = Mathf.Clamp(currentTime, 0, ChangeColorTime);
            }
            base.Update();
        }


        protected override void NewCollisionSystemPostAction(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
            base.NewCollisionSystemPostAction(fd, td, bubble, ev);
            // Reacts only to bullet foci that carry an origin id; a child hands the work to its
            // root, which is assumed to be a BubblePaged.
            if (fd.dataType == FocusDataType.BULLET && fd.bubbleOriginId != -1)
            {
                if (parentBubble == null)
                {
                    ExecuteExtraFunctionalityNew(fd, td, bubble, ev);
                }
                else
                {
                    (parentBubble as BubblePaged).ExecuteExtraFunctionalityNew(fd, td, bubble, ev);
                }
            }
        }

        public void ExecuteExtraFunctionalityNew(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
        {
            if (!executed)
            {
                // Restores a life count of 3 on the root and on each child before deciding the
                // outcome; with no children, life is left unchanged.
                for (var i = 0; i < linkedBubbles.Count; i++)
                {
                    life = 3;
                    linkedBubbles[i].life = life;
                }

                // A bullet whose id matches the chosen data forces every child and then the root
                // to match next turn, and marks the children MATCHED. It also stops listening to
                // shots, so executed stays set and no later shot reacts.
                if (fd.bubbleOriginId == MySelectedData.id)
                {
                    for (var i = 0; i < linkedBubbles.Count; i++)
                    {

                        main.turnsProvider.ForceMatchNextTurn(fd, linkedBubbles[i]);
                        linkedBubbles[i].SetBubbleState(BubbleState.MATCHED);
                    }
                    main.turnsProvider.ForceMatchNextTurn(fd, this);
                    main.OnBulletShot.RemoveListener(OnShootStart);
                }
                else
                {
                    // A bullet of any other id makes the group pick a new random colour.
                    SelectRandomData();
                }

                executed = true;
            }
        }
    }
}
