// Part of the stand-in for the Unity engine: the data passed to event-system handlers.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
		readonly EventSystem eventSystem;
		public bool used { get; private set; }
		public void Use() { used = true; }
		public GameObject selectedObject
		{
			get { return eventSystem ? eventSystem.currentSelectedGameObject : null; }
			set { if (eventSystem) eventSystem.SetSelectedGameObject(value, this); }
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public int pointerId;
		public Vector2 position;
		public Vector2 pressPosition;
		public Vector2 delta;
		public InputButton button;
		public int clickCount;
		public float clickTime;
		public bool dragging;
		public GameObject pointerEnter;
		public GameObject pointerPress;
		public GameObject pointerDrag;
		public RaycastResult pointerCurrentRaycast;
		public RaycastResult pointerPressRaycast;
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 moveVector;
		public MoveDirection moveDir;
	}

	public enum MoveDirection { Left, Up, Right, Down, None }

	public struct RaycastResult
	{
		public GameObject gameObject;
		public BaseRaycaster module;
		public float distance;
		public Vector3 worldPosition;
		public Vector3 worldNormal;
		public Vector2 screenPosition;
		public bool isValid { get { return module != null && gameObject != null; } }
	}
}
