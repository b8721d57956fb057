/*
 * Scene controller that ties popup UI to BubbleShooter game events. Init subscribes the handlers
 * and sets the START_GAME state. Popup buttons are disabled when the game is start-ready and on a
 * win or loss. They are enabled again when a shooter first comes in or when the game continues or
 * begins initializing. A win waits for the IntroBubblesEffects win party to end before showing the
 * won popup, and a loss shows the add-movements popup after LosePopUpDelay; OnDisable unsubscribes
 * everything while BubbleShooter exists.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine.UI;


public class GamePlayScene : TLPScene
{


	public FreeStarsTarget uiStarsTarget;

    /// <summary>
    /// Seconds that Invoke waits after a loss before LoseDelayed shows the popup.
    /// </summary>
    public float LosePopUpDelay = 0.333f;
    public float  WinPopUpDelay = 0.2f;

    override public void Init() {

		BubbleShooter.Instance.OnBubbleGameStartReady.AddListener(OnFinishStartBubbleShooter);

        BubbleShooter.Instance.OnBubbleGameContinued.AddListener(HandleOnBubbleGameContinued);
        // One handler serves both the continue and the initialization-start events: it re-enables
        // the popup buttons.
        BubbleShooter.Instance.OnBubbleGameInitializationStart.AddListener(HandleOnBubbleGameContinued);
        
        // This runs before the shooter-in, finish, win and lose listeners are added, so any of
        // those events raised during this call are not received here.
        BubbleShooter.Instance.SetState(BubbleShooter.STATE.START_GAME);
        BubbleShooter.Instance.OnShooterIn.AddListener(HandleOnShooterIn);

        BubbleShooter.Instance.OnGameplayFinishEvent.AddListener(HandleOnBubbleGamePlayFinished);

        BubbleShooter.Instance.OnBubbleGameWin.AddListener(OnWin);

        BubbleShooter.Instance.OnBubbleGameLose.AddListener(OnLose);

        com.CYNORIX.GameManagerFramework.SingletonGameObject<LPEffectsPool>.Instance.Call();
        base.Init();

	}

    private void HandleOnBubbleGameContinued()
    {
        ActivateUI(true);
    }
    /// <summary>
    /// Frees assets with no remaining references, then sets the START_GAME state again.
    /// </summary>
    protected void Star()
    {
		Resources.UnloadUnusedAssets();
        BubbleShooter.Instance.SetState(BubbleShooter.STATE.START_GAME);
		
    }

	protected override void OnEnable()
	{
		base.OnEnable ();
	}


	protected override void OnDisable()
	{

		// Unsubscribing is skipped when the BubbleShooter singleton is gone, since there is
		// nothing left to remove listeners from.
		if (BubbleShooter.exists)
		{
            BubbleShooter.Instance.OnBubbleGameWin.RemoveListener(OnWin);
            BubbleShooter.Instance.OnBubbleGameLose.RemoveListener(OnLose);
            BubbleShooter.Instance.OnBubbleGameStartReady.RemoveListener(OnFinishStartBubbleShooter);
            BubbleShooter.Instance.OnBubbleGameContinued.RemoveListener(HandleOnBubbleGameContinued);
            BubbleShooter.Instance.OnBubbleGameInitializationStart.RemoveListener(HandleOnBubbleGameContinued);

            BubbleShooter.Instance.OnShooterIn.RemoveListener(HandleOnShooterIn);
            BubbleShooter.Instance.OnGameplayFinishEvent.RemoveListener(HandleOnBubbleGamePlayFinished);
            IntroBubblesEffects introBubbles = BubbleShooter.Instance.GetComponentInChildren<IntroBubblesEffects>();
            // WinDelayed can still be subscribed if the scene is disabled before the win party
            // ends.
            if (introBubbles != null) introBubbles.OnEndWinParty -= WinDelayed;

        }

        base.OnDisable();
	}


    /// <summary>
    /// Sets interactable on every Button under the first ClosablePopsUpMgr found among the
    /// children; with no such child nothing changes.
    /// </summary>
    private void ActivateUI(bool yes)
    {
        ClosablePopsUpMgr popUps = GetComponentInChildren<ClosablePopsUpMgr>();
        if (popUps != null)
        {
            Button[] butts = popUps.GetComponentsInChildren<Button>();
            foreach (Button b in butts)
            {
                b.interactable = yes;
            }
        }
    }

    protected void OnWin()
    {
        ActivateUI(false);
        IntroBubblesEffects introBubbles = SingletonGameObject<BubbleShooter>.Instance.gameObject.GetComponentInChildren<IntroBubblesEffects>();
        // The win pop-up is shown when the win party of IntroBubblesEffects (found under
        // BubbleShooter) ends: the shots left are scored and the score saved by then.
        if (introBubbles != null)
        {
            introBubbles.OnEndWinParty += WinDelayed;
        }
    }

    private void WinDelayed()
    {
        // Unsubscribes itself first so a later win party cannot show the popup a second time.
        SingletonGameObject<BubbleShooter>.Instance.GetComponentInChildren<IntroBubblesEffects>().OnEndWinParty -= WinDelayed;
        SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_YOU_WON);
        // Invoke finds the method by its name string, so renaming playYouWonAudio breaks this call
        // without a compile error.
        Invoke("playYouWonAudio", 1.5f);
    }

    private void playYouWonAudio()
    {
        PlayAudio("vo_youwon");
    }

    protected void OnLose(GameConditionData conditionFired)
    {
        ActivateUI(false);
        // The condition that caused the loss is stored before the popup is shown, so it is already
        // set when the popup appears.
        SingletonGameObject<CommonFlow>.Instance.loseCondition = conditionFired;
        // Name-based Invoke as well: LoseDelayed must keep this exact name.
        Invoke("LoseDelayed", this.LosePopUpDelay);
    }

    private void LoseDelayed() 
    {
        SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_ADD_MOVEMENTS);
    }

    public void OnFinishStartBubbleShooter()
    {

        // Removes itself, so only the first start-ready event disables the buttons.
        BubbleShooter.Instance.OnBubbleGameStartReady.RemoveListener(OnFinishStartBubbleShooter);

        ActivateUI(false);
    }
    private void HandleOnShooterIn(NewShooter shooter)
    {
        // One-shot: only the first shooter entry re-enables the buttons.
        BubbleShooter.Instance.OnShooterIn.RemoveListener(HandleOnShooterIn);

        ActivateUI(true);
      
    }
    private void HandleOnBubbleGamePlayFinished(bool won, int score)
    {
        // Runs on every gameplay finish, win or lose; won and score are not read.
        PlayerPrefs.DeleteKey("SHOWN_VIDEO_FIRST_TIME");
    }
}
