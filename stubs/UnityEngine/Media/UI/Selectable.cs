// Part of the stand-in for the Unity engine: Selectable, the base of the interactive UI controls (interactable, colours, selection).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Colours are only held and never applied to a graphic, ColorBlock keeps just the normal and
	/// disabled colours, and there is no navigation or colour transition.
	/// </summary>
	[System.Serializable]
	public struct ColorBlock
	{
		public Color normalColor, disabledColor;
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
	{
		bool m_Interactable = true;
		ColorBlock m_Colors = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

		/// <summary>interactable, and no parent CanvasGroup forbids interaction.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
					if (g.enabled && !g.interactable) return false;
			return true;
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}

		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}
}
