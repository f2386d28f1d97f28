/*
 * Controls two groups of EnemyShoot cannons, one per child of "uLeft" and "uRight" under the
 * "unit" object; Start collects them and hooks a destroy handler on each. activeGun shows or hides
 * the unit and every cannon, and canShoot toggles their firing. isDestroy turns true only after an
 * evtDestroyUnit event has come from each side.
 */
using UnityEngine;
using System.Collections.Generic;

using Calretro.Game.Unit;
using Calretro.Game.Units.Enemys;


namespace Calretro.Game.Units.Bosses.L7.Guns
{
	public class BossL7Triplecannon : MonoBehaviour
	{
		GameObject leftGuns;
		GameObject rightGuns;
		GameObject unit;

		LinkedList<EnemyShoot> leftUnits = new LinkedList<EnemyShoot>();
		LinkedList<EnemyShoot> rightUnits = new LinkedList<EnemyShoot>();

		bool isDestroyLeft;
		bool isDestroyRight;

		public bool activeGun
		{
			set
			{
				unit.SetActive(value);
				foreach (EnemyShoot shoot in leftUnits)
				{
					shoot.gameObject.SetActive(value);
					shoot.enabled = value;
				}
				foreach (EnemyShoot shoot in rightUnits)
				{
					shoot.gameObject.SetActive(value);
					shoot.enabled = value;
				}
			}
		}

		public bool canShoot
		{
			set
			{
				foreach (EnemyShoot shoot in leftUnits)
				{
					shoot.dontShot = !value;
					shoot.enabled = value;
				}
				foreach (EnemyShoot shoot in rightUnits)
				{
					shoot.dontShot = !value;
					shoot.enabled = value;
				}
			}
		}

		public bool isDestroy
		{
			get
			{
				return isDestroyLeft && isDestroyRight;
			}
		}

		/// <summary>
		/// A destroy event from any left cannon deactivates every other child of "uLeft"; with
		/// three left cannons, losing one hides the other two and marks the left side done.
		/// </summary>
		protected void OnDestroyLeftGun(UnitBase unit)
		{
			foreach (Transform t in leftGuns.transform)
			{
				if (unit.transform != t)
					t.gameObject.SetActive(false);
			}
			
			isDestroyLeft = true;
		}
		protected void OnDestroyRightGun(UnitBase unit)
		{
			foreach (Transform t in rightGuns.transform)
			{
				if (unit.transform != t)
					t.gameObject.SetActive(false);
			}
			
			isDestroyRight = true;
		}

		public void Start()
		{
			unit = transform.FindChild("unit").gameObject;
			leftGuns = unit.transform.FindChild("uLeft").gameObject;
			rightGuns = unit.transform.FindChild("uRight").gameObject;
			EnemyShoot e = null;

			foreach (Transform t in leftGuns.transform)
			{
				e = t.GetComponent<EnemyShoot>();
				e.evtDestroyUnit += OnDestroyLeftGun;
				leftUnits.AddLast(e);
			}
			foreach (Transform t in rightGuns.transform)
			{
				e = t.GetComponent<EnemyShoot>();
				e.evtDestroyUnit += OnDestroyRightGun;
				rightUnits.AddLast(e);
			}
		}
	}
}
