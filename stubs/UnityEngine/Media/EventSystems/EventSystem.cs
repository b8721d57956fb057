// Part of the stand-in for the Unity engine: EventSystem, which holds the selected object and where the pointer is.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

		GameObject selected;
		bool selecting;
		/// <summary>The UI object under the pointer, set by the stand-in's pointer input (UnityEngine.StandIn.UIInput).</summary>
		public GameObject pointerOverObject;

		public GameObject currentSelectedGameObject { get { return selected; } }
		public bool alreadySelecting { get { return selecting; } }

		protected override void OnEnable() { systems.Add(this); }
		protected override void OnDisable() { systems.Remove(this); }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selecting || selected == this.selected) return;
			selecting = true;
			try
			{
				ExecuteEvents.Execute<IDeselectHandler>(this.selected, pointer, (h, d) => h.OnDeselect(d));
				this.selected = selected;
				ExecuteEvents.Execute<ISelectHandler>(selected, pointer, (h, d) => h.OnSelect(d));
			}
			finally { selecting = false; }
		}

		public bool IsPointerOverGameObject() { return pointerOverObject != null && pointerOverObject.activeInHierarchy; }
		public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }
	}
}
