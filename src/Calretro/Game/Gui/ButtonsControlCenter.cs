using UnityEngine;
using Calretro.Game.Inputs;
using Calretro.Game.Singleton;

namespace Calretro.Game.Gui
{
	/// <summary>
	/// The controls screen: its keyboard canvas and joypad canvas (children "Keyboard", "Joypad") with their bindings.
	/// Its buttons show keyboard 1, keyboard 2 or the joypad, and save.
	/// </summary>
	public class ButtonsControlCenter : MonoBehaviour
	{
		const string KEYBOARD = "Keyboard";
		const string JOYPAD = "Joypad";

		InputCanvas keyboard;
		InputCanvas joypad;
		InputCanvas shown;

		public void Start()
		{
			keyboard = new InputCanvas(transform.FindChild(KEYBOARD));
			joypad = new InputCanvas(transform.FindChild(JOYPAD));
			ShowKeyboard1();
		}

		#region Buttons actions
		public void ShowKeyboard1()
		{
			Show(keyboard, SingleDontDestroy<InputControl>.instance.keyboardFirst);
		}

		public void ShowKeyboard2()
		{
			Show(keyboard, SingleDontDestroy<InputControl>.instance.keyboardAll[1]);
		}

		public void ShowJoypad()
		{
			Show(joypad, SingleDontDestroy<InputControl>.instance.joypad);
		}

		/// <summary>Saves the shown layout.</summary>
		public void Save()
		{
			shown.SaveToProperty();
		}
		#endregion

		void Show(InputCanvas c, PropertyControl layout)
		{
			keyboard.canvas.SetActive(c == keyboard);
			joypad.canvas.SetActive(c == joypad);
			c.Read(layout);
			shown = c;
		}
	}
}
