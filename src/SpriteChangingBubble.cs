/*
 * A bubble that plays an animation chosen by its remaining lives after each hit. HitAnim pairs a
 * lives count with a clip, and Awake turns the list into a dictionary in which a later entry
 * replaces an earlier one with the same lives. Enabling or respawning plays the rewind clip to
 * reset the look. After the base collision handling, the clip mapped to the current life value
 * plays; a value with no clip leaves the current animation running.
 */
using com.CYNORIX.EditorTools;
using ElmeNex.BubbleShooter;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HitAnim
{
    public int lives;
    public AnimationClip clip;
}

public class SpriteChangingBubble : ElmeNex.BubbleShooter.Bubble
{
    [RedNull] public SpriteRenderer spriteRenderer;
    [RedNull] public Animator animator;
    [RedNull] public AnimationClip rewind;
    public List<HitAnim> animClips = new List<HitAnim>();


    protected Dictionary<int, AnimationClip> clips = new Dictionary<int, AnimationClip>();

    public Sprite currentSprite
    {
        get { return spriteRenderer.sprite;  }
    }

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        foreach(var hitAnim in animClips)
        {
            clips[hitAnim.lives] = hitAnim.clip;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Init();
    }

    public override void Respawn()
    {
        base.Respawn();
        Init();
    }

    protected virtual void Init()
    {
        Rewind();
    }

    protected void Rewind()
    {
        // Animator.Play takes a state name, so the controller needs a state named like the rewind
        // clip.
        animator.Play(this.rewind.name);
    }

    protected override void NewCollisionSystemPostAction(FocusData fd, TurnData td, Bubble bubble, BubbleAdvancedTriggered ev)
    {
        base.NewCollisionSystemPostAction(fd, td, bubble, ev);
        if (clips.ContainsKey(life))
        {
            // Played by clip name as well, so each mapped clip needs a state of the same name.
            animator.Play(this.clips[life].name);
        }
    }
}
