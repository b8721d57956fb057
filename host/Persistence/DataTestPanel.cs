// The persistence debug panel (PersistentDataSystemTest) as the editor holds it: its texts and a button for each of its
// actions. It hands out lives, scores and levels, so no start of the program places it; a test puts it on the title.
using UnityEngine;
using P = PopUpsContent;

public static class DataTestPanel
{
	public static void Build(Transform parent)
	{
		Transform panel = P.Ui("PersistentDataSystemTest", parent);
		PersistentDataSystemTest test = panel.gameObject.AddComponent<PersistentDataSystemTest>();
		test.scoreText = P.Text("Score", panel, "");
		test.livesText = P.Text("Lives", panel, "");
		test.currentLevelText = P.Text("CurrentLevel", panel, "");
		test.levelsInfoText = P.Text("LevelsInfo", panel, "");
		foreach (string action in new[] { "AddLive", "RestLive", "AddScore", "RestScore", "SetCurrentLevel1", "SetCurrentLevel2",
			"SetLevelsInfo", "GetLevelsInfo", "ForceSetCurrentLevel1", "Refresh" })
			P.Button(action, panel, action, test, action);
	}
}
