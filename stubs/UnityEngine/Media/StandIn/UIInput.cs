// Part of the stand-in for the Unity engine: the pointer input of the UI (what Unity's input module does), called by the host's click/tap commands.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
	public static class UIInput
	{
		/// <summary>The pointer can hit go: it is active, no parent CanvasGroup stops raycasts and its canvas's raycaster is enabled.</summary>
		public static bool CanHit(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool raycasterSeen = false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				foreach (var g in t.GetComponents<CanvasGroup>())
					if (g.enabled && !g.blocksRaycasts) return false;
				if (!raycasterSeen)
					foreach (var r in t.GetComponents<BaseRaycaster>())
					{
						raycasterSeen = true;
						if (!r.isActiveAndEnabled) return false;
					}
			}
			return true;
		}

		static PointerEventData pressed;
		static List<GameObject> entered = new List<GameObject>();

		/// <summary>The pointer goes down on go (null: on nothing of the UI): selection changes, enter, down. distance is the hit
		/// distance handlers read from pointerCurrentRaycast; no handler here reads screenPosition. The pointer is over go until Release.</summary>
		public static void Press(GameObject go, Vector2 screenPosition, float distance = 0f)
		{
			if (pressed != null) Release();
			EventSystem es = EventSystem.current;
			if (go != null && !CanHit(go)) go = null;
			var data = new PointerEventData(es) { pointerCurrentRaycast = new RaycastResult { gameObject = go, distance = distance } };
			pressed = data;
			if (es != null) es.pointerOverObject = go;
			if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
			if (go == null) return;

			entered.Clear();
			for (Transform t = go.transform; t != null; t = t.parent) entered.Add(t.gameObject);
			foreach (var g in entered) ExecuteEvents.Execute<IPointerEnterHandler>(g, data, (h, d) => h.OnPointerEnter((PointerEventData)d));

			GameObject press = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
			if (press == null) press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
			data.pointerPress = press;
		}

		/// <summary>The pointer goes up where it went down: up, click (when the pressed object handles clicks), exit.
		/// Returns the object that took the click, or null.</summary>
		public static GameObject Release()
		{
			PointerEventData data = pressed;
			pressed = null;
			if (data == null) return null;
			GameObject go = data.pointerCurrentRaycast.gameObject, press = data.pointerPress;
			ExecuteEvents.Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp((PointerEventData)d));
			bool clicked = press != null && press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go)
				&& ExecuteEvents.Execute<IPointerClickHandler>(press, data, (h, d) => h.OnPointerClick((PointerEventData)d));
			foreach (var g in entered) ExecuteEvents.Execute<IPointerExitHandler>(g, data, (h, d) => h.OnPointerExit((PointerEventData)d));
			entered.Clear();
			if (EventSystem.current != null) EventSystem.current.pointerOverObject = null;
			return clicked ? press : null;
		}

		/// <summary>Press and Release at once.</summary>
		public static GameObject Click(GameObject go, Vector2 screenPosition, float distance = 0f)
		{
			Press(go, screenPosition, distance);
			return Release();
		}

		/// <summary>Types into an input field: it is selected (focused; again if it still is selected), gets the text, and the edit ends.</summary>
		public static void Type(InputField field, string text)
		{
			EventSystem es = EventSystem.current;
			if (es != null && es.currentSelectedGameObject != field.gameObject) es.SetSelectedGameObject(field.gameObject);
			else field.ActivateInputField();
			if (!field.isFocused) return;
			field.text = text;
			field.DeactivateInputField();
		}
	}
}
