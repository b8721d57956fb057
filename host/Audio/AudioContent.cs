// The scenes' audio as the editor holds it: an AudioManagerPerScene with the scene's music and one player per
// audio id the scene's scripts play (TLPScene.PlayAudio): "vo_" ids are voices (PlayVoiceRandom, the voices
// channel), the others effects (PlayAudioFromAnim, the "SFX" group). Blank placeholder clips named after the id.
using UnityEngine;

public static class AudioContent
{
	public static AudioManagerPerScene Scene(TLPScene scene, string music, params string[] ids)
	{
		AudioManagerPerScene perScene = Content.Child<AudioManagerPerScene>(scene.transform);
		perScene.SceneBackgroundMusic = new AudioClip { name = music, length = 60f };
		foreach (string id in ids)
		{
			GameObject go = Content.Child(perScene.transform, id);
			if (id.StartsWith("vo_")) go.AddComponent<PlayVoiceRandom>().audioClips = new[] { new AudioClip { name = id } };
			else go.AddComponent<PlayAudioFromAnim>().audioClip = new AudioClip { name = id };
			go.GetComponent<PlayAudioBase>().audioId = id;
		}
		PopUpsContent.Set(scene, "audioManagerPerScene", perScene);
		return perScene;
	}
}
