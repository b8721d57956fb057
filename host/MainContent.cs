// The "Main" scene (the title) as the editor holds it: MainScene with its buttons animator and its music, and a canvas
// with the Play, Unlock and Clear buttons (each plays its click) wired to MainScene, the title artwork in the app's language (LocalizationImage, a blank placeholder sprite at Resources "TLP_Title_ENG", the
// stand-in's system language being English), and the UC exit call on Escape (ExitGameMessage).
using UnityEngine;
using UnityEngine.StandIn;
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
		RewardsContent.Title(canvas);
		Engine.RegisterResource("TLP_Title_ENG", Sprite.Create(new Texture2D(64, 32) { name = "TLP_Title_ENG" }, new Rect(0, 0, 64, 32), Vector2.zero));
		GameObject title = new GameObject("Title", typeof(SpriteRenderer));
		title.AddComponent<LocalizationImage>().typeOfRenderer = LocalizationImage.TYPE_OF_RENDERER.SPRITE_RENDERER;
		new GameObject("ExitGameMessage").AddComponent<ExitGameMessage>();
	}

	static void Click(ButtonSound b) { b.GetComponent<PlayAudioFromAnim>().audioClip = new AudioClip { name = "btn_click" }; }
}
