/*
 * A serializable description of one level: its progress index, names, scene, goal type, mode,
 * character, point cap and star thresholds.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class GameLevelData {

	public int progressValue;
	public string CylinderPiece;
    public string levelName;
    public string nextLevelName;
    [SceneName]
	public string scene;
	public List<UnlockableTypes> unlocksAtThisLevel;
	public GameConditionType gameCondition;
	public GameplaySceneMode sceneMode;
	public GameplaySceneCharacter sceneCharacter;
	public int MaxPointsPerLevel = 10000;
	public List<int> StarPoints = new List<int>();
	public string tutorialPopupId = string.Empty;

	/// <summary>
	/// Levels are compared by progressValue alone. Equal values count as equal-or-better, and a
	/// null level always gives false.
	/// </summary>
	public bool IsLevelEqualOrBetterThan (GameLevelData level2) {
		if (level2 == null) {
			return false;
		}

		return progressValue >= level2.progressValue;
	}
}
