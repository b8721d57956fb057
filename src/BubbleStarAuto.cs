using UnityEngine;
using Settworks.Hexagons;
using ElmeNex.BubbleShooter;

/// <summary>
/// A star bubble that pushes its speed and direction to its hex grid every frame.
/// </summary>
public class BubbleStarAuto : BubbleStar
{
    [MHeader("Bubble Star Auto parameters")]
    public float currentSpeed;
    public HexGridRotator.DIRECTION MovementDirection;

    private void Update()
    {
        hexGrid.SetCurrentSpeed(currentSpeed, MovementDirection);
    }
}
