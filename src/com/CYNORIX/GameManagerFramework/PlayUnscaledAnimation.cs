using UnityEngine;

namespace com.CYNORIX.GameManagerFramework
{
    /// <summary>
    /// Drives one clip of the Animation on this GameObject by unscaled time, so it plays while the
    /// game is paused. It removes itself once the clip stops: at its end, or when another clip
    /// replaces it.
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
            // A clip that does not loop stops once its time passes its end; a replaced one stops too.
            if (!anim.IsPlaying(clipName))
            {
                Destroy(this);
            }
        }
    }
}
