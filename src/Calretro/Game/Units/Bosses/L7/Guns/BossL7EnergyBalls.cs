/*
 * Start finds the "unit" child and the EnemyShoot components on its "energyL" and "energyR"
 * children; activeGun then shows or hides the unit, and shot enables or disables both shooters at
 * once.
 */
using UnityEngine;

using Calretro.Game.Units.Enemys;

namespace Calretro.Game.Units.Bosses.L7.Guns
{
	public class BossL7EnergyBalls : MonoBehaviour
	{
		EnemyShoot gunLeft;
		EnemyShoot gunRight;
		GameObject unit;

		public bool activeGun
		{
			set
			{
				unit.SetActive(value);
			}
		}

		public bool shot
		{
			set
			{
				gunLeft.enabled = value;
				gunRight.enabled = value;
			}
		}

		public void Start()
		{
			unit = transform.FindChild("unit").gameObject;
			gunLeft = unit.transform.FindChild("energyL").GetComponent<EnemyShoot>();
			gunRight = unit.transform.FindChild("energyR").GetComponent<EnemyShoot>();
		}
	}
}
