// Stand-in for Unity UI's selectables (Button, Toggle, InputField, Dropdown): they keep their values and
// raise their events when a caller (or a test) sets a value or clicks; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		private bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";

		public void ActivateInputField()
		{
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text { get; set; }

			public OptionData()
			{
			}

			public OptionData(string text)
			{
				this.text = text;
			}
		}

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public int value { get; set; }
	}
}
