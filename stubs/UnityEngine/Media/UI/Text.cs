// Part of the stand-in for the Unity engine: UI Text, holds the string it would show.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}
}
