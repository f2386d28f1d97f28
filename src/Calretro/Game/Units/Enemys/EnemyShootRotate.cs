using UnityEngine;

namespace Calretro.Game.Units.Enemys
{
	/// <summary>A turret: it turns to the nearest living guy before it fires.</summary>
	public class EnemyShootRotate : EnemyShoot
	{
		public override void Update()
		{
			Transform target = GuyInArea(Vector2.zero, new Vector2(100, 100));
			if (target != null && IsEnergy)
			{
				transform.rotation = Quaternion.FromToRotation(Vector3.right, target.position - transform.position);
			}
			base.Update();
		}
	}
}
