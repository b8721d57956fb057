// Part of the stand-in for the Unity engine: Canvas and CanvasGroup (UnityEngine), GraphicRaycaster (UnityEngine.UI).
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	/// <summary>interactable and blocksRaycasts apply to the group's children (Selectable and the stand-in's pointer input read them); alpha is held.</summary>
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	public class GraphicRaycaster : BaseRaycaster
	{
	}
}
