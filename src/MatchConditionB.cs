/*
 * Match condition subclass whose only addition is a reusable 128-entry Collider2D buffer.
 */
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using Settworks.Hexagons;
using UnityEngine;

public class MatchConditionB : BSMatchConditionBase
{

    protected Collider2D[] all = new Collider2D[128];

}
