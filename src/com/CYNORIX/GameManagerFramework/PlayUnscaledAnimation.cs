using UnityEngine;

namespace com.CYNORIX.GameManagerFramework
{
    /// <summary>
    /// Drives one clip of the Animation on this GameObject by unscaled time, so it plays while the
    /// game is paused. It removes itself when a non-looping clip ends or another clip replaces it.
    /// </summary>
    public class PlayUnscaledAnimation : MonoBehaviour
    {
        private Animation anim;
        private AnimationState state;
        private string clipName;
        private float startTime;

        public void Play(AnimationClip clip)
        {
            anim = GetComponent<Animation>();
            clipName = clip.name;
            anim.Play(clipName);
            state = anim[clipName];
            // The clip does not advance by scaled time; Update sets its time.
            state.speed = 0f;
            startTime = Time.unscaledTime;
        }

        void Update()
        {
            state.time = Time.unscaledTime - startTime;
            if (!anim.IsPlaying(clipName) || (state.wrapMode != WrapMode.Loop && state.time >= state.length))
            {
                Destroy(this);
            }
        }
    }
}
