/*
 * Shows a hint object once the shooter has come in and every pop-up has closed, in either order,
 * then hides it on the first shot. With ShowWhenInactive set, the hint returns each time the game
 * reports inactivity and hides again on the next shot. Each one-time listener removes itself when
 * it fires, and OnDestroy detaches only from singletons that still exist.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

public class VisualHelpHandler : BubbleShooterMonoBehaviour
{
    public GameObject clue;
    public bool ShowWhenInactive = true;

    protected bool popupsClosed;
    protected bool gameplayReady;

    protected override void Awake()
    {
        base.Awake();

        this.gameplayReady = false;
        this.popupsClosed = false;

        main.OnShooterIn.AddListener(ShooterIn);
        SingletonGameObject<CommonFlow>.Instance.popUpsMgr.OnAllClosed += OnAllPopUpsClosed;
    }

    protected void OnAllPopUpsClosed()
    {
        SingletonGameObject<CommonFlow>.Instance.popUpsMgr.OnAllClosed -= OnAllPopUpsClosed;
        this.popupsClosed = true;
        TestShowClue();
    }

    protected void ShooterIn(NewShooter ns)
    {
        main.OnShooterIn.RemoveListener(ShooterIn);
        this.gameplayReady = true;
        TestShowClue();
    }

    /// <summary>
    /// Both flags are needed; whichever event arrives second shows the hint and starts waiting for
    /// a shot.
    /// </summary>
    protected void TestShowClue()
    {
        if (gameplayReady && popupsClosed)
        {
            main.OnBulletShot.AddListener(StopClueByShoot);
            clue.SetActive(true);
        }
    }

    protected void StopClueByShoot(NewShooter ns, BubbleBullet b)
    {
        main.OnBulletShot.RemoveListener(StopClueByShoot);
        main.OnShooterIn.RemoveListener(ShooterIn);
        SingletonGameObject<CommonFlow>.Instance.popUpsMgr.OnAllClosed -= OnAllPopUpsClosed;
        clue.SetActive(false);

        if (ShowWhenInactive)
        {
            main.OnInactive.AddListener(ShowClueInactive);
        }
    }

    /// <summary>
    /// Swaps the inactivity listener for a shot listener, and StopClueByShootAgain swaps back, so
    /// only one of the two is attached at a time in this cycle.
    /// </summary>
    protected void ShowClueInactive(){
        clue.SetActive(true);
        main.OnInactive.RemoveListener(ShowClueInactive);
        main.OnBulletShot.AddListener(StopClueByShootAgain);
    }

    protected void StopClueByShootAgain(NewShooter ns, BubbleBullet b)
    {
        clue.SetActive(false);
        main.OnInactive.AddListener(ShowClueInactive);
        main.OnBulletShot.RemoveListener(StopClueByShootAgain);
    }





    protected override void OnDestroy()
    {
        if (SingletonGameObject<BubbleShooter>.exists)
        {
            main.OnShooterIn.RemoveListener(ShooterIn);
            main.OnBulletShot.RemoveListener(StopClueByShoot);

            if (ShowWhenInactive)
            {
                main.OnInactive.RemoveListener(ShowClueInactive);
                main.OnBulletShot.RemoveListener(StopClueByShootAgain);
            }
        }
        if (SingletonGameObject<CommonFlow>.exists)
        {
            SingletonGameObject<CommonFlow>.Instance.popUpsMgr.OnAllClosed -= OnAllPopUpsClosed;
        }
        base.OnDestroy();
    }
}
