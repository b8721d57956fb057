/*
 * Plays one Animator state on a UI object, repositions its transforms for the current screen
 * aspect first, and destroys the object once the state has played through. StartAnimation starts a
 * coroutine that checks at the end of each frame until layer 0 passes normalized time 1.
 * AnimationCallback then raises OnAnimationFinished once, clears its subscribers and destroys the
 * GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ElmeNex.BubbleShooter.Internal;
using UnityEngine;

public class AnimationToTarget : MonoBehaviour
{
    public Animator myAnimator;
    Coroutine myCor;
    public delegate void OnAnimationFinishedDel( AnimationToTarget anim );
    public event OnAnimationFinishedDel OnAnimationFinished;
    public string animationName = "Play";

    public List<AspectRatioData> aspectRatioData = new List<AspectRatioData>();

    public void StartAnimation()
    {
        AdjustByAspectRatio();
        myAnimator.Play( animationName );
        // Stops the checking coroutine from an earlier call, so each object fires only one
        // callback.
        if( myCor != null )
            StopCoroutine( myCor );
        
        myCor = StartCoroutine( CallbackOnAnimationFinished( AnimationCallback ) );
    }


    IEnumerator CallbackOnAnimationFinished( Action callback )
    {
        bool finish = false;
        while( !finish )
        {
            yield return new WaitForEndOfFrame();
            if( myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 )
                finish = true;
        }
        callback();
    }

    void AnimationCallback()
    {
        if( OnAnimationFinished != null )
            OnAnimationFinished( this );
        OnAnimationFinished = null;
        Destroy( gameObject );
    }
    protected void AdjustByAspectRatio()
    {

        float curAspect = CameraAspectRatioSetter.aspectRatio;

        foreach (var it in aspectRatioData)
        {
            // Ranges include both ends and are checked in list order; only the first match is
            // applied. Every listed transform must be a RectTransform, because otherwise the as
            // cast yields null and the assignment throws.
            if (curAspect >= it.minAspectRatio && curAspect <= it.maxAspectRatio)
            {
                foreach (var transformData in it.positionByTransform)
                {
                    (transformData.transform as RectTransform).anchoredPosition3D = transformData.pos;
                }

                break;
            }
        }

    }
}
