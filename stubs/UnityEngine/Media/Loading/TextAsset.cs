// Part of the stand-in for the Unity engine: TextAsset, the text or bytes of a data file.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes { get { return data; } }
		public string text { get { return WWW.Decode(data); } }
		public override string ToString() { return text; }
	}
}
