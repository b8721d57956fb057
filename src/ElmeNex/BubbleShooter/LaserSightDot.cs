/*
 * One dot of a shooter's aim line; it is shown or hidden by toggling its Renderer, and the active
 * flag is kept in step with it.
 */
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    public class LaserSightDot : BubbleShooterMonoBehaviour
    {
        public NewShooter shooter;

        /// <summary>
        /// new hides the inherited Component.renderer member.
        /// </summary>
        protected  new Renderer renderer;
        public bool active = true;
        protected override void Awake()
        {
            base.Awake();
            this.renderer = GetComponent<Renderer>();

        }

        /// <summary>
        /// The GameObject stays active; only rendering and the flag change.
        /// </summary>
        public void SetActive(bool v)
        {
            this.renderer.enabled = v;
            this.active = v;
        }
    }
}
