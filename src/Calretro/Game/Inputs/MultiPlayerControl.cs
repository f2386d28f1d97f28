/*
 * Wraps one player's layout for a match. Each property reads live input through the wrapped
 * layout, so that layout must not be null.
 */
using UnityEngine;

namespace Calretro.Game.Inputs
{
	/// <summary>The controls of one player of a match.</summary>
	public class MultiPlayerControl
	{
		public PropertyControl propertyControl { get; private set; }

		public MultiPlayerControl(PropertyControl control)
		{
			propertyControl = control;
		}

		public PropertyControl.ControlType Type { get { return propertyControl.Type; } }
		public Vector3 HorizontalDirection { get { return propertyControl.HorizontalDirection; } }
		public bool IsJump { get { return propertyControl.IsJump; } }
		public bool IsShoot { get { return propertyControl.IsShoot; } }
		public bool IsBack { get { return propertyControl.IsBack; } }
	}
}
