/*
 * Title menu scene. Start plays the buttons' show animation, and Play opens the loading popup and
 * loads the world map level once that popup is open. The unlock and clear buttons call
 * PersistentDataSystem, and Escape opens the exit popup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElmeNex.BubbleShooter.Internal;
using ElmeNex.BubbleShooter;

public class MainScene : TLPScene 
{
	public Animator buttonsAnimator;

    protected override void Start()
    {
        base.Start();
		ActivateSceneButtons();
    }

	void ActivateSceneButtons(){
		buttonsAnimator.Play("UI_Show 1");
	}

    public void ClickedPlay()
	{
		// The level load is passed as a callback, so it starts only after the loading popup has
		// finished opening.
		SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_LOADING,OnFinishedOpeningLoading);
    }

    public void ClickedUnlock()
    {
        PersistentDataSystem persistent = SingletonGameObject<PersistentDataSystem>.Instance;
        persistent.metodoChorraParaUnlockButton("Level_49");
    }

    public void ClickedClear()
    {
        PersistentDataSystem persistent = SingletonGameObject<PersistentDataSystem>.Instance;
        persistent.clearLevelProgressInfo();
    }

	protected void  OnFinishedOpeningLoading()
	{
		com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.LoadLevel("worldscroll 1");
	}

	IEnumerator WaitForPersistentDataSystem(){
		// Waits at least one frame, then keeps waiting each frame while remote storage is still
		// loading, and only then loads the map.
		do
		{
			yield return new WaitForEndOfFrame();
		}
		while (SingletonGameObject<PersistentDataSystem>.Instance.remoteStorageState == RemoteStorageState.Loading);

		com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.LoadLevel("worldscroll 1");
	}


	protected override void AnalyticsOnEnable()
	{
		AnalyticsManager.LevelStarted("Menu_Title");
	}

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.Log("============");
            SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup(CommonFlowPopUpsManager.MASK_TUTORIAL_EXIT_GAME);
        }
    }
}
