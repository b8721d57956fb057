/*
 * Serializable tuning for falling orphan bubbles, read by OnOrphanDeadBehaviour: gravity scale,
 * launch forces, the viewport height where a fall ends, and a sign-split sampling window for each
 * axis.
 */
using ElmeNex.BubbleShooter.Internal;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class OrphansSetup
{
    /// <summary>
    /// For each axis, draws span the two Highest values. A draw is rejected when it lies nearer
    /// zero than the Lowest bound for its sign, so a Lowest of 0 accepts every draw on that side.
    /// </summary>
    [Range(-1f, 0f)]
    public float randomNegativeXLowest = 0f;

    [Range(0f, 1f)]
    public float randomPositiveXLowest = 0f;

    [Range(-1f, 0f)]
    public float randomNegativeYLowest = 0f;

    [Range(0f, 1f)]
    public float randomPositiveYLowest = 0f;

    public float MaxXForceOnExploit = 5f;
    public float MinXForceOnExploit = .3f;
    public float MaxYForceOnExploit = .2f;
    public float ViewportCoordsToDestroy = .3f;
    public float LateralForce = 2f;
    /// <summary>
    /// Scales the random Y factor, so the negative default reverses that factor's sign before it
    /// becomes the vertical launch speed.
    /// </summary>
    public float VerticalForce = -1f;
    public bool randomNegativeXEnabled = true;
    [Range(-1f, 0f)]
    public float randomNegativeXHighest = -1f;
    public bool randomPositiveXEnabled = true;
    [Range(0f, 1f)]
    public float randomPositiveXHighest = 1f;

    public bool randomNegativeYEnabled = true;
    [Range(-1f, 0f)]
    public float randomNegativeYHighest = -1f;
    public bool randomPositiveYEnabled = true;
    [Range(0f, 1f)]
    public float randomPositiveYHighest = 1f;

    public float GravityMultiplier = 5f;
    public float RepulsionForce = 4f;
}
