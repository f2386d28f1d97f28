/*
 * Shows and edits the input bindings of one control on a settings canvas. The constructor finds
 * the canvas's named child widgets and gives each one a reference back to this object. Read copies
 * a control's joypad or keyboard bindings into the widgets and remembers that control.
 * RewriteValues copies the widget values back and re-applies them. SaveToProperty does the same
 * and then asks the shared InputControl to persist. Read must come first, because the other two
 * return early while no control has been remembered.
 */
using UnityEngine;


namespace Calretro.Game.Gui
{
	public class InputCanvas
	{
		/// <summary>
		/// Child names looked up directly under the canvas transform in the constructor.
		/// </summary>
		private static readonly string INPUT_UP = "Input_UP";
		private static readonly string INPUT_DOWN = "Input_DOWN";
		private static readonly string INPUT_LEFT = "Input_LEFT";
		private static readonly string INPUT_RIGHT = "Input_RIGHT";
		private static readonly string INPUT_SHOOT = "Input_SHOOT";
		private static readonly string INPUT_JUMP = "Input_JUMP";
		private static readonly string INPUT_THROW = "Input_THROW";

		public GameObject canvas;
		public UIInputBase up;
		public UIInputBase down;
		public UIInputBase left;
		public UIInputBase right;
		public UIInputBase shoot;
		public UIInputBase jump;
		public UIInputBase throwGun;

		/// <summary>
		/// Set only by Read; while null, RewriteValues and SaveToProperty do nothing.
		/// </summary>
		public Inputs.PropertyControl pControl;


		public InputCanvas(Transform c)
		{
			canvas = c.gameObject;
			// Direction widgets are optional: a missing child makes FindChild return null, the
			// GetComponent call then throws NullReferenceException, and the catch leaves the field
			// null.
			try
			{
				up = c.FindChild(INPUT_UP).GetComponent<UIInputBase>();
			}
			catch (System.NullReferenceException)
			{
				up = null;
			}
			try
			{
				down = c.FindChild(INPUT_DOWN).GetComponent<UIInputBase>();
			}
			catch (System.NullReferenceException)
			{
				down = null;
			}
			try
			{
				left = c.FindChild(INPUT_LEFT).GetComponent<UIInputBase>();
			}
			catch (System.NullReferenceException)
			{
				left = null;
			}
			try
			{
				right = c.FindChild(INPUT_RIGHT).GetComponent<UIInputBase>();
			}
			catch (System.NullReferenceException)
			{
				right = null;
			}
			// These three lookups have no catch, so a missing child with one of these names throws
			// out of the constructor.
			shoot = c.FindChild(INPUT_SHOOT).GetComponent<UIInputBase>();
			jump = c.FindChild(INPUT_JUMP).GetComponent<UIInputBase>();
			throwGun = c.FindChild(INPUT_THROW).GetComponent<UIInputBase>();

			if (null != up)
				up.Canvas = this;
			if (null != down)
				down.Canvas = this;
			if (null != left)
				left.Canvas = this;
			if (null != right)
				right.Canvas = this;
			if (null != shoot)
				shoot.Canvas = this;
			if (null != jump)
				jump.Canvas = this;
			if (null != throwGun)
				throwGun.Canvas = this;
		}

		#region Buttons actions
		public void Read(Inputs.PropertyControl pControl)
		{
			if (null == pControl)
				return;
			// Joypad mode fills only the three action widgets through StringTxt, and the direction
			// widgets keep what they held; keyboard mode sets Txt on all seven.
			if (pControl.Type == Inputs.PropertyControl.ControlType.joy)
			{
				// Joypad
				shoot.StringTxt = pControl.JoyFire;
				jump.StringTxt = pControl.JoyJump;
				throwGun.StringTxt = pControl.JoyThrow;
			}
			else
			{
				// Keyboard
				up.Txt = pControl.KeyUp;
				down.Txt = pControl.KeyDown;
				left.Txt = pControl.KeyLeft;
				right.Txt = pControl.KeyRight;
				shoot.Txt = pControl.KeyFire;
				jump.Txt = pControl.KeyJump;
				throwGun.Txt = pControl.KeyThrow;
			}
			this.pControl = pControl;
		}
		public void RewriteValues()
		{
			if (null == pControl)
				return;
			// Mirrors Read with the same branch and fields in reverse, then pushes each value
			// again through SetKeyJoy or SetKeyKeyboard under its PropertyKey.KeyType.
			if (pControl.Type == Inputs.PropertyControl.ControlType.joy)
			{
				// Joypad
				pControl.JoyFire = shoot.StringTxt;
				pControl.JoyJump = jump.StringTxt;
				pControl.JoyThrow = throwGun.StringTxt;
				pControl.SetKeyJoy(Inputs.PropertyKey.KeyType.fire, pControl.JoyFire);
				pControl.SetKeyJoy(Inputs.PropertyKey.KeyType.jump, pControl.JoyJump);
				pControl.SetKeyJoy(Inputs.PropertyKey.KeyType.gunThrow, pControl.JoyThrow);
			}
			else
			{
				// Keyboard
				pControl.KeyUp = up.Txt;
				pControl.KeyDown = down.Txt;
				pControl.KeyLeft = left.Txt;
				pControl.KeyRight = right.Txt;
				pControl.KeyFire = shoot.Txt;
				pControl.KeyJump = jump.Txt;
				pControl.KeyThrow = throwGun.Txt;
				pControl.SetKeyKeyboard(Inputs.PropertyKey.KeyType.up, pControl.KeyUp);
				pControl.SetKeyKeyboard(Inputs.PropertyKey.KeyType.down, pControl.KeyDown);
				pControl.SetKeyKeyboard(Inputs.PropertyKey.KeyType.left, pControl.KeyLeft);
				pControl.SetKeyKeyboard(Inputs.PropertyKey.KeyType.right, pControl.KeyRight);
				pControl.SetKeyKeyboard(Inputs.PropertyKey.KeyType.fire, pControl.KeyFire);
				pControl.SetKeyKeyboard(Inputs.PropertyKey.KeyType.jump, pControl.KeyJump);
				pControl.SetKeyKeyboard(Inputs.PropertyKey.KeyType.gunThrow, pControl.KeyThrow);
			}
		}
		public void SaveToProperty()
		{
			if (null == pControl)
				return;
			// Widget edits are written into the control before the save, so the persisted data
			// includes them.
			RewriteValues();
			Singleton.SingleDontDestroy<Inputs.InputControl>.instance.SaveProperty();
		}
		#endregion
	}
}
