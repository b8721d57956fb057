// Part of the stand-in for the Unity engine: Shader, a name materials are made from.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}
