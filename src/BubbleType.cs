/// <summary>
/// Role of a kind of bubble (BubbleData.bubbleType). BASE are the plain colours the shooter draws
/// its bullets from; the others are scored and handled apart (TARGET, BLOCKER, SPECIAL, PUZZLE
/// points, JOKER for colour replacement, POWER_UP bullets).
/// </summary>
public enum BubbleType {BASE, NORMAL, SPECIAL, TARGET, BLOCKER, JOKER, POWER_UP, PUZZLE};
