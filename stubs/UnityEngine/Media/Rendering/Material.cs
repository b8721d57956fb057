// Part of the stand-in for the Unity engine: Material, a holder of named shader properties.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Values live only in a dictionary, so reading a float that was never set gives 0, not the
	/// shader's default as in Unity.
	/// </summary>
	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
		public Shader shader;

		T Get<T>(string name) { object v; return props.TryGetValue(name, out v) && v is T t ? t : default(T); }

		public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { props["_MainTex"] = value; } }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST_offset"] = value; }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetColor(string name, Color value) { props[name] = value; }
	}
}
