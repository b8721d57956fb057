using System;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// One kind of bubble in BubbleShooterData: its id in level files, how it plays and the
    /// prefabs it is built from.
    /// </summary>
    [Serializable]
    public class BubbleData
    {
        public int id;
        public string descriptiveName;
        public BubbleType bubbleType;
        public bool canBeShoot;
        public bool canBeInMap;
        /// <summary>
        /// Shots counted against the level's bullet limit when this bubble is fired.
        /// </summary>
        public int shotsConsumed = 1;

        public Bubble bubblePrefab;
        public BubbleBullet bubbleBulletPrefab;
        public LaserSightDot dotPrefab;
        public BubbleExplosionFX winBubbleEffect;
        public BubbleElementToggle bubbleMenuToggleElement;
    }
}
