/*
 * Collects per-level statistics from the BubbleShooter events reached through main and sends the
 * end-of-level analytics once. Start subscribes to the shot, win, lose, continue, finish and
 * destroy events, and OnDisable removes them while the BubbleShooter singleton exists. Update
 * counts play time from the first shot until a win, loss or continue, and copies the score every
 * frame. SendEndAnalytic reads these fields when a finish event or a player exit arrives.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;

using ElmeNex.BubbleShooter.Internal;

public class UserGameplayStats : BubbleShooterMonoBehaviour
{

    public float gameDuration;

    public int movesUsed;

    public bool usedPowerup;

    public bool usedContinue;

    /// <summary>
    /// The first SendEndAnalytic call sets this flag, so a finish followed by an exit reports only
    /// once.
    /// </summary>
    protected bool analyticsEndSent;

    public int points;

    protected int movesRemaining;

    /// <summary>
    /// A win, loss or continue clears this flag, and nothing here sets it back, so time after a
    /// continue is not counted.
    /// </summary>
    bool countTime = true;

    protected override void Start ()
    {
        base.Start ();
        main.OnShootEnded.AddListener (HandleOnShootEnded);
        main.OnBubbleGameWin.AddListener (HandleOnBubbleGameWin);
        main.OnBubbleGameLose.AddListener (HandleOnBubbleGameLose);
        main.OnBubbleGameContinued.AddListener (HandleOnBubbleGameContinued);
        main.OnGameplayFinishEvent.AddListener (HandleOnGameplayFinishEvent);
        main.OnDestroyGameplay.AddListener (HandleOnDestroyGameplay);
    }

    void HandleOnGameplayFinishEvent (bool win, int score)
    {
        string WinLoseORExit = win ? "win" : "lose";
        SendEndAnalytic (WinLoseORExit);
    }

    void HandleOnBubbleGameContinued ()
    {
        countTime = false;
        usedContinue = true;
    }

    public void SetPowerupAsUsed ()
    {
        usedPowerup = true;
    }

    void HandleOnBubbleGameWin ()
    {
        // Records the shots left, or the remaining time on levels without a shot limit.
        // EndGameDataGameMoves reports this value on a win.
        movesRemaining = main.gameConditionsManager.shotsRemaining;
        if (!main.gameConditionsManager.hasBulletsLimitCondition) {
            movesRemaining = main.gameConditionsManager.timeRemaining;
        }
        countTime = false;
    }

    void HandleOnBubbleGameLose (GameConditionData obj)
    {
        countTime = false;
    }

    void SendEndAnalytic (string winLoseOrExit)
    {
        if (!analyticsEndSent) {
            analyticsEndSent = true;
            AnalyticsManager.EndGameDataGameDuration (winLoseOrExit, usedContinue, usedPowerup, (int)gameDuration);
            AnalyticsManager.EndGameDataGameScore (winLoseOrExit, usedContinue, usedPowerup, points);
            // Win and lose also report the moves spent, and lose sends LevelFail for the current
            // level file. Exit sends only the duration and the score.
            if (winLoseOrExit == "win") {
                AnalyticsManager.MovesSpentOnThisLevel (movesUsed, true);
                AnalyticsManager.EndGameDataGameMoves (winLoseOrExit, usedContinue, usedPowerup, movesRemaining);
            } else if (winLoseOrExit == "lose") {
                AnalyticsManager.MovesSpentOnThisLevel (movesUsed, false);

                var levelName = SingletonGameObject<BubbleShooter>.Instance.levelFileName;
                AnalyticsManager.LevelFail (levelName);
            }
        }
    }

    void HandleOnShootEnded (NewShooter ns, BShooterColliderBase c, RaycastHit2D rh)
    {
        movesUsed++;
    }

    void HandleOnDestroyGameplay (bool DestroyedByPlayer)
    {
        if (DestroyedByPlayer) {
            SendEndAnalytic ("exit");
        }
    }

    protected override void OnDisable ()
    {
        base.OnDisable ();
        if (SingletonGameObject<BubbleShooter>.exists) {
            main.OnShootEnded.RemoveListener (HandleOnShootEnded);
            main.OnBubbleGameWin.RemoveListener (HandleOnBubbleGameWin);
            main.OnBubbleGameLose.RemoveListener (HandleOnBubbleGameLose);
            main.OnBubbleGameContinued.RemoveListener (HandleOnBubbleGameContinued);
            main.OnDestroyGameplay.RemoveListener (HandleOnDestroyGameplay);
            main.OnGameplayFinishEvent.RemoveListener (HandleOnGameplayFinishEvent);
        }
    }

    void Update ()
    {
        // Timing waits for the first shot, so time before the first shot is not counted.
        if (movesUsed > 0 && countTime)
            gameDuration += Time.deltaTime;

        points = main.gameConditionsManager.score;
    }

}
