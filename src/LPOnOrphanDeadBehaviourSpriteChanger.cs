/*
 * Lets a ChangeSprite message swap the sprite shown by spriteRenderer.
 */
using UnityEngine;

public class LPOnOrphanDeadBehaviourSpriteChanger : OnOrphanDeadBehaviour {
   public SpriteRenderer spriteRenderer;

   public void ChangeSprite(Sprite sp)
   {
      spriteRenderer.sprite = sp;
   }
}
