/*
 * Serializable record of one bounce point on a shot's path: its world position, the time and
 * distance since firing, and whether the bullet was teleported there, which defaults to false.
 */
using System;
using Settworks.Hexagons;
using UnityEngine;

namespace ElmeNex.BubbleShooter
{
    [Serializable]
    public class BounceData
    {
        public Vector3 worldPoint;
        public float timeFromShoot;
        public float distance;
        public bool Teleported;

        public BounceData( Vector3 worldPoint, float timeFromShoot, float distance, bool teleported = false )
        {
            this.worldPoint = worldPoint;
            this.timeFromShoot = timeFromShoot;
            this.distance = distance;
            this.Teleported = teleported;
        }
    }
}
