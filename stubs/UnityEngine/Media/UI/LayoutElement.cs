// Part of the stand-in for the Unity engine: UI LayoutElement, holds the sizes a layout would honour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		float m_MinHeight = -1f;
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
	}
}
