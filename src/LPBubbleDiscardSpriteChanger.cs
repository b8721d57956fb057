/*
 * Sends the orphan effect the sprite currently shown by the linked sprite-changing bubble.
 */
using ElmeNex.BubbleShooter;
using UnityEngine;

public class LPBubbleDiscardSpriteChanger : LPBubbleDiscard
{
   public SpriteChangingBubble sprChangingBubble;

   protected override void OnOrphaned(Bubble b)
   {
      BubbleExplosionFX eFX =InstantiateEffects (LPEffectEvent.ORPHAN, b.bubbleId, b.bubbleState, b.bData.bubbleType, b.transform, b.OnDie, b.hexGrid);
      // Needs at least one ORPHAN entry in fxData, and only the last effect returned gets the
      // message.
      eFX.gameObject.SendMessage("ChangeSprite", sprChangingBubble.currentSprite);
   }
   
  
}
