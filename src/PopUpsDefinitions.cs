/*
 * Pop-up group names shared as constants, so callers pass the same text instead of repeating
 * literals. They are grouped by prefix: settings, top-secret, replay and resume, plus single
 * screens such as menu, purchase and restore-purchase messages. PopUpsManager lowercases a name
 * before lookup, so these lowercase values match assets named in any letter case. As static
 * readonly fields rather than const, they are read at run time instead of being copied into
 * calling code.
 */
using UnityEngine;

public static class PopUpsDefinitions
{
    public static readonly string SETTINGS_EMAIL = "settings_email";
    public static readonly string SETTINGS_PARENTS = "settings_parents";
    public static readonly string SETTINGS_CREDITS = "settings_credits";
    public static readonly string SETTINGS_SETTINGS = "settings_settings";
    public static readonly string INVALID_DOB = "dob_invalid";
    public static readonly string GROWNUPS = "grownups";
    
    public static readonly string TOPSECRET_SCROLL = "topsecret_characterscroll";
    public static readonly string TOPSECRET_MENU = "topsecret_charactermenu";
    public static readonly string TOPSECRET_PERSONALFILE = "topsecret_personalfile";
    public static readonly string TOPSECRET_LOGS = "topsecret_logs";
    public static readonly string TOPSECRET_MISCS = "topsecret_miscs";

    public static readonly string REPLAY_ACTIVITY = "replay_activity";
    public static readonly string RESUME_ACTIVITY = "resume_activity";
    public static readonly string REPLAY_HISTORY = "replay_history";

    public static readonly string LOCKED_STORY = "lockedstory";
    public static readonly string COMING_SOON = "coming_soon";
    public static readonly string UPDATED_TO_V2 = "updated_to_v2";
    public static readonly string DOB = "dob";
    public static readonly string MENU = "menu";
    public static readonly string PURCHASE = "purchase";
    public static readonly string PURCHASE_MESSAGE = "purchase_message";
    public static readonly string RESTORE_PURCHASES = "restore_purchases";
    public static readonly string RESTORE_PURCHASES_MESSAGE = "restore_purchases_message";
}
