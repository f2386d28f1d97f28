using UnityEngine;

namespace Calretro.Game.ZoneLimit
{
	/// <summary>
	/// A camera zone: the area around it where the camera may stand, and where the camera stands in it.
	/// </summary>
	public class LimitUnit : MonoBehaviour
	{
		[Tooltip("where the camera stands first, from the zone's position")]
		public Vector2 clampObiectFirstPosition;
		[Tooltip("the area the camera may stand in, around the zone's position")]
		public Vector2 size = new Vector2(10, 6);
		public DisplacementZone displacementZone;

		public Vector2 positinCameraLockZone { get; set; }

		public void Awake()
		{
			positinCameraLockZone = (Vector2)transform.position + clampObiectFirstPosition;
		}

		/// <summary>Moves the camera's place by move, kept inside the zone; returns the new place.</summary>
		public Vector2 Clamp(Vector2 move)
		{
			Vector2 center = transform.position;
			Vector2 p = positinCameraLockZone + move;
			positinCameraLockZone = new Vector2(Mathf.Clamp(p.x, center.x - size.x * 0.5f, center.x + size.x * 0.5f), Mathf.Clamp(p.y, center.y - size.y * 0.5f, center.y + size.y * 0.5f));
			return positinCameraLockZone;
		}
	}
}
