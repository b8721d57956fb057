/*
 * Holds game-wide tuning values as mutable static fields: life refills, coin prices, booster pack
 * size and scoring rates with their caps. CalculatePoints turns one of the scoring triples (base,
 * per-multiplier increment, limit) into a per-item score.
 */
using UnityEngine;
public static class AppData
{
    public static int IncrementStarPerMultiplier = 0;

    //LIVES DATA
    public static int MovementsPerVideo = 3;
    public static int SecondPerVideo = 10;
    public static int maxLives = 5;
    public static int numCoinsToBuyLifes = 12;
    public static int numLivesByBuy = 5;

    public static int numCoinsToBuyPowerUp = 6;
    public static int numCoinsToBuyBoosters= 6;
    public static int numCoinsToBuyMovements = 6;

    public static int boostersPerBuy = 5;




    //SCORE DATA
    public static int pointsPerMatch = 10;
    public static int IncrementMatchPerMultiplier = 10;
    public static int pointsPerMatchLimit = int.MaxValue;
    public static int pointsPerOrphan = 20;
    public static int IncrementOrphansPerMultiplier = 20;
    public static int pointsPerOrphanLimit = int.MaxValue;
    public static int pointsPerStar = 1000;
    public static int pointsPerStarLimit = int.MaxValue;
    public static int pointsPerSpecialItem = 50;
    public static int IncrementSpecialPerMultiplier = 50;
    public static int pointsPerSpecialLimit = 100;
    public static int pointsPerPowerUp = 50;
    public static int IncrementPowerUpPerMultiplier = 10;
    public static int pointsPerPowerUpLimit = 100;

    public static string NewLevelPrefab = "NewLevel";

    public static string FyberAppId = "YOUR_FYBER_APP_ID";
    public static string FyberSecurityToken = "YOUR_FYBER_SECURITY_TOKEN";

    /// <summary>
    /// Score is the base plus multiplier times the increment, capped at Limit. For example, a
    /// special item at multiplier 2 gives 50 + 2*50 = 150, which is cut to 100, while a match at
    /// multiplier 3 gives 10 + 3*10 = 40, under its int.MaxValue cap. DebugString does not affect
    /// the result.
    /// </summary>
    public static int CalculatePoints(string DebugString, int multiplier, int PointsPerItem, int PointsPerMultiplier, int Limit)
    {
        int multiplierPoints = multiplier * PointsPerMultiplier;
        int scorePerItem = PointsPerItem + multiplierPoints;

        if (scorePerItem > Limit)
        {
            scorePerItem = Limit;
        }

        return scorePerItem;
    }

}
