using UnityEngine;
using Calretro.Game.Unit;

namespace Calretro.Game.Units.Belt
{
	/// <summary>A conveyor belt: the units on it go along at its speed.</summary>
	public class BeltElevator : MonoBehaviour, IElevator
	{
		public Vector2 speed = Vector2.right;

		public void OnStepUnit(UnitBase unit)
		{
			unit.transform.Translate(speed * Time.deltaTime, Space.World);
		}
	}
}
