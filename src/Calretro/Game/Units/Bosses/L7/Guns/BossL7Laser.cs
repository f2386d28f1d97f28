/*
 * Start finds the "unit" child and the GunEnemyLaser on its "laserL" and "laserR" children;
 * activeGun shows or hides the unit, and shot sets alwaysShoot on both lasers at once.
 */
using UnityEngine;

using Calretro.Game.Guns;

namespace Calretro.Game.Units.Bosses.L7.Guns
{
	public class BossL7Laser : MonoBehaviour
	{
		GunEnemyLaser gunLeft;
		GunEnemyLaser gunRight;

		GameObject unit;

		public bool shot
		{
			set
			{
				gunLeft.alwaysShoot = value;
				gunRight.alwaysShoot = value;
			}
		}

		public bool activeGun
		{
			set
			{
				unit.SetActive(value);
			}
		}

		public void Start()
		{
			unit = transform.FindChild("unit").gameObject;
			gunLeft = unit.transform.FindChild("laserL").GetComponent<GunEnemyLaser>();
			gunRight = unit.transform.FindChild("laserR").GetComponent<GunEnemyLaser>();
		}
	}
}
