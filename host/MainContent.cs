// The "Main" scene (the title) as the editor holds it: MainScene with its buttons animator, and a canvas with the
// Play, Unlock and Clear buttons wired to MainScene, the persistence debug panel, and the UC exit
// call on Escape (ExitGameMessage).
using UnityEngine;
using P = PopUpsContent;

public static class MainContent
{
	public static void Build()
	{
		MainScene scene = new GameObject("MainScene").AddComponent<MainScene>();
		Transform canvas = P.Canvas("Canvas", scene.transform);
		scene.buttonsAnimator = P.Ui("Buttons", canvas).gameObject.AddComponent<Animator>();
		P.Button("Play", scene.buttonsAnimator.transform, "Play", scene, "ClickedPlay");
		P.Button("Unlock", scene.buttonsAnimator.transform, "Unlock", scene, "ClickedUnlock");
		P.Button("Clear", scene.buttonsAnimator.transform, "Clear", scene, "ClickedClear");
		DataTestPanel.Build(canvas);
		new GameObject("ExitGameMessage").AddComponent<ExitGameMessage>();
	}
}
