using System.Collections.Generic;
using UnityEngine;
using Calretro.Game.Unit;

namespace Calretro.Game.Units.Belt
{
	/// <summary>A conveyor belt: the units that stepped on it go along at its speed, once a step.</summary>
	public class BeltElevator : MonoBehaviour, IElevator
	{
		public Vector2 speed = Vector2.right;

		HashSet<UnitBase> units = new HashSet<UnitBase>();

		public void OnStepUnit(UnitBase unit)
		{
			units.Add(unit);
		}

		public void FixedUpdate()
		{
			foreach (UnitBase unit in units)
			{
				unit.transform.Translate(speed * Time.fixedDeltaTime, Space.World);
			}
			units.Clear();
		}
	}
}
