/*
 * Holds the Input names of one connected pad's buttons, triggers, d-pad and sticks, plus a sign
 * for each stick and pad axis. The Start and Back properties read Input through these names.
 * Subclasses are built through Make, which can set the name and id even though their setters are
 * private. The static helpers build Unity's joystick key and axis strings from a joystick number.
 */
using UnityEngine;

namespace Calretro.Game.ControlPad
{
	/// <summary>
	/// A connected pad: the Input names of its buttons and axes, as its maker lays them out.
	/// </summary>
	public class ControlBase
	{
		public string name { get; private set; }
		public int id { get; private set; }

		public string nameButtonA;
		public string nameButtonB;
		public string nameButtonX;
		public string nameButtonY;
		public string nameButtonLeft;
		public string nameButtonRight;
		public string nameButtonStart;
		public string nameButtonBack;
		public string nameTriggerLeft;
		public string nameTriggerRight;
		public string nameDPadHorizontal;
		public string nameDPadVertical;
		public string nameStickLeftHorizontal;
		public string nameStickLeftVertical;
		public string nameStickRightHorizontal;
		public string nameStickRightVertical;

		/// <summary>
		/// Only Make sets these; they stay at 1 otherwise.
		/// </summary>
		protected float dirStickHorizontal = 1f;
		protected float dirStickVertical = 1f;
		protected float dirPadHorizontal = 1f;
		protected float dirPadVertical = 1f;

		/// <summary>
		/// GetKey is true while the button is held, GetKeyDown only in the frame it is pressed, and
		/// GetKeyUp only in the frame it is released.
		/// </summary>
		public virtual bool isButtonStart { get { return Input.GetKey(nameButtonStart); } }
		public virtual bool isButtonPressStart { get { return Input.GetKeyDown(nameButtonStart); } }
		public virtual bool isButtonUpStart { get { return Input.GetKeyUp(nameButtonStart); } }
		public virtual bool isButtonBack { get { return Input.GetKey(nameButtonBack); } }
		public virtual bool isButtonPressBack { get { return Input.GetKeyDown(nameButtonBack); } }
		public virtual bool isButtonUpBack { get { return Input.GetKeyUp(nameButtonBack); } }

		/// <summary>The Input name of the button called A, B, X, Y, Left, Right, Start or Back.</summary>
		public string ButtonName(string button)
		{
			switch (button)
			{
			case "A": return nameButtonA;
			case "B": return nameButtonB;
			case "X": return nameButtonX;
			case "Y": return nameButtonY;
			case "Left": return nameButtonLeft;
			case "Right": return nameButtonRight;
			case "Start": return nameButtonStart;
			case "Back": return nameButtonBack;
			}
			// Any other name, including lower-case "a", gives null.
			return null;
		}

		/// <summary>
		/// The new() constraint lets this base class create the subclass and fill in its
		/// private-set name and id.
		/// </summary>
		protected static T Make<T>(string name, int id, float dirSH, float dirSV, float dirPH, float dirPV) where T : ControlBase, new()
		{
			T cb = new T();
			cb.name = name;
			cb.id = id;
			cb.dirStickHorizontal = dirSH;
			cb.dirStickVertical = dirSV;
			cb.dirPadHorizontal = dirPH;
			cb.dirPadVertical = dirPV;
			return cb;
		}

		public static string GetButtonName(int id, int button)
		{
			// For example, GetButtonName(1, 0) gives "joystick 1 button 0".
			return string.Format("joystick {0} button {1}", id, button);
		}

		public static string GetAxis(int id, int axis)
		{
			// For example, GetAxis(2, 3) gives "joystick 2 axis 3".
			return string.Format("joystick {0} axis {1}", id, axis);
		}

		public static string GetXAxis(int id)
		{
			return string.Format("joystick {0} axis X", id);
		}

		public static string GetYAxis(int id)
		{
			return string.Format("joystick {0} axis Y", id);
		}
	}
}
