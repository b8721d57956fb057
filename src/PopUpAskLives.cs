/*
 * Logs a request for lives and then closes the popup through BtnClose.
 */
using UnityEngine;
using ElmeNex;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;

using UnityEngine.UI;

public class PopUpAskLives : PopUpLayer
{
    public void AskForLivesFB()
    {
        Debug.Log("FB.Ask for lives");

        BtnClose();
    }
}
