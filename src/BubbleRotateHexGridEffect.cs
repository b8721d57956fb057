/*
 * Bubble subclass that adds no members; all behaviour comes from Bubble.
 */
using UnityEngine;

public class BubbleRotateHexGridEffect : ElmeNex.BubbleShooter.Bubble
{

}
