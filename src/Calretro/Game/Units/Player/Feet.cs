/*
 * Serializable value holding the left and right foot positions and one shared radius.
 */
using UnityEngine;

namespace Calretro.Game.Units.Player
{
	[System.Serializable]
	public struct Feet
	{
		public Vector2 leftPosition;
		public Vector2 rightPosition;	
		public float radius;		

		public Feet(Vector2 left, Vector2 right, float radius)
		{
			leftPosition = left;
			rightPosition = right;
			this.radius = radius;
		}
	}
}
