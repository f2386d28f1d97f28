using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Calretro.Game.Gui
{
	/// <summary>
	/// One binding on the controls screen: it shows a joypad button name or a key, in its Text.
	/// Clicked (its Button calls OnClick), it waits for the next press, takes it and has its Canvas rewrite the layout.
	/// </summary>
	public class UIInputBase : MonoBehaviour, IUpdateSelectedHandler
	{
		// the buttons Unity reads on a joystick
		const int JOY_BUTTONS = 20;

		KeyCode key;
		bool waiting;

		public InputCanvas Canvas { get; set; }

		Text label { get { return GetComponentInChildren<Text>(true); } }

		public string StringTxt
		{
			get { return label.text; }
			set { label.text = value; }
		}

		public KeyCode Txt
		{
			get { return key; }
			set
			{
				key = value;
				label.text = value.ToString();
			}
		}

		public void OnClick()
		{
			StartCoroutine(WaitPress());
		}

		/// <summary>While it waits, the keys pressed do not move or submit the menu.</summary>
		public void OnUpdateSelected(BaseEventData eventData)
		{
			if (waiting)
				eventData.Use();
		}

		IEnumerator WaitPress()
		{
			waiting = true;
			// not the press that clicked it
			yield return null;
			while (!TakePress())
				yield return null;
			// held until the key taken is let go
			while (Canvas.pControl.Type == Inputs.PropertyControl.ControlType.joy ? Input.GetKey(StringTxt) : Input.GetKey(key))
				yield return null;
			waiting = false;
			Canvas.RewriteValues();
		}

		bool TakePress()
		{
			if (Canvas.pControl.Type == Inputs.PropertyControl.ControlType.joy)
			{
				for (int i = 0; i < JOY_BUTTONS; i++)
				{
					string name = ControlPad.ControlBase.GetButtonName(1, i);
					if (Input.GetKeyDown(name))
					{
						StringTxt = name;
						return true;
					}
				}
				return false;
			}
			foreach (KeyCode k in System.Enum.GetValues(typeof(KeyCode)))
			{
				if (Input.GetKeyDown(k))
				{
					Txt = k;
					return true;
				}
			}
			return false;
		}
	}
}
