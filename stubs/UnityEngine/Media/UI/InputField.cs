// Part of the stand-in for the Unity engine: UI InputField, holds its text; focused while selected, the edit ends (onEndEdit) when deselected.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		string m_Text = "";
		[NonSerialized] bool focused;

		public bool isFocused { get { return focused; } }
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public SubmitEvent onEndEdit = new SubmitEvent();

		[Serializable] public class SubmitEvent : Events.UnityEvent<string> { }

		public void ActivateInputField() { if (IsActive() && IsInteractable()) focused = true; }
		public void DeactivateInputField() { if (!focused) return; focused = false; onEndEdit.Invoke(m_Text); }

		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
	}
}
