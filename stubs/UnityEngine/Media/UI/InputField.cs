// Part of the stand-in for the Unity engine: UI InputField, holds its text; focused while selected, the edit ends (onEndEdit) when deselected.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// ActivateInputField focuses at once here, where Unity focuses on its next update; no keys are
	/// read, so text changes only through the text property.
	/// </summary>
	public class InputField : Selectable
	{
		string m_Text = "";
		[NonSerialized] bool focused;

		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();

		public bool isFocused { get { return focused; } }
		public string text { get { return m_Text; } set { string was = m_Text; m_Text = value ?? ""; if (m_Text != was) onValueChanged.Invoke(m_Text); } }

		public void ActivateInputField() { if (IsActive() && IsInteractable()) focused = true; }
		public void DeactivateInputField() { if (focused) { focused = false; onEndEdit.Invoke(m_Text); } }

		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
	}
}
