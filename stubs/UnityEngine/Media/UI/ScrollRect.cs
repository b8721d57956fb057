// Part of the stand-in for the Unity engine: UI ScrollRect, holds its content and scroll position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		RectTransform m_Content;
		float m_HorizontalNormalizedPosition;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public float horizontalNormalizedPosition { get { return m_HorizontalNormalizedPosition; } set { m_HorizontalNormalizedPosition = value; } }
	}
}
