// Part of the stand-in for the Unity engine: SceneManager and Scene, over the host's registered scenes.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		// The scene is loaded at the start of the next frame.
		public static void LoadScene(string sceneName) { Scenes.Request(Scenes.IndexOf(sceneName)); }
		public static void LoadScene(int sceneBuildIndex) { Scenes.Request(sceneBuildIndex); }
		public static Scene GetActiveScene() { return new Scene { name = Scenes.loaded < 0 ? "" : Scenes.names[Scenes.loaded] }; }
	}
}
