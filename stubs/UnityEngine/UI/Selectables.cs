// Stand-in for Unity UI's selectables (Button, Toggle, InputField, Dropdown): they keep their values; a
// Button's onClick runs its listeners when a caller (or a test) invokes it; nothing is drawn.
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
		public bool isOn { get; set; }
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

			public OptionData(string text)
			{
				this.text = text;
			}
		}

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public int value { get; set; }
	}
}
