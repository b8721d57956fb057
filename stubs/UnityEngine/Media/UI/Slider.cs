// Part of the stand-in for the Unity engine: UI Slider, a value kept between its limits 0 and 1.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float m_Value;
		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}
}
