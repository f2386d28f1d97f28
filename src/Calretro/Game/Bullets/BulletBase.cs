using UnityEngine;
using Calretro.Game.Guns;

namespace Calretro.Game.Bullets
{
	/// <summary>A shot: who fired it, from which gun, and where it flies.</summary>
	public class BulletBase : MonoBehaviour
	{
		public float speed = 10f;

		Vector3 direction;

		public GameObject WhoShoot { get; set; }
		public Gun GunShoot { get; set; }
		/// <summary>in co-op a shot does not hurt the players</summary>
		public bool isPlayersFriendly { get; set; }

		public Vector3 Direction
		{
			get { return direction; }
			set { direction = value.normalized; }
		}

		/// <summary>Flies that way, turned to face it.</summary>
		public Vector3 RotateToDirectionMove
		{
			set
			{
				Direction = value;
				transform.rotation = Quaternion.FromToRotation(Vector3.right, value);
			}
		}
	}
}
