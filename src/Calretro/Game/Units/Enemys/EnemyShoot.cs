using UnityEngine;
using Calretro.Game.Bullets;

namespace Calretro.Game.Units.Enemys
{
	/// <summary>
	/// A gun unit: while it is enabled and not told dontShot, it fires a pooled bullet from each of its
	/// "point_shoot" children every repeatTime, the way each point faces.
	/// </summary>
	public class EnemyShoot : Enemy
	{
		public GameObject bullet;
		public float repeatTime = 1f;
		public bool dontShot;

		float nextShot;

		public virtual void Update()
		{
			if (dontShot || !IsEnergy || Time.time < nextShot)
			{
				return;
			}
			nextShot = Time.time + repeatTime;
			foreach (Transform point in transform)
			{
				if (point.name.StartsWith("point_shoot"))
				{
					GameObject shot = PoolManager.Instance.Pull(bullet, point.position, Quaternion.identity);
					BulletBase b = shot != null ? shot.GetComponent<BulletBase>() : null;
					if (b != null)
					{
						b.WhoShoot = gameObject;
						b.Direction = point.rotation * Vector3.right;
					}
				}
			}
		}
	}
}
