/*
 * Treats two 2D vectors as equal when both coordinates match after rounding to resolution decimal
 * places, e.g. 1.234 and 1.2349 at resolution 2.
 */
using System;
using UnityEngine;

public static class BubbleShooterTools
{
    public static bool CompareVector2(Vector2 a, Vector2 b, Int32 resolution)
    {
        return
            ((Math.Round(a.x, resolution) == Math.Round(b.x, resolution)) &&
            (Math.Round(a.y, resolution) == Math.Round(b.y, resolution)));
    }
}
