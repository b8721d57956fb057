using System;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    /// <summary>
    /// A wall of a grid in the level data: local position, scale, euler rotation and behaviour.
    /// </summary>
    [Serializable]
    public class WallData
    {
        public Vector2 pos;
        public Vector2 size;
        public Vector3 rotation;
        public bool visualActive;
        public BShooterWallType type;
    }
}
