using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.Gui
{
	/// <summary>
	/// One binding on the controls screen: it shows a joypad button name or a key, in its Text.
	/// </summary>
	public class UIInputBase : MonoBehaviour
	{
		KeyCode key;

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
	}
}
