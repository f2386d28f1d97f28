/*
 * Casts one ray from each shot point of this side, along that point's direction, limited by the
 * gun's distance and mask. It sends OnHit, with the gun's power and energy, to the first collider
 * each ray meets.
 */
using UnityEngine;
using Calretro.Game.Hit;

namespace Calretro.Game.Guns
{
	/// <summary>A side of an enemy laser: its beams hurt what they meet.</summary>
	public class GunLaserDirectionPart : GunDirectionPart
	{
		public void Shoot(GunEnemyLaser gun)
		{
			for (int i = 0, count = pointsShoot.Count; i < count; i++)
			{
				Vector2 direction = GetChildShotPointDirection(i);
				RaycastHit2D hit = Physics2D.Raycast(pointsShoot[i].position, direction, gun.distanceRay, gun.layerMask);
				if (hit.collider != null)
				{
					hit.collider.SendMessage("OnHit", new HitMessage(direction, hit.point, gun.power, gun.gameObject, gun.hitEnergy, HitType.Normal), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
