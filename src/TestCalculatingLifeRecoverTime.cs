/*
 * Debug timer that counts down until all lost lives should be back and pauses the editor when it
 * reaches zero.
 */
using UnityEngine;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

public class TestCalculatingLifeRecoverTime : MonoBehaviour
{
    [SerializeField]
    protected float countDown;
    protected bool mustCountDown;

    public void StartEstimation(float inTime, float remainingTime){
        int lives = AppData.maxLives - SingletonGameObject<PersistentDataSystem>.Instance.GetLives();

        // The next life needs remainingTime, and each further missing life a full inTime: 3
        // missing, 60 s each, 20 s left gives 20 + 60*2 = 140 s.
        this.countDown = remainingTime + (inTime * (lives - 1));
        mustCountDown = true;
    }


    void Update(){
        if (mustCountDown){
            // Unscaled time keeps the count running at real speed whatever the time scale.
            countDown -= Time.unscaledDeltaTime;
            if (countDown <= 0)
            {
                countDown = 0;
                mustCountDown = false;
                Debug.Break();
            }
        }
    }


}
