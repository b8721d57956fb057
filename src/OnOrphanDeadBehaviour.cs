/*
 * Pooled effect for a bubble that has come loose and falls away. Awake finds or adds a dynamic
 * Rigidbody2D and takes the orphan settings from shared game data unless OrphanSetupOverride is
 * set. Start draws random X and Y factors within the Setup windows, then launches the body with
 * that velocity and gravity. Update spins it and, once it drops below a viewport height, runs
 * waitAndDeactivate, which spawns an optional explosion effect, detaches the particles, briefly
 * hides the visual and returns the object to the pool. OnEnable re-runs Start on reuse so every
 * fall is drawn anew.
 */
using UnityEngine;
using System.Collections;
using ElmeNex.BubbleShooter;

public class OnOrphanDeadBehaviour : BubbleExplosionFX
{
    [SerializeField] private BubbleExplosionFX bubbleExplosionPrefab;
    /// <summary>
    /// Called with the spawned explosion effect, and only when an explosion prefab is assigned.
    /// </summary>
    public System.Action<BubbleExplosionFX> OnDeadEffects = null;
    public int bubbleId;
    public bool OrphanSetupOverride = false;
    public OrphansSetup Setup;

    public GameObject Particles;
    /// <summary>
    /// The particles are reparented here at the end of the fall, so they outlive this object's
    /// deactivation.
    /// </summary>
    public Transform OnDettachParent; 
    protected Rigidbody2D rigid;
    protected Camera camera;
    protected float spinSpeed;
    protected bool waiting = false;
    protected bool started = false;
    public bool shouldSpin = true;
    public float spinFactor = 50f;

    protected override void Awake()
    {
        base.Awake();
        this.gameObject.SetLayerRecursively(main.VisualLayer);
        GetRigidBody();
        if (!OrphanSetupOverride)
        {
            Setup = main.bShooterData.orphanSetup;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
    }


    void GetRigidBody()
    {
        if (rigid == null)
        {
            rigid = GetComponent<Rigidbody2D>();
            if (!rigid)
            {
                rigid = gameObject.AddComponent<Rigidbody2D>();
            }
        }

        if (rigid != null)
        {
            // Switches the body to dynamic and makes the collider solid. This expects a
            // CircleCollider2D on the same object, since its property is set directly.
            rigid.isKinematic = false;
            rigid.GetComponent<CircleCollider2D>().isTrigger = false;
            rigid.WakeUp();
        }
    }

    protected override void Start()
    {

        rigid.gravityScale = Setup.GravityMultiplier;

        float randomX = 0f;
        bool conditionMet = false;
        int deadlock = 1000;

        // Rejection sampling: a draw in [randomNegativeXHighest, randomPositiveXHighest] is kept
        // only if its sign's side is enabled and it lies at least as far from zero as that side's
        // Lowest bound. For example, with the range -1..1 and randomNegativeXLowest at -0.5, a
        // draw of -0.3 is rejected and -0.7 is kept. A draw of exactly 0 is treated as positive.
        do
        {
            randomX = UnityEngine.Random.Range(Setup.randomNegativeXHighest, Setup.randomPositiveXHighest);
            if (randomX < 0f)
            {
                conditionMet = Setup.randomNegativeXEnabled ? randomX <= Setup.randomNegativeXLowest : false;
            }
            else
            {
                conditionMet = Setup.randomPositiveXEnabled ? randomX >= Setup.randomPositiveXLowest : false;
            }
            deadlock--;
        } while (!conditionMet && deadlock > 0);

        // After 1000 draws the counter is 0 and an error is logged, but the last value drawn is
        // used regardless.
        if (deadlock == 0)
        {
            Debug.LogError("DEADLOCK REACHED IN " + gameObject.name + " on assign random for X");
        }

        float randomY = 0f;
        conditionMet = false;
        deadlock = 1000;

        do
        {
            randomY = UnityEngine.Random.Range(Setup.randomNegativeYHighest, Setup.randomPositiveYHighest);
            if (randomY < 0f)
            {

                conditionMet = Setup.randomNegativeYEnabled ? randomY <= Setup.randomNegativeYLowest : false;
            }
            else
            {
                conditionMet = Setup.randomPositiveYEnabled ? randomY >= Setup.randomPositiveYLowest : false;
            }
            deadlock--;
        } while (!conditionMet && deadlock > 0);

        if (deadlock == 0)
        {
            Debug.LogError("DEADLOCK REACHED IN " + gameObject.name + " on assign random for Y");
        }

        // With LateralForce 2 and randomX -0.6, the X velocity is -1.2. spinSpeed then equals
        // -1.2, so with spinFactor 50 the body turns at -60 degrees per second and its spin
        // follows its sideways direction.
        rigid.velocity = new Vector3(Setup.LateralForce * randomX, Setup.VerticalForce * randomY);
        spinSpeed = Setup.LateralForce * randomX;
        started = true;
        base.Start();
    }

    public void Activate(bool yes)
    {
        if (Particles == null)
            return;

        // Collects every Behaviour under Particles, including those on Particles itself, and skips
        // this component.
        var behaviours = Particles.GetComponentsInChildren<Behaviour>();
        foreach (var item in behaviours)
        {
            if (item != this)
            {
                item.enabled = yes;
            }
        }
    }

    private void UpdateSpin()
    {
        transform.Rotate(0f, 0f, Time.deltaTime * this.spinSpeed * spinFactor);
    }

    protected override void OnEnable()

    {
        base.OnEnable();
        waiting = false;
        // Restores the collider and visual in case StopAllCoroutines cut waitAndDeactivate short
        // while they were disabled or hidden.
        GetComponent<Collider2D>().enabled = true;

        if (visual == null || visual.gameObject == null)
        {
            Debug.Log("ERROR");
        }

        visual.gameObject.SetActive(true);

        if (!OrphanSetupOverride)
        {
            Setup = main.bShooterData.orphanSetup;
        }
        // Start runs only on the first use, so a pooled reuse draws its fall afresh here.
        if (started)
        {
            Start();
        }
    }

    protected void Update()
    {

        if (shouldSpin)
            UpdateSpin();

        // Viewport y runs from 0 at the bottom to 1 at the top, so the default of 0.3 ends the
        // fall in the lower part of the screen. The waiting flag keeps the coroutine from starting
        // again on later frames.
        if (main.camera.WorldToViewportPoint(transform.position).y < Setup.ViewportCoordsToDestroy && !waiting)
        {
            StartCoroutine("waitAndDeactivate");
        }
    }

    protected IEnumerator waitAndDeactivate()
    {
        waiting = true;

        if (bubbleExplosionPrefab != null)
        {
            // The effect follows this transform and copies its bubble state, type and OnDie
            // callback.
            BubbleExplosionFX effect = LPEffectsPool.Instance.GetEffect(0, bubbleExplosionPrefab);
            effect.transform.SetParent(transform.parent, true);
            effect.transform.position = transform.position;

            effect.follow = true;
            effect.followed = transform;
            effect.SetBubbleState(bubbleState);
            effect.SetType(_Type);
            effect.OnDie = OnDie;

            if (OnDeadEffects != null)
            {
                OnDeadEffects(effect);
            }
        }

        if (Particles != null)
        {
            Activate(true);
            Particles.transform.SetParent(OnDettachParent, true);
        }


        // Hides the visual, waits 0.3 s, disables the collider, waits 0.3 s more, then restores
        // both so the pooled instance is ready before it is deactivated.
        visual.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(0.3f);
        visual.gameObject.SetActive(true);
        GetComponent<Collider2D>().enabled = true;

        DeactivateForPool();
    }

    public override void DeactivateForPool()
    {
        // Stopping coroutines first ends any waitAndDeactivate still running when this is called
        // directly.
        StopAllCoroutines();
        gameObject.SetActive(false);
        base.DeactivateForPool();
    }
}
