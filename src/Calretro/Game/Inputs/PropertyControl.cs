/*
 * Describes one player's layout as XML attributes and answers every control query from live Input.
 * Type picks which half is used: a joy layout reads joystick names and axes, a key layout reads
 * KeyCodes, and the other half is ignored. Held queries use GetKey, while the PressDown ones are
 * true only on the frame the button goes down. The setters change one binding, chosen by its
 * PropertyKey type.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Calretro.Game.Inputs
{
	/// <summary>
	/// One player's controls: a keyboard layout or a joypad, read from Input by key codes or by joystick names.
	/// </summary>
	public class PropertyControl
	{
		public enum ControlType
		{
			joy,
			key,
		}

		[XmlAttribute("type")] public ControlType Type;

		[XmlAttribute("up")] public KeyCode KeyUp;
		[XmlAttribute("down")] public KeyCode KeyDown;
		[XmlAttribute("left")] public KeyCode KeyLeft;
		[XmlAttribute("right")] public KeyCode KeyRight;
		[XmlAttribute("fire")] public KeyCode KeyFire;
		[XmlAttribute("jump")] public KeyCode KeyJump;
		[XmlAttribute("throw")] public KeyCode KeyThrow;

		[XmlAttribute("joyFire")] public string JoyFire;
		[XmlAttribute("joyJump")] public string JoyJump;
		[XmlAttribute("joyThrow")] public string JoyThrow;
		[XmlAttribute("joyBack")] public string JoyBack;
		[XmlAttribute("joyHorizontal")] public string JoyHorizontal;
		[XmlAttribute("joyVertical")] public string JoyVertical;

		/// <summary>
		/// Lets callers write if (control) as a null test.
		/// </summary>
		public static implicit operator bool(PropertyControl p)
		{
			return p != null;
		}

		bool isJoy { get { return Type == ControlType.joy; } }

		public Vector3 HorizontalDirection
		{
			get
			{
				if (isJoy)
				{
					return new Vector3(Input.GetAxis(JoyHorizontal), 0, 0);
				}
				// When left and right are both held, left wins and the result is -1, not 0.
				return new Vector3(Input.GetKey(KeyLeft) ? -1 : Input.GetKey(KeyRight) ? 1 : 0, 0, 0);
			}
		}

		/// <summary>
		/// A joypad axis counts only beyond half its travel, so a reading of 0.4 is neither up nor
		/// down.
		/// </summary>
		public bool IsUp { get { return isJoy ? Input.GetAxis(JoyVertical) > 0.5f : Input.GetKey(KeyUp); } }
		public bool IsDown { get { return isJoy ? Input.GetAxis(JoyVertical) < -0.5f : Input.GetKey(KeyDown); } }
		public bool IsMove { get { return HorizontalDirection.x != 0 || IsUp || IsDown; } }

		public bool IsJump { get { return isJoy ? Input.GetKey(JoyJump) : Input.GetKey(KeyJump); } }
		public bool IsShoot { get { return isJoy ? Input.GetKey(JoyFire) : Input.GetKey(KeyFire); } }
		public bool IsThrow { get { return isJoy ? Input.GetKey(JoyThrow) : Input.GetKey(KeyThrow); } }
		/// <summary>
		/// On the keyboard, back is always Escape; no layout field binds it.
		/// </summary>
		public bool IsBack { get { return isJoy ? Input.GetKey(JoyBack) : Input.GetKey(KeyCode.Escape); } }

		public bool IsJumpPressDown { get { return isJoy ? Input.GetKeyDown(JoyJump) : Input.GetKeyDown(KeyJump); } }
		public bool IsShootPressDown { get { return isJoy ? Input.GetKeyDown(JoyFire) : Input.GetKeyDown(KeyFire); } }
		public bool IsBackPressDown { get { return isJoy ? Input.GetKeyDown(JoyBack) : Input.GetKeyDown(KeyCode.Escape); } }

		/// <summary>
		/// Only fire, jump and throw can be rebound on a joypad; other types leave the layout
		/// unchanged.
		/// </summary>
		public void SetKeyJoy(PropertyKey.KeyType type, string name)
		{
			switch (type)
			{
			case PropertyKey.KeyType.fire:
				JoyFire = name;
				break;
			case PropertyKey.KeyType.jump:
				JoyJump = name;
				break;
			case PropertyKey.KeyType.gunThrow:
				JoyThrow = name;
				break;
			}
		}

		public void SetKeyKeyboard(PropertyKey.KeyType type, KeyCode key)
		{
			switch (type)
			{
			case PropertyKey.KeyType.up:
				KeyUp = key;
				break;
			case PropertyKey.KeyType.down:
				KeyDown = key;
				break;
			case PropertyKey.KeyType.left:
				KeyLeft = key;
				break;
			case PropertyKey.KeyType.right:
				KeyRight = key;
				break;
			case PropertyKey.KeyType.fire:
				KeyFire = key;
				break;
			case PropertyKey.KeyType.jump:
				KeyJump = key;
				break;
			case PropertyKey.KeyType.gunThrow:
				KeyThrow = key;
				break;
			}
		}
	}
}
