// Part of the stand-in for the Unity engine: TextMesh, holds the 3D text it would show.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
