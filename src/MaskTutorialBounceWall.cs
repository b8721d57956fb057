/*
 * Guides a bank shot off the wall. When opened, it can load the bullet with the colour of a chosen
 * grid bubble, then aims the current shooter at lookPoint. It re-aims there every frame and
 * physics step, and fires there when the player taps.
 */
using UnityEngine;
using ElmeNex.BubbleShooter;
using Settworks.Hexagons;

public class MaskTutorialBounceWall : MaskTutorialPopUpLayer {

    public Vector3 lookPoint;

    public bool doReplaceBubble;
    public int hexGridIndex;
    public BSHexCoord bubbleCoord;

    public override void OnOpened(PopUpGroupAsset asset)
    {
        base.OnOpened(asset);

        NewShooter ns = this.newShootersManager.currentShooter;

        if (doReplaceBubble)
        {
            HexGrid g = this.level.hexGrids[hexGridIndex];
            Bubble b = g.nhc.GetBubbleFromHexCoord(bubbleCoord);

            NewBulletsProvider p = ns.bulletsProvider;
            // The chosen id is queued first and the bullet swapped only when the loaded bubble
            // differs, so a matching bullet is left alone.
            if (ns.selectedBubble.bubbleId != b.bubbleId ) {
                p.addFirst(b.bubbleId);
                ns.ReplaceCurrentBullet();
            }
        }

        ns.SetTouchHemisfere(lookPoint);
        ns.LookDirectlyAt(lookPoint);
    }

    public override void DoTutorialTapAction()
    {
        newShootersManager.ForceCurrentShooterShoot(lookPoint);
        BtnClose();
    }

    void Update()
    {
        this.newShootersManager.currentShooter.LookDirectlyAt(lookPoint);
    }

    void FixedUpdate()
    {
        this.newShootersManager.currentShooter.LookDirectlyAt(lookPoint);
    }
}
