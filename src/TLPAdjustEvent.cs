/*
 * String constants used as analytics event tokens: one for game start, two for level milestones
 * and one for each coin pack purchase. Because they are const, their values are compiled into the
 * code that uses them, so changing one requires that code to be rebuilt.
 */
using UnityEngine;

public class TLPAdjustEvent
{
    //START GAME
    public const string STARTGAME = "ADJUST_EVENT_TOKEN_STARTGAME";

    /// <summary>
    /// Milestone tokens for reaching level 1 and level 5.
    /// </summary>
    public const string LEVEL1 = "ADJUST_EVENT_TOKEN_LEVEL1";
    public const string LEVEL5 = "ADJUST_EVENT_TOKEN_LEVEL5";
    //BUY 10 coins
    public const string pack_10_coins = "ADJUST_EVENT_TOKEN_PACK_10";

    //BUY 34 coins
    public const string pack_34_coins = "ADJUST_EVENT_TOKEN_PACK_34";

    //BUY 72 coins
    public const string pack_72_coins = "ADJUST_EVENT_TOKEN_PACK_72";

    //BUY 150 coins
    public const string pack_150_coins = "ADJUST_EVENT_TOKEN_PACK_150";

    //BUY 320 coins
    public const string pack_320_coins = "ADJUST_EVENT_TOKEN_PACK_320";

    //BUY 680 coins
    public const string pack_680_coins = "ADJUST_EVENT_TOKEN_PACK_680";
}
