/*
 * Holds handlers that enable the button when a shooter comes in and disable it when the shooter
 * leaves, on a win, or when the game is ready to start. OnEnable and OnDisable are empty, so the
 * class itself registers none of them.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using UnityEngine.UI;

public class ButtonGameplayController : BubbleShooterMonoBehaviour
{
    public Button btn;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    private void HandleOnShooterIn(NewShooter obj)
    {
        btn.interactable = true;
    }

    private void HandleOnShooterOut(NewShooter obj)
    {
        btn.interactable = false;
    }

    private void HandleOnBubbleGameWin()
    {
        btn.interactable = false;
    }

    private void HandleOnBubbleGameStartReady()
    {
        btn.interactable = false;
    }
}
