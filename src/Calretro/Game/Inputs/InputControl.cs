/*
 * Keeps the players' control layouts for the whole run. Awake loads the saved list, or the three
 * built-in layouts when nothing is saved, and splits it into the joypad layout and every keyboard
 * layout. SaveProperty writes the same split back as one list, joypad first. The static helpers
 * ask a list of layouts whether any of them has a direction or jump held, so either keyboard
 * layout can answer one query.
 */
using System.Collections.Generic;
using UnityEngine;
using Calretro.Game.Singleton;
using Calretro.Game.SaveDatas;

namespace Calretro.Game.Inputs
{
	/// <summary>
	/// The players' controls: the joypad and the keyboard layouts, saved in the save data.
	/// </summary>
	public class InputControl : SingleDontDestroy<InputControl>
	{
		public const string DATA_PATH = "/Data/controls.xml";

		public PropertyControl joypad { get; private set; }
		public List<PropertyControl> keyboardAll { get; private set; }
		/// <summary>
		/// Needs at least one keyboard layout in the saved list; with none, this read fails on an
		/// empty list.
		/// </summary>
		public PropertyControl keyboardFirst { get { return keyboardAll[0]; } }
		public ControlHandling controlHandling { get; private set; }

		public override void Awake()
		{
			base.Awake();
			controlHandling = new ControlHandling();
			// Defaults are used only when nothing is saved, and they are not written until
			// SaveProperty is called.
			List<PropertyControl> saved = SaveXml.Load<List<PropertyControl>>(DATA_PATH) ?? Defaults();
			// Find takes the first joypad layout and gives null when there is none. FindAll keeps
			// every keyboard layout in saved order, so with the defaults keyboardFirst is the
			// arrow-key layout.
			joypad = saved.Find(p => p.Type == PropertyControl.ControlType.joy);
			keyboardAll = saved.FindAll(p => p.Type == PropertyControl.ControlType.key);
		}

		public void SaveProperty()
		{
			List<PropertyControl> all = new List<PropertyControl>();
			all.Add(joypad);
			all.AddRange(keyboardAll);
			SaveXml.Save(DATA_PATH, all);
		}

		static List<PropertyControl> Defaults()
		{
			return new List<PropertyControl>
			{
				new PropertyControl
				{
					Type = PropertyControl.ControlType.joy,
					JoyJump = "joystick 1 button 0", JoyThrow = "joystick 1 button 1", JoyFire = "joystick 1 button 2", JoyBack = "joystick 1 button 11",
					JoyHorizontal = "joystick 1 axis X", JoyVertical = "joystick 1 axis Y",
				},
				new PropertyControl
				{
					Type = PropertyControl.ControlType.key,
					KeyUp = KeyCode.UpArrow, KeyDown = KeyCode.DownArrow, KeyLeft = KeyCode.LeftArrow, KeyRight = KeyCode.RightArrow,
					KeyFire = KeyCode.Z, KeyJump = KeyCode.X, KeyThrow = KeyCode.C,
				},
				new PropertyControl
				{
					Type = PropertyControl.ControlType.key,
					KeyUp = KeyCode.W, KeyDown = KeyCode.S, KeyLeft = KeyCode.A, KeyRight = KeyCode.D,
					KeyFire = KeyCode.F, KeyJump = KeyCode.G, KeyThrow = KeyCode.H,
				},
			};
		}

		public static bool IsKeyUp(List<PropertyControl> keys)
		{
			return keys.Exists(k => k.IsUp);
		}

		public static bool IsKeyDown(List<PropertyControl> keys)
		{
			return keys.Exists(k => k.IsDown);
		}

		public static bool IsKeyLeft(List<PropertyControl> keys)
		{
			return keys.Exists(k => k.HorizontalDirection.x < 0);
		}

		public static bool IsKeyRight(List<PropertyControl> keys)
		{
			return keys.Exists(k => k.HorizontalDirection.x > 0);
		}

		public static bool IsKeyJump(List<PropertyControl> keys)
		{
			return keys.Exists(k => k.IsJump);
		}
	}
}
