/*
 * Shows the remaining shots on a text mesh, or an infinite marker when the level has no shot
 * limit. Each game start resets the counter and, under a limit, starts a loop that runs at the end
 * of every frame. The loop fades the text towards the limit colour at or below Limit and back to
 * the normal colour above it. The number is refreshed after each shot and when a game continues.
 */
using UnityEngine;
using System.Collections;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class VisualBulletsCounter : BubbleShooterMonoBehaviour
{
	[SerializeField] protected TextMesh text;
    protected int maxBullets;
    protected int currentShootsRemaining;

    public Color NormalColor = Color.white;
    public Color LimitColor = Color.red;
    public int Limit = 5;

    /// <summary>
    /// Raised on the first end-of-frame check at or below Limit, then not again until shots rise
    /// above Limit or start, continue or disable clears the flag.
    /// </summary>
    public System.Action OnReachedLimit;
    bool reachedLimit;

	[SerializeField] protected GameObject infinite;

    protected override void OnEnable()
    {
        base.OnEnable();

        main.OnBubbleGameStartReady.AddListener(HandleOnGameStarted);
        main.OnBulletShot.AddListener(HandleOnShootStarted);
        main.OnBubbleGameContinued.AddListener(HandleOnGameContinued);
        
    }

    protected override void OnDisable()
    {

        this.reachedLimit = false;
        base.OnDisable();

        // Stopping by name works because the loop is started by the same string name.
        base.StopCoroutine("checkVisualColor");

        main.OnBubbleGameStartReady.RemoveListener(HandleOnGameStarted);
        main.OnBulletShot.RemoveListener(HandleOnShootStarted);
        main.OnBubbleGameContinued.RemoveListener(HandleOnGameContinued);
    }

    void HandleOnGameStarted()
    {
        // The counter stays over levels: each start sets it up anew, with one colour loop.
        base.StopCoroutine("checkVisualColor");
        this.reachedLimit = false;
        if (SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.hasBulletsLimitCondition)
        {
            refreshVisualBulletsCounter();
            this.infinite.SetActive(false);
            this.text.gameObject.SetActive(true);

            base.StartCoroutine("checkVisualColor");
        } else {
            this.infinite.SetActive(true);
            this.text.gameObject.SetActive(false);
        }
    }

    void HandleOnShootStarted(NewShooter nshooter, BubbleBullet bullet)
    {
        refreshVisualBulletsCounter();
    }

    /// <summary>
    /// Clearing the flag lets OnReachedLimit fire again if the continued game is still at or below
    /// Limit.
    /// </summary>
    void HandleOnGameContinued()
    {
        this.reachedLimit = false;
        refreshVisualBulletsCounter();
    }

    void refreshVisualBulletsCounter()
    {
        this.text.text = SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.shotsRemaining.ToString();
    }

	public void ForceContent(string t){
        this.text.text = t;
    }

    IEnumerator checkVisualColor()
    {
        while(true)
        {
            yield return new WaitForEndOfFrame();
            if (SingletonGameObject<BubbleShooter>.Instance.gameConditionsManager.shotsRemaining <= Limit)
            {
                if (!this.reachedLimit)
                {
                    if (this.OnReachedLimit != null)
                        this.OnReachedLimit();
                }
                    // Lerping by Time.deltaTime covers only part of the remaining gap each frame,
                    // so the colour eases over; at 60 fps each step closes about 1/60 of it.
                    text.color = Color.Lerp(text.color, LimitColor, Time.deltaTime);
                this.reachedLimit = true;
            }
            else
            {
                text.color = Color.Lerp(text.color, NormalColor, Time.deltaTime);
                this.reachedLimit = false;
            }
        }
    }
}
