using Calretro.Game.ControlPad;
using UnityEngine;

namespace Calretro.Game.Inputs
{
	/// <summary>
	/// The buttons of every connected pad, as ControlPadManager finds them.
	/// </summary>
	public class ControlHandling
	{
		/// <summary>Start was pressed on a pad this frame.</summary>
		public bool JoyStartPress
		{
			get
			{
				for (int i = 0; i < ControlPadManager.MAX_CONTROLLS_COUNT && ControlPadManager.instance != null; i++)
				{
					ControlBase cb = ControlPadManager.instance[i];
					if (cb != null && cb.isButtonPressStart)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>The button (A, B, X, Y, Left, Right, Start or Back) is held on a pad.</summary>
		public bool IsButton(string button)
		{
			for (int i = 0; i < ControlPadManager.MAX_CONTROLLS_COUNT && ControlPadManager.instance != null; i++)
			{
				ControlBase cb = ControlPadManager.instance[i];
				if (cb != null && Input.GetKey(cb.ButtonName(button)))
				{
					return true;
				}
			}
			return false;
		}
	}
}
