using UnityEngine;

namespace Calretro.Game.ZoneLimit
{
	/// <summary>A place where the camera looks off by displacement.</summary>
	[System.Serializable]
	public class DisplacementZone
	{
		public Vector2 position;
		public Vector2 size;
		public Vector3 displacement;

		public bool IsInside(Vector2 p)
		{
			return Mathf.Abs(p.x - position.x) <= size.x * 0.5f && Mathf.Abs(p.y - position.y) <= size.y * 0.5f;
		}
	}
}
