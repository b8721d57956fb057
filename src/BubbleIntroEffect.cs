/*
 * Grows a bubble from zero scale as an intro. OnEnable hides the bubble, and Begin arms the effect
 * with a random delay taken from the manager. Once the bubble's viewport height reaches minRange,
 * or its grid is a HexGridRotator, the scale runs from 0 to 1 over animDuration after that delay,
 * and then the component removes itself.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;

public class BubbleIntroEffect : BubbleShooterMonoBehaviour
{
    public IntroBubblesEffects introBubblesEffects;

    protected Bubble bubble;
    protected bool doingAnim;
    protected float timeAnim;

    protected float t;

    [SerializeField]
    protected bool started;

    protected override void OnEnable()
    {
        base.OnEnable();

        bubble = GetComponent<Bubble>();
        bubble.transform.localScale = Vector3.zero;
    }

    public void Begin(IntroBubblesEffects mgr)
    {
        introBubblesEffects = mgr;
        // Random start delay per bubble, between timeOffsetMin and timeOffsetMax.
        t = Random.Range(introBubblesEffects.timeOffsetMin, introBubblesEffects.timeOffsetMax);
        started = true;
    }

    void Update()
    {
        if (started)
        {
            Vector3 viewp = main.camera.WorldToViewportPoint(bubble.transform.position);
            var doAnim = viewp.y >= introBubblesEffects.minRange || bubble.hexGrid is HexGridRotator;
            if (doAnim && !doingAnim)
            {
                doingAnim = true;
                // Start time. If Time.time is 10, t is 0.3 and animDuration is 0.5, the scale
                // stays at 0 until 10.3, reaches 0.5 at 10.55 and is 1 from 10.8.
                timeAnim = Time.time + t;
            }
            else if (doingAnim)
            {
                var elapsed = Time.time >= timeAnim + introBubblesEffects.animDuration;
                if (elapsed)
                {
                    bubble.transform.localScale = Vector3.one;
                    started = false;
                    // Destroys only this component and leaves the bubble in place at full scale.
                    Destroy(this);
                }
                else
                {
                    float proc = Mathf.InverseLerp(timeAnim, timeAnim + introBubblesEffects.animDuration, Time.time);
                    bubble.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, proc);
                }
            }
            else
            {
                // A bubble still below minRange is held invisible.
                bubble.transform.localScale = Vector3.zero;
            }
        }
    }

    protected override void OnDisable()
    {
        Destroy(this);
        base.OnDisable();
    }
}
