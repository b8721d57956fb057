using System;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// How far and through how many bounces the aiming line is traced, and how its dots are
    /// spaced.
    /// </summary>
    [Serializable]
    public class LaserSightConfigData
    {
        public bool drawLines = true;
        public float maxLineDistance = 30f;
        public int maxBounces = 2;
        /// <summary>
        /// With this set, every segment after a bounce is fixedLenghtOnBounce long instead of the
        /// distance left.
        /// </summary>
        public bool doFixedLenghtOnBounce;
        public float fixedLenghtOnBounce = 3f;
        public float minDistanceBetweenDots = 0.5f;
        public float maxDistanceBetweenDots = 1f;
    }
}
