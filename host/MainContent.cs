// The "Main" scene (the title) as the editor holds it: MainScene with its buttons animator, and a canvas with the
// Play, Unlock and Clear buttons wired to MainScene.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MainContent
{
	public static void Build()
	{
		MainScene scene = new GameObject("MainScene").AddComponent<MainScene>();
		GameObject canvas = Content.Canvas("Canvas", scene.transform);
		scene.buttonsAnimator = Content.Ui("Buttons", canvas.transform).AddComponent<Animator>();
		Content.Button("Play", scene.buttonsAnimator.transform, "Play", scene.ClickedPlay);
		Content.Button("Unlock", scene.buttonsAnimator.transform, "Unlock", scene.ClickedUnlock);
		Content.Button("Clear", scene.buttonsAnimator.transform, "Clear", scene.ClickedClear);
	}
}
