using System;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// A pooled "+points" popup. Each time it is shown it plays its animation from the start, and
    /// once the animation has ended it raises OnDie so its owner can put it back in the pool.
    /// </summary>
    public class PointsMgr : MonoBehaviour
    {
        public event Action<PointsMgr> OnDie;
        public Animation anim;

        void OnEnable()
        {
            anim.Play();
        }

        /// <summary>
        /// Rewinds the popup while it waits hidden, so the next showing starts from the beginning.
        /// </summary>
        public void Restore()
        {
            anim.Stop();
        }

        void Update()
        {
            if (!anim.isPlaying && OnDie != null)
            {
                OnDie(this);
            }
        }
    }
}
