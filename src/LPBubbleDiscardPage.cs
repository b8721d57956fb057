/*
 * On a match, spawns the matched effect for the bubble and has that page-bubble effect change
 * colour using this component's bubble.
 */
using ElmeNex.BubbleShooter;

public class LPBubbleDiscardPage : LPBubbleDiscard
{
    protected override void OnMatched(ElmeNex.BubbleShooter.Bubble b)
    {
        BubbleExplosionFX fx = InstantiateEffects(LPEffectEvent.MATCHED, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid);
        (fx as BubbleExplosionFXPageBubble).DoColorChange(this.bubble);
    }

}
