// Part of the stand-in for the Unity engine: Graphic and MaskableGraphic, the drawable UI elements (colour held, nothing drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
