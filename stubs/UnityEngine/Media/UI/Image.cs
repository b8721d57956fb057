// Part of the stand-in for the Unity engine: UI Image, holds its sprite.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		Sprite m_Sprite;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}
}
