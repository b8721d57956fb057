/*
 * An explosion effect that can tint its sprite with a paged bubble's target color.
 */
using UnityEngine;

public class BubbleExplosionFXPageBubble : BubbleExplosionFX
{
    public SpriteRenderer sprite;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public void DoColorChange(ElmeNex.BubbleShooter.Bubble b)
    {
        Debug.Log("here!");
        // b has to be a BubblePaged; any other bubble makes the cast null.
        var c = (b as ElmeNex.BubbleShooter.BubblePaged).targetColor;
        sprite.color = c;
    }
}
