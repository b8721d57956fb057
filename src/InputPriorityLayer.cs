/*
 * Lets a UI region claim input priority while the pointer is over it or pressed on it, by raising
 * the input manager's minimum priority level to this layer's own level. Enter is skipped while any
 * popup group is open, and it leaves the level unchanged while the current shooter is aiming. On
 * exit or release it restores the previous level, consumes the pending input and starts a
 * cooldown. The doEnter and doExit flags make Enter and Exit run once per pairing, since
 * pointer-enter and pointer-down (or exit and up) can both fire. Update re-claims the level when
 * it is lost and polls for release itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;


public class InputPriorityLayer : BubbleShooterMonoBehaviour , IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler

{
    public InputPriority priority;
    protected bool doEnter = false;
    protected bool doExit = false;

    public void OnPointerEnter(PointerEventData eventData)
    {
        Enter();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Enter();
    }

    private void Enter()
    {
        // Clearing doExit re-arms Exit, so the next exit or release event can restore the level.
        doExit = false;
        if (!PopUpsOpen() && !doEnter)
        {
            // While aiming, the level is left alone, but doEnter is still set so Update can claim
            // the level once aiming stops.
            if (BubbleShooter.Instance.newShootersManager.currentShooter == null || !BubbleShooter.Instance.newShootersManager.currentShooter.aiming)
            {
                inputManager.minPriorityLevel = priority;
            }
            doEnter = true;
        }
    }

    private bool PopUpsOpen()

    {
        // Searches the scene for every PopUpsManager on each call, and Update calls it every
        // frame. It returns true as soon as one manager has a non-empty currentGroupPopUps.
        List<PopUpsManager> all = new List<PopUpsManager>(GameObject.FindObjectsOfType < PopUpsManager>());
        bool stillOpen = false;
        if (all.Count > 0)
        {
            foreach (var popUpsManager in all)
            {
                if (popUpsManager.currentGroupPopUps != null && popUpsManager.currentGroupPopUps.Count > 0)
                {
                    stillOpen = true;
                    break;
                }

            }
        }

        return stillOpen;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Exit();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Exit();
    }

    private void Exit()
    {
        if (!doExit)
        {
            // The previous level is restored only if Enter actually ran. When a popup is open, the
            // flags are still reset but the manager is left untouched.
            if (!PopUpsOpen() && doEnter)
            {
                inputManager.SetPreviousPriorityLevel();
                inputManager.ConsumeInput();
                inputManager.InputCoolDown();
            }
            doEnter = false;
            doExit = true;
        }
    }

    void Update()
    {
        if (doEnter && !PopUpsOpen() &&
            inputManager.minPriorityLevel != priority && (BubbleShooter.Instance.newShootersManager.currentShooter == null || !BubbleShooter.Instance.newShootersManager.currentShooter.aiming))
        {
            inputManager.minPriorityLevel = priority;
        }

        // On mobile a release means no touches remain; elsewhere it means left mouse button 0 went
        // up this frame.
        if (doEnter && inputManager.minPriorityLevel == priority)
        {
            bool isUp = false;
            if (Application.isMobilePlatform)
            {
                isUp = Input.touchCount == 0;
            }
            else
            {
                isUp = Input.GetMouseButtonUp(0);
            }

            if (isUp)
            {
                Exit();
            }
        }
        else
        {
            // If this layer was entered but another level is current, doEnter is dropped without
            // calling Exit, so SetPreviousPriorityLevel is not invoked for it.
            doEnter = false;
        }
    }
}
