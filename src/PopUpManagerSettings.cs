using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;

public class PopUpManagerSettings : ElmeNex.BubbleShooter.PopUpsManager
{
    /// <summary>
    /// The loading pop-up is shown first. The level is loaded only once it has finished opening, so
    /// the switch is not visible.
    /// </summary>
    public void ExitApp()
    {
        SingletonGameObject<CommonFlow>.Instance.ShowPopUpGroup(CommonFlowPopUpsManager.POPUP_LOADING, OnFinishedOpeningLoading);
    }

    protected void OnFinishedOpeningLoading()
    {
        // A game the player leaves (the pause pop-up's exit) ends as destroyed by the player, so the next level starts anew.
        if (SingletonGameObject<BubbleShooter>.Instance.bubbleShooterGameStarted)
            SingletonGameObject<BubbleShooter>.Instance.DestroyCurrentGame(true);
        com.CYNORIX.GameManagerFramework.SingletonGameManager.Instance.LoadLevel("Main");
        // After starting the Main load, this queues closing of the loading pop-up.
        SingletonGameObject<CommonFlow>.Instance.popUpsMgr.CloseCurrentPopUp();
    }

    public void ToggleMusic() {
        bool isMuted = SingletonGameObject<AudioManager>.Instance.isMuteBGMusic;
        if (isMuted)
        {
            SingletonGameObject<AudioManager>.Instance.UnMuteBackgroundMusic();
            Debug.Log("Music On");
        } else {
            SingletonGameObject<AudioManager>.Instance.MuteBackgroundMusic();
            Debug.Log("Music Off");
        }
    }

    /// <summary>
    /// isMuted is true when the SFX group is muted, so a muted group gets unmuted, and the other way
    /// round.
    /// </summary>
    public void ToggleFX()
    {
        bool isMuted = SingletonGameObject<AudioManager>.Instance.isGroupMute("SFX");
        if (isMuted)
        {
            SingletonGameObject<AudioManager>.Instance.UnMuteGroup("SFX");
            Debug.Log("FX On");
        } else {
            SingletonGameObject<AudioManager>.Instance.MuteGroup("SFX");
            Debug.Log("FX Off");
        }
    }


}
