/*
 * Match condition subclass that adds nothing of its own; all behaviour comes from
 * BSMatchConditionBase.
 */
using ElmeNex.BubbleShooter;
using ElmeNex.BubbleShooter.Internal;
using Settworks.Hexagons;
using UnityEngine;

public class MatchConditionA : BSMatchConditionBase

{


}
