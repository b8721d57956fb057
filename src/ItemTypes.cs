/// <summary>
/// Power-ups used in gameplay. Each name is the PlayerPrefs key of its stock, so do not rename.
/// </summary>
public enum POWERUP_TYPES {Rainbow, Fireball, ColorReplacement};

/// <summary>
/// Boosters chosen before a level. Each name is the PlayerPrefs key of its stock (and, with
/// "_IS_ACTIVE", of its on/off flag), so do not rename. EXTRA_TIME is kept under EXTRA_BUBBLES.
/// </summary>
public enum BOOSTER_TYPES {EXTRA_BUBBLES, EXTRA_TIME, ADD_BUBBLE_SLOT, ACCURACY};

/// <summary>
/// Items a level unlocks (GameLevelData.unlocksAtThisLevel). Saved under
/// "TLD_UnlockableItem" + name, so do not rename.
/// </summary>
public enum UnlockableTypes
{
	UNLOCK_POWERUP_RAINBOW,
	UNLOCK_POWERUP_FIREBALL,
	UNLOCK_POWERUP_COLOR_REPLACEMENT,
	UNLOCK_BOOSTER_EXTRA_BUBBLES,
	UNLOCK_BOOSTER_ADD_BUBBLE_SLOT,
	UNLOCK_BOOSTER_ACCURACY
};
