using UnityEngine;
using ElmeNex.BubbleShooter;

/// <summary>
/// Moves between worlds. In IDLE it listens to the current planet's named limits. Crossing one
/// swaps in the neighbouring planet through animated Prev/Next nodes, then returns to IDLE.
/// </summary>
public class PlanetNavigator : StateMachine
{
    protected enum STATES
    {
        NAVIGATING,
        IDLE
    }

    public PlanetInfo CurrentPlanet;
    public PlanetInfo NewPlanet;
    public Transform NextNode;
    public Transform PrevNode;
    private Animator PrevNodeAnimator;
    private Animator NextNodeAnimator;
    protected State NavigatingState, IdleState;

    public PlanetLimit maxLimit;
    public PlanetLimit minLimit;

    public string MaxLimitName = string.Empty;
    public string MinLimitName = string.Empty;

    void OnDestroy()
    {
        // Unsubscribing on destroy stops limits that live on planets from calling back into a
        // destroyed navigator.
        UnRegisterMaxMinCallbacks();
    }

    void UnRegisterMaxMinCallbacks()
    {
        if (maxLimit != null)
        {
            // Only OnChange is removed, while Register also adds OnNearToLimit. Re-registering in
            // IDLE therefore leaves earlier near-limit subscriptions in place.
            maxLimit.OnChange -= OnLimit;
        }

        if (minLimit != null)
        {
            minLimit.OnChange -= OnLimit;
        }
    }

    void RegisterMaxMinCallbacks()
    {
        PlanetLimit[] limits = CurrentPlanet.GetComponentsInChildren<PlanetLimit>();
        foreach (PlanetLimit limit in limits)
        {
            // Limits are matched by GameObject name, so each planet prefab must name its children
            // MaxLimitName and MinLimitName.
            if (limit.name == MaxLimitName)
            {
                maxLimit = limit;
                maxLimit.OnChange += OnLimit;
                maxLimit.OnNearToLimit += HandleOnNearToLimit;
            }
            if (limit.name == MinLimitName)
            {
                minLimit = limit;
                minLimit.OnChange += OnLimit;
                minLimit.OnNearToLimit += HandleOnNearToLimit;
            }
        }
    }

    void HandleOnNearToLimit(PlanetLimit limit, float distance)
    {
        if (CurrentPlanet != null)
        {
            TouchRotator tr = CurrentPlanet.GetComponent<TouchRotator>();

            // This acts only after release: it pushes the planet's spin away from the limit with
            // at least 0.1 speed, and cuts LimitResistence to a quarter on each call.
            if (!tr.pressed)
            {
                float absdiff = Mathf.Abs(tr.diff);
            
                //el valor minimo de giro es 0.1
                absdiff = Mathf.Max(0.1f, absdiff);
                float sign = 1f;

                if (limit == maxLimit)
                {
                    // The max limit is approached with positive spin, so it is pushed back with
                    // negative spin, and the min limit the other way.
                    sign = -1f;
                }
                else if (limit == minLimit)
                {
                    sign = 1f;
                }

                tr.diff = sign * absdiff;
                tr.LimitResistence *= 0.25f;
            }
        }
    }

    /// <summary>
    /// Callbacks are re-bound on every return to IDLE because CurrentPlanet may now be a new
    /// instance.
    /// </summary>
    void OnIdleBegin(State oldState, State newState)
    {
        UnRegisterMaxMinCallbacks();
        RegisterMaxMinCallbacks();
    }


    void OnIdleUpdate(State oldState, State newState)
    {
        
    }

    void EnableSpinTouch(bool yes, GameObject go)
    {
        if (go != null)
        {
            TouchRotator rot = go.GetComponent<TouchRotator>();
            if (rot != null)
            {
                rot.enabled = yes;
            }
        }
    }

    void OnIdleEnd(State oldState, State newState)
    {
    }

    void OnNavigatingBegin(State oldState, State newState)
    {
    }

    void OnNavigatingUpdate(State oldState, State newState)
    {
        //comprobamos que ambas animaciones han terminado y si es asi pasamos
        //al estado IDLE (resetearemos la posición en el reset del IDLE)
        if(PrevNodeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime>0.99f)
        {
            if (NextNodeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.99f)
            {
                SetState(IdleState);
            }
        }
    }
    
    void OnNavigatingEnd(State oldState, State newState)
    {
        //Pasamos la nueva escena como la actual
        Destroy(CurrentPlanet.gameObject);
        CurrentPlanet = NewPlanet;
        // The new planet is lifted out of its animated node into that node's parent, so resetting
        // the nodes to "Idle" does not move it.
        CurrentPlanet.transform.parent = CurrentPlanet.transform.parent.parent;
        NewPlanet = null;
        //Reactivamos los eventos de click para la nueva escena
        EnableSpinTouch(true, CurrentPlanet.gameObject);

        PrevNodeAnimator.Play("Idle");
        NextNodeAnimator.Play("Idle");
    }
    
    // Use this for initialization
    void Start()
    {
        //Obtenemos los animadores
        PrevNodeAnimator = PrevNode.GetComponent<Animator>();
        NextNodeAnimator = NextNode.GetComponent<Animator>();

        IdleState = AddState(STATES.IDLE, OnIdleBegin, OnIdleUpdate, OnIdleEnd);
        NavigatingState = AddState(STATES.NAVIGATING, OnNavigatingBegin, OnNavigatingUpdate, OnNavigatingEnd);
        SetState(IdleState);

    }

    void OnMaxLimitReached()
    {
        //Instanciacion de la nueva escena a la que ir en el next node
        EnableSpinTouch(false, CurrentPlanet.gameObject);
        // The new planet goes under NextNode and the old one under PrevNode, so they animate in
        // and out together.
        GameObject newScene = GameObject.Instantiate(CurrentPlanet.NextPlanet.Prefab);
        NewPlanet = newScene.GetComponent<PlanetInfo>();
        NewPlanet.name = CurrentPlanet.NextPlanet.Prefab.name;
        NewPlanet.transform.parent = NextNode.transform;
        NextNodeAnimator.Play("IN");
        //Nos metemos como hijo de la escena en la que nos metemos para que participe en la animacion
        CurrentPlanet.transform.parent = PrevNode.transform;
        CurrentPlanet.transform.localPosition = Vector3.zero;
        PrevNodeAnimator.Play("OUT");
        ExecuteChange();
    }

    private void OnMinLimitReached()
    {
        //Instanciacion de la nueva escena a la que ir en el prev node
        EnableSpinTouch(false, CurrentPlanet.gameObject);
        GameObject newScene = GameObject.Instantiate(CurrentPlanet.PrevPlanet.Prefab);
        NewPlanet = newScene.GetComponent<PlanetInfo>();
        NewPlanet.name = CurrentPlanet.PrevPlanet.Prefab.name;
        NewPlanet.transform.parent = PrevNode.transform;
        PrevNodeAnimator.Play("IN");
        //Nos metemos como hijo de la escena en la que nos metemos para que participe en la animacion
        CurrentPlanet.transform.parent = NextNode.transform;
        CurrentPlanet.transform.localPosition = Vector3.zero;
        NextNodeAnimator.Play("OUT");
        ExecuteChange();
    }

    void ExecuteChange()
    {

        NewPlanet.transform.localPosition = Vector3.zero;
        NewPlanet.transform.localRotation = Quaternion.identity;
        //Desactivamos la detección de eventos en la nueva escena
        EnableSpinTouch(false, NewPlanet.gameObject);
        //Desregistro de los eventos
        UnRegisterMaxMinCallbacks();
        // The state change is delayed 0.25 s, presumably so the IN/OUT animations have started
        // before the normalizedTime checks. During this delay the state is still IDLE, but the
        // limits are already unsubscribed.
        Invoke("ChangeToNavigating", 0.25f);
    }

    void ChangeToNavigating()
    {
        SetState(NavigatingState);
    }

    void OnLimit(PlanetLimit limit, PlanetLimit.CHANGE change, float angle)
    {
        if (currentState == IdleState)
        {
            // Only the crossing direction that points outward from the current world triggers
            // navigation. Crossings back in are ignored.
            if (limit == maxLimit && change == PlanetLimit.CHANGE.POSITIVE_TO_NEGATIVE)
            {
                OnMaxLimitReached();
            }
            else if (limit == minLimit && change == PlanetLimit.CHANGE.NEGATIVE_TO_POSITIVE)
            {
                OnMinLimitReached();
            }
        }
    }
}
