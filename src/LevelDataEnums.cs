/// <summary>
/// The goal shown for a level (map pop-up text, gameplay counters).
/// </summary>
public enum GameConditionType {CLEAR_TOP, TIME, FREE_ROSE, FREE_STAR, PAGES, SNOW_GLOBES, SCORE, OTHER};

/// <summary>
/// Gameplay backdrop of a level; GameLevelsData.doFill picks the character from it.
/// </summary>
public enum GameplaySceneMode {AVIATOR_YARD, STREET, LITTLEPRINCE_DESERT};

public enum GameplaySceneCharacter {OLDAVIATOR_YARD, GIRL_STREET, LITTLEPRINCE_DESERT};
