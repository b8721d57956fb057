/*
 * Plays the in clip and then the out clip on a legacy Animation, and destroys the whole GameObject
 * when both have finished.
 */
using System.Collections;
using System.Collections.Generic;
using ElmeNex.BubbleShooter;
using UnityEngine;
using UnityEngine.UI;

public class ComboWorldHandler : BubbleShooterMonoBehaviour
{
    public Animation anim;
    public AnimationClip inClip;
    public AnimationClip outClip;

    public virtual void Play()
    {
        DebugColor.Log("TAVI!!", "magenta");
        StartCoroutine(proccess());
        anim.Play(inClip.name);
    }

    protected IEnumerator proccess()
    {
        anim.Play(inClip.name);
        do
        {
            // Yields at least one frame before each isPlaying check, so the clip that was just
            // started counts as playing.
            yield return new WaitForEndOfFrame();
        } while (anim.isPlaying);

        anim.Play(outClip.name);

        do
        {
            yield return new WaitForEndOfFrame();
        } while (anim.isPlaying);

        Destroy(gameObject);
    }
}
