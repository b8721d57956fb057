/// <summary>
/// The guided tutorial a gameplay tutorial pop-up opens.
/// </summary>
public enum TutorialMaskType
{
    BALL_CHANGE,
    BOUNCING_WALL,
    RAINBOW,
    COLORREPLACE,
    DESTROY_HORIZONTAL,
    ENERGYBALL,
    TELEPORT,
    MIMETIC,
    AUTOROTATOR,
    DESTROY_VERTICAL,
    BOUNCER,
    DESTROY_RATIO,
    CHAMELEON
}

/// <summary>
/// The guided booster tutorial a map button opens.
/// </summary>
public enum MenuTutorialMaskType
{
    BOOSTER_01,
    BOOSTER_02,
    BOOSTER_03,
    BOOSTER_01B
}
