/// <summary>
/// Where LPBulletEffect places a spawned effect: under the grid's parent, under the grid (both at
/// the bubble), or under the spawner itself at its origin.
/// </summary>
public enum LPEffectPosition {TOPARENT, HEXGRID, SPAWNER};
