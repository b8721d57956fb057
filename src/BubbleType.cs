/// <summary>
/// Role of a kind of bubble (BubbleData.bubbleType). BASE are the plain colours the shooter draws
/// its bullets from (NORMAL names the same plain colours where the colour replacement swaps them);
/// the others are scored and handled apart (TARGET, BLOCKER, SPECIAL, PUZZLE points, JOKER for colour
/// replacement, POWER_UP bullets).
/// </summary>
public enum BubbleType {BASE, NORMAL = BASE, SPECIAL, TARGET, BLOCKER, JOKER, POWER_UP, PUZZLE};
