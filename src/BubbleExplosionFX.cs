/*
 * A pooled effect that plays one Animator state, fires its death callback partway through, then
 * switches itself off for reuse. OnEnable starts the animate coroutine when an Animator is
 * present, and otherwise raises the death callback at once. IMPACT effects also listen to
 * main.OnShootEnded, so the end of the shot cuts the effect short. Both ways out go through
 * EndEffect: it stops the coroutine, runs the BeforeSendToPool hook, then deactivates and
 * unparents the object. While follow is set, Update keeps the effect on the followed transform.
 */
using System.Collections;
using UnityEngine.Events;
using UnityEngine;
using ElmeNex.BubbleShooter;

public class BubbleExplosionFX : BubbleShooterMonoBehaviour, IDie
{
    protected BubbleType _Type;

    BubbleType IDie.GetType()
    {
        return _Type;
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public void SetType(BubbleType type)
    {
        _Type = type;
    }

    private BubbleState _bubbleState;

    public BubbleState bubbleState
    {
        get { return _bubbleState; }
    }

    /// <summary>
    /// Public backing field for OnDie; RaiseDie clears it after each call.
    /// </summary>
    public OnDieCallback _OnDie;
    public OnDieCallback OnDie
    {
        get { return _OnDie; }
        set { _OnDie = value; }
    }

    public virtual void SetBubbleState(BubbleState s)
    {
        _bubbleState = s;
    }

    /// <summary>
    /// Only IMPACT changes behaviour here, by tying the effect's lifetime to the current shot.
    /// </summary>
    public LPEffectEvent destroy;

    public Transform visual;

    public bool follow;

    public Transform followed;

    protected override void OnEnable()
    {
        anim = GetComponent<Animator>();
        base.OnEnable();
        if (anim != null)
        {
            StartCoroutine("animate");
        }
        else
        {
            RaiseDie();
        }
        // IMPACT effects stay alive until the current shot ends, then end early through
        // HandleOnShootEnded.
        switch (destroy)
        {
            case LPEffectEvent.IMPACT:
                AddCustomEvents();
                break;
        }
    }

    private void RaiseDie()
    {
        // OnDie is cleared after it fires, so a stale callback never fires when the pooled instance
        // is reused.
        if (CallEvent && OnDie != null)
        {
            OnDie(this);
        }
        OnDie = null;
    }

    protected virtual void HandleOnShootEnded(NewShooter ns, BShooterColliderBase c, RaycastHit2D rh)
    {
        RemoveCustomEvents();
        EndEffect();
    }

    protected Animator anim;

    public string state;

    /// <summary>
    /// Fraction of the state's play time (0 to 1) after which OnDie fires. With 0.1 it fires once a
    /// tenth of the clip has played.
    /// </summary>
    public float DieNormalizedTimming = 0.1f;

    protected IEnumerator animate()
    {
        anim.Play(state);
        var playing = true;
        // Waits one frame so that the state info read below reflects the Play call.
        yield return new WaitForEndOfFrame();
        do
        {
            var asi = anim.GetCurrentAnimatorStateInfo(0);
            // RaiseDie clears OnDie, so the null check makes the callback fire at most once per
            // play.
            if (asi.normalizedTime > DieNormalizedTimming && OnDie != null)
            {
                RaiseDie();
            }
            // The loop ends when another state takes over or the clip reaches 1, so a looping
            // state also ends after its first pass.
            playing = asi.IsName(state) && asi.normalizedTime < 1;
            yield return new WaitForEndOfFrame();
        } while (playing);
        EndEffect();
    }

    protected virtual void EndEffect()
    {
        EndAnimatedSequences();
        BeforeSendToPool();
        DeactivateForPool();
    }

    protected virtual void EndAnimatedSequences()
    {
        StopCoroutine("animate");
    }

    protected virtual void BeforeSendToPool()
    {
    }

    public virtual void DeactivateForPool()
    {
        gameObject.SetActive(false);
        // Unparenting keeps the inactive instance from moving or being destroyed with its former
        // parent.
        transform.parent = null;
    }

    protected virtual void Update()
    {
        if (follow && followed != null)
        {
            transform.position = followed.position;
        }
    }

    protected override void OnDisable()
    {
        // A disabled instance keeps no running coroutine and no shot-ended listener, so it gets no
        // callbacks while it waits in the pool. Removing a listener that was never added does
        // nothing.
        StopCoroutine("animate");
        RemoveCustomEvents();
        base.OnDisable();
    }

    /// <summary>
    /// True by default, so the effect reports the death it stands for (the "+points" show then).
    /// </summary>
    protected virtual bool CallEvent
    {
        get { return true; }
    }

    protected virtual void RemoveCustomEvents()
    {
        main.OnShootEnded.RemoveListener(HandleOnShootEnded);
    }

    protected virtual void AddCustomEvents()
    {
        main.OnShootEnded.AddListener(HandleOnShootEnded);
    }
}
