// The "Main" scene (the title) as the editor holds it: MainScene with its buttons animator, its music, and a canvas
// with the Play, Unlock and Clear buttons (each plays its click) wired to MainScene.
using UnityEngine;
using P = PopUpsContent;

public static class MainContent
{
	public static void Build()
	{
		MainScene scene = new GameObject("MainScene").AddComponent<MainScene>();
		Transform canvas = P.Canvas("Canvas", scene.transform);
		AudioContent.Scene(scene, "title_music");
		scene.buttonsAnimator = P.Ui("Buttons", canvas).gameObject.AddComponent<Animator>();
		Click(P.Button<ButtonSound>("Play", scene.buttonsAnimator.transform, "Play", scene, "ClickedPlay"));
		Click(P.Button<ButtonSound>("Unlock", scene.buttonsAnimator.transform, "Unlock", scene, "ClickedUnlock"));
		Click(P.Button<ButtonSound>("Clear", scene.buttonsAnimator.transform, "Clear", scene, "ClickedClear"));
	}

	static void Click(ButtonSound b) { b.GetComponent<PlayAudioFromAnim>().audioClip = new AudioClip { name = "btn_click" }; }
}
