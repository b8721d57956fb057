/*
 * Flies a shot bubble in physics-step increments, sweeping a circle ahead of it with Physics2D
 * casts, reflecting off solid colliders and reporting each impact to main. The shooting coroutine
 * moves the transform once per physics step, while Update draws visualRepresentation interpolated
 * between the two latest step positions. A shot ends when the distance budget is spent, when a hit
 * or a screen exit leads to Die, or when a step still cannot finish after many recasts. Die
 * notifies listeners and main, then destroys the bullet.
 */
using System.Collections;
using UnityEngine;
using Settworks.Hexagons;
using System.Collections.Generic;
using System.Linq;

namespace ElmeNex.BubbleShooter
{
    public class BubbleBullet : BubbleShooterMonoBehaviour, IBubble
    {
        /// <summary>
        /// Total travel per shot; each physics step subtracts speed times fixedDeltaTime from it.
        /// </summary>
        public float maxBubbleShootDistance = 2000;
        public int maxBounces = 10;
        /// <summary>
        /// Radius of the circle swept by the collision casts.
        /// </summary>
        public float circleVirtualRadius = 10;
        /// <summary>
        /// Invoked by setVisible only when the visibility actually changes.
        /// </summary>
        public System.Action<BubbleBullet, bool> modifiedVisibility;
        public BSBulletEvent onDead;

        [System.NonSerialized]
        protected BubbleData _bData;

        /// <summary>
        /// Shooter that owns this bullet; Shoot sets its isShooting flag and Die clears it.
        /// </summary>
        public NewShooter nshooter;

        public bool DontDestroyIfNotExistIn;

        public BSBulletEvent BeforeBulletDie;
        public BSBulletEvent OnShoot;

        public Transform visualRepresentation;
        public bool isShooting;

        public bool maxBouncesOverride;
        protected int bounces;
        public float minSpeed = 1;
        public float maxSpeed = 1;
        protected float updatesStep;

        protected bool dead;
        public bool speedOverride;

        /// <summary>
        /// Previous and latest physics-step positions; Update interpolates between them.
        /// </summary>
        protected Vector3 cPosition = Vector3.zero;
        protected Vector3 fPosition = Vector3.zero;

        protected LayerMask raycastLM;
        protected float shootSpeed;
        /// <summary>
        /// Start time of the current step and the time rendered since then; together they give the
        /// interpolation factor.
        /// </summary>
        protected float lastFixedUpdateTime;
        protected float acumDelta;

        #region Properties
        /// <summary>
        /// Requires bData to be assigned.
        /// </summary>
        public int bubbleId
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

        public BubbleData bData
        {
            get
            {
                return _bData;
            }

            set
            {
                _bData = value;
            }
        }
        protected Vector2 _direction;
        public Vector2 direction
        {
            get
            {
                return _direction;
            }
        }

        public float bulletSpeed
        {
            get
            {
                return shootSpeed;
            }
        }
        #endregion Properties

#region private methods
        /// <summary>
        /// Each enable clears dead and collapses both interpolation points onto the current
        /// position, so nothing is drawn from stale points.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            dead = false;
            raycastLM = main.raysLayerMask;
            fPosition = transform.position;
            cPosition = transform.position;
        }

        #region Shoot
        /// <summary>
        /// A second call while a shot is running is ignored. Both interpolation points start at
        /// pos, so the first frames draw the bullet at the muzzle.
        /// </summary>
        public virtual void Shoot(Vector3 pos, Quaternion rot, float speed)
        {
            if (isShooting) return;

            isShooting = true;
            shootSpeed = speed;
            transform.position = pos;
            cPosition = pos;
            fPosition = pos;
            transform.rotation = rot;
            nshooter.isShooting = true;
            StartCoroutine(shooting());
        }

        protected virtual void Update()
        {
            if (isShooting)
            {
                acumDelta += Time.deltaTime;
                // The factor is acumDelta divided by fixedDeltaTime, clamped to 0..1. With
                // fixedDeltaTime 0.02 and 0.01 s elapsed, the bubble is drawn halfway from
                // cPosition to fPosition; if frames run past a step, it stays at fPosition.
                float factor = Mathf.InverseLerp(lastFixedUpdateTime, lastFixedUpdateTime + Time.fixedDeltaTime, lastFixedUpdateTime + acumDelta);
                visualRepresentation.transform.position = Vector3.Lerp(cPosition, fPosition, factor);
            }
        }

        /// <summary>
        /// vCollider is the last collider reflected from, cadvance is the distance left in the
        /// current step, and rh is the last hit examined, which is also passed to main when the
        /// shot ends.
        /// </summary>
        protected Collider2D vCollider;
        protected float cadvance;
        protected RaycastHit2D rh;

        protected virtual IEnumerator shooting()
        {

            float distance = maxBubbleShootDistance;
            vCollider = null;
            cPosition = transform.position;

            RaycastHit2D[] linesResult = new RaycastHit2D[16];
            int deadlock = 200;
            while (distance > 0)
            {
                deadlock--;

                lastFixedUpdateTime = Time.time;
                updatesStep = Time.fixedDeltaTime;
                // Example: speed 500 with fixedDeltaTime 0.02 gives an advance of 10, so the
                // default budget of 2000 lasts 200 steps. The budget is reduced before moving, so
                // the final step still runs in full.
                float advance = shootSpeed * updatesStep;
                distance -= advance;

                bool reached = false;
                cadvance = advance;

                int deadlock2 = 2000;
                // Each pass casts from the current position for the remaining cadvance. A
                // reflection shortens cadvance and recasts from the contact point, until the
                // step's distance is used up, the bullet dies or the budget runs out.
                do
                {
                    deadlock2--;
                    reached = false;
                    // The surface just bounced from is disabled during the cast, so the bullet,
                    // which is now touching it, does not hit it again straight away.
                    if (vCollider != null) vCollider.enabled = false;

                    int hits = Physics2D.CircleCastNonAlloc(transform.position, circleVirtualRadius, transform.up, linesResult, cadvance, raycastLM);
                    if (vCollider != null) vCollider.enabled = true;

                    bool keepGoing = true;

                    if (hits > 0)
                    {
                        alreadycollided.Clear();
                        bool rotated = false;
                        float adv = -1;
                        hitsOrdered.Clear();
                        for (int i = 0; i < hits; i++) hitsOrdered.Add(linesResult[i]);
                        // Hits are handled nearest first, so a reflection uses the first surface
                        // in the path.
                        hitsOrdered = hitsOrdered.OrderBy(o => o.distance).ToList();

                        for (int i = 0; i < hits; i++)
                        {
                            rh = hitsOrdered[i];

                            if (!alreadycollided.Contains(rh))
                            {
                                Debug.DrawLine(transform.position, transform.position + transform.up, rh.collider != null ? GizmosColors.GREEN : GizmosColors.RED);
                                // Only hits whose centroid lies within the remaining step and
                                // whose distance is above zero count; a cast that starts inside a
                                // collider reports distance 0 and is skipped.
                                if (hits > 0 && rh.collider != null && Vector3.Distance(transform.position, rh.centroid) < cadvance && rh.distance > 0)
                                {
                                    Quaternion rot = transform.rotation;
                                    bool keepGoingNow = checkBulletCollision(rh);
                                    if (!keepGoingNow) keepGoing = false;
                                    alreadycollided.Add(rh);
                                    // If the hit left the direction unchanged, the next hit is
                                    // checked; a reflection ends the scan so that the path is
                                    // recast along the new direction.
                                    if (rot.x == transform.rotation.x && rot.y == transform.rotation.y && rot.z == transform.rotation.z) continue;
                                    rotated = true;
                                    adv = rh.distance;
                                    break;
                                }
                            }
                        }

                        // With no reflection the bullet moves the whole remaining step. After a
                        // reflection the loop repeats, and when a hit stops the bullet without
                        // killing it, nothing moves and the loop recasts.
                        if (keepGoing && !dead)
                        {
                            if (rotated)
                            {
                            }
                            else
                            {
                                transform.position += transform.up * cadvance;
                                cadvance = 0;
                                reached = true;
                            }
                        }
                    }
                    else
                    {
                        transform.position += transform.up * cadvance;
                        cadvance = 0;
                        reached = true;
                    }

                    // deadlock2 limits the recasts to 2000 passes per step; when it runs out, the
                    // conditions are checked, main is told the shot ended and the bullet dies.
                    if(deadlock2 == 2)
                    {
                        Debug.Log("getting closer");
                    }
                    if(deadlock2 <= 0)
                    {
                        Debug.Log("ACA!");
                        gameConditionsManager.CheckPreconditions();
                        gameConditionsManager.CheckPostConditions();
                        main.HandleShootEnded(nshooter, null, rh);
                        Die();
                        yield return null;
                    }
                } while (!reached && distance > 0 && !dead);

                // Shifts the interpolation window so the previous latest position becomes the
                // start and the new transform position becomes the end.
                cPosition = fPosition;
                fPosition = transform.position;
                acumDelta = 0;
                _direction = transform.up;
                // The viewport rect spans -0.05 to 1.05 on both axes, a 5% margin past each edge:
                // a viewport x of 1.04 keeps flying, while 1.06 is destroyed. exitedScreen is set
                // before Die, so DieWhileShooting reports the shot end.
                if (nshooter.onExitScreenAction == BSShooterExitScreenAction.DESTROY)
                {
                    vp = new Rect(-0.05f, -0.05f, 1.1f, 1.1f);
                    viewportPoint = main.camera.WorldToViewportPoint(transform.position);
                    if (!vp.Contains(viewportPoint)){
                        ExitScreenDestroy();
                        gameConditionsManager.CheckPreconditions();
                        gameConditionsManager.CheckPostConditions();
                        Die();
                    }
                }

                if (deadlock <= 0)
                {
                    Debug.Log("ACA!");
                }
                // Steps are timed to physics updates, matching the fixedDeltaTime used for the
                // advance and the interpolation.
                yield return new WaitForFixedUpdate();
            }

            ClearProtectedVars();
        }

        public bool exitedScreen;
        protected Rect vp;
        protected Vector3 viewportPoint;

        public virtual void ExitScreenDestroy()
        {
            exitedScreen = true;
            main.HandleBulletExitScreen(this);
        }

        protected void ClearProtectedVars()
        {
            vCollider = null;
            cadvance = 0;
        }
        /// <summary>
        /// For a solid collider, the distance to the hit centroid is removed from the step, the
        /// direction is mirrored about the surface normal and the bullet jumps to the centroid.
        /// Every hit, solid or not, is then reported through BubbleHit. Returns true only for solid
        /// colliders; a bullet that died during the hit stops its coroutine here.
        /// </summary>
        protected virtual bool checkBulletCollision(RaycastHit2D rh)
        {
            bool keepGoing = false;
            BShooterColliderBase bShooterCol = rh.collider.GetComponent<BShooterColliderBase>();
            if (bShooterCol != null && bShooterCol.IsSolidToBullet)
            {
                cadvance -= Vector3.Distance(rh.centroid, transform.position);
                Vector3 fpos = rh.centroid;
                transform.up = Vector3.Reflect(transform.up, rh.normal);
                transform.position = fpos;
                vCollider = rh.collider;
                keepGoing = true;
            }
            BubbleHit(rh);

            if (dead)
            {
                isShooting = false;
                StopAllCoroutines();
                ClearProtectedVars();
            }

            return keepGoing;
        }

        /// <summary>
        /// HandleBulletImpact runs for every hit on a BShooterColliderBase. Colliders whose
        /// TriggerTurnProccess is true, such as sticky walls, then go through main.CollidedBullet,
        /// and the others get CollidedWithBulletNoTurn. Colliders without that component are
        /// ignored.
        /// </summary>
        protected virtual void BubbleHit(RaycastHit2D rh)
        {
            BShooterColliderBase bShooterCol = rh.collider.GetComponent<BShooterColliderBase>();
            if (bShooterCol != null)
            {
                main.HandleBulletImpact(nshooter, bShooterCol, rh);
                if (bShooterCol.TriggerTurnProccess)
                {
                    main.CollidedBullet(this, bShooterCol, rh);
                }
                else if (bShooterCol != null)
                {
                    bShooterCol.CollidedWithBulletNoTurn(this, rh);
                }
            }
        }

        /// <summary>
        /// DieWhileShooting runs before dead is set, because it checks !dead. Listeners are invoked
        /// before they are cleared, and the GameObject is destroyed last.
        /// </summary>
        public virtual void Die()
        {
            nshooter.isShooting = false;
            DieWhileShooting();
            RaiseBeforeBulletDie();
            dead = true;
            onDead.Invoke(this);
            main.HandleBulletDestroyed(this);
            StopAllCoroutines();
            onDead.RemoveAllListeners();
            BeforeBulletDie.RemoveAllListeners();
            OnShoot.RemoveAllListeners();
            Destroy(gameObject);
        }
        #endregion Shoot
        /// <summary>
        /// Reports the shot end only for a bullet that is still alive and shooting and has left the
        /// screen.
        /// </summary>
        protected virtual void DieWhileShooting()
        {
            if (!dead && isShooting && exitedScreen)
            {
                main.HandleShootEnded(nshooter, null, rh);
            }
        }

#endregion private methods
        public void RaiseBeforeBulletDie()
        {
            BeforeBulletDie.Invoke(this);
        }

        #region raycast destroy game

        /// <summary>
        /// Stops the flight coroutine before the base handling; the level's DestroyCurrentGame
        /// broadcasts this method by name.
        /// </summary>
        public override void PrepareForDestroyCurrentGame()
        {
            StopAllCoroutines();
            base.PrepareForDestroyCurrentGame();
        }
        #endregion raycast destroy game

        /// <summary>
        /// Reused by every cast pass and cleared at the start of each pass that has hits.
        /// </summary>
        protected List<RaycastHit2D> hitsOrdered = new List<RaycastHit2D>();
        protected List<RaycastHit2D> alreadycollided = new List<RaycastHit2D>();

        #region IBubble Methods
        /// <summary>
        /// Also sets both interpolation points, so Update does not lerp from an old position.
        /// </summary>
        public void setPosition(Vector3 pos)
        {
            transform.position = pos;
            visualRepresentation.transform.position = pos;
            cPosition = pos;
            fPosition = pos;
        }

        /// <summary>
        /// Toggles the visual and notifies listeners only when the state actually changes.
        /// </summary>
        public void setVisible(bool value)
        {
            if(visualRepresentation.gameObject.activeSelf != value)
            {
                visualRepresentation.gameObject.SetActive(value);
                if (modifiedVisibility != null)
                {
                    modifiedVisibility(this, value);
                }
            }
        }

        public virtual void DoOnSpawn()
        {

        }
        #endregion IBubble Methods
    }
}
