// Part of the stand-in for the Unity engine: UI InputField, holds its text; focused while selected, ends the edit when deselected.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		string m_Text = "";
		SubmitEvent m_OnEndEdit = new SubmitEvent();
		OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[NonSerialized] bool focused;

		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public bool isFocused { get { return focused; } }

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value) return;
				m_Text = value;
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public void ActivateInputField() { if (IsActive() && IsInteractable()) focused = true; }

		public void DeactivateInputField()
		{
			if (!focused) return;
			focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }
	}
}
