// Part of the stand-in for the Unity engine: Canvas and CanvasGroup (UnityEngine), GraphicRaycaster (UnityEngine.UI).
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public int sortingOrder;
	}

	/// <summary>alpha, interactable and blocksRaycasts apply to the group's children (Selectable and the stand-in's pointer input read them).</summary>
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}

namespace UnityEngine.UI
{
	public class GraphicRaycaster : BaseRaycaster
	{
	}
}
