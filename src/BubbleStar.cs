/*
 * A star bubble that frees itself once no neighbouring bubble is in the ORPHAN state. After each
 * out-of-turn destruction and each depletion of focus data, it scans its hex neighbours. If none
 * of them is an orphan, it unsubscribes and destroys itself through DestroyedByRotatingNew. When a
 * collision trigger hits it, the same scan runs but skips orphans already queued for matching. If
 * that scan finds it free, it becomes a normal orphan and forces a match on the next turn.
 */
using UnityEngine;
using System.Collections.Generic;
using Settworks.Hexagons;
using ElmeNex.BubbleShooter;

public class BubbleStar : Bubble
{
    protected override void OnEnable()
    {
        base.OnEnable();
        main.OnBubbleDestroyedOutOfTurn.AddListener(HandleBubbleDestroyedOutOfTurn);
        main.OnFocusDatasDepleted.AddListener(HandleFocusDatasDepleted);
    }

    protected override void OnDisable()
    {
        main.OnBubbleDestroyedOutOfTurn.RemoveListener(HandleBubbleDestroyedOutOfTurn);
        main.OnFocusDatasDepleted.RemoveListener(HandleFocusDatasDepleted);
        base.OnDisable();
    }

    protected void HandleFocusDatasDepleted(bool v)
    {
        FreeIfNoOrphanNeighbour();
    }

    protected void HandleBubbleDestroyedOutOfTurn(HexGrid hg, int bId)
    {
        FreeIfNoOrphanNeighbour();
    }

    protected void FreeIfNoOrphanNeighbour()
    {
        // An empty cell (null bubble) does not block freeing.
        IEnumerator<BSHexCoord> bse = newHexCoord.Neighbors().GetEnumerator();
        Bubble b = null;
        bool foundFree = true;
        while (bse.MoveNext())
        {
            b = hexGrid.nhc.GetBubbleFromHexCoord(bse.Current);
            if (b != null && b.bubbleState == BubbleState.ORPHAN)
            {
                foundFree = false;
                break;
            }
        }
        if (foundFree)
        {
            // Unsubscribes before destroying, so later events no longer run this check on the
            // freed star.
            main.OnBubbleDestroyedOutOfTurn.RemoveListener(HandleBubbleDestroyedOutOfTurn);
            main.OnFocusDatasDepleted.RemoveListener(HandleFocusDatasDepleted);
            DestroyedByRotatingNew(hexGrid);
        }
    }

    protected override void NewCollisionSystemTriggerActivated(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
    {
        base.NewCollisionSystemTriggerActivated(fd, td, bubble, ev);

        IEnumerator<BSHexCoord> bse = newHexCoord.Neighbors().GetEnumerator();
        Bubble b = null;
        bool foundFree = true;

        while (bse.MoveNext())
        {
            b = hexGrid.nhc.GetBubbleFromHexCoord(bse.Current);
            // Orphans already in fd.bubblesToMatch are about to be removed, so they do not hold
            // the star.
            if (b != null && b.bubbleState == BubbleState.ORPHAN && !fd.bubblesToMatch.ContainsKey(b))
            {
                foundFree = false;
                break;
            }
        }
        if (foundFree)
        {
            setHexCoordType(BSHexCoordType.NORMAL);
            SetBubbleState(BubbleState.ORPHAN);
            main.turnsProvider.ForceMatchNextTurn(fd, this);
        }
    }
}
