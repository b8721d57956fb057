/*
 * Pop-up manager that subscribes to the bubble game's win and lose events and only logs them.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class PopUpManagerWinLose : PopUpsManager
{
    /// <summary>
    /// Subscribes before base.Awake, so the game singleton must be reachable this early.
    /// </summary>
    protected override void Awake()
    {
        SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameWin.AddListener(HandleOnBubbleGameWin);
        SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameLose.AddListener(HandleOnBubbleGameLose);
        base.Awake();
    }

    protected override void OnDestroy()
    {
        // Unsubscribes only while the game singleton still exists.
        if (SingletonGameObject<BubbleShooter>.exists)
        {
            SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameWin.RemoveListener(HandleOnBubbleGameWin);
            SingletonGameObject<BubbleShooter>.Instance.OnBubbleGameLose.RemoveListener(HandleOnBubbleGameLose);
        }
        base.OnDestroy();
    }

    void HandleOnBubbleGameLose(GameConditionData conditionFired)
    {
        Debug.Log("Lose");
    }

    void HandleOnBubbleGameWin()
    {
        Debug.Log("Win");
    }
}
