/*
 * Runs the laser-shock attack as a coroutine state machine stepped by Update. StIdle waits for
 * activeGun; StAttack shows the top laser rig, the bottom BossL7Laser and the third laser, and
 * starts them all firing once the top animator reaches "toplasers_on". It keeps firing while
 * activeGun stays true, then stops, waits for "toplasers_off", hides everything and returns to
 * idle, with isActiveShoot true only during the firing stretch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Calretro.Game.State;
using Calretro.Game.Guns;

namespace Calretro.Game.Units.Bosses.L7.Guns
{
	public class BossL7LaserShock : MonoBehaviour
	{
		public GameObject laserTop;
		public GameObject laserBottom;
		public GunEnemyLaser laserThird;

		Animator laserTopAnim;
		/// <summary>
		/// Filled in Start with every GunEnemyLaser under each child of the top rig's "L" and "R"
		/// transforms, nested ones included; shotTopLasers switches them together.
		/// </summary>
		LinkedList<GunEnemyLaser> topLasers = new LinkedList<GunEnemyLaser>();
		BossL7Laser gunLaserBottom;

		States states;

		public bool activeGun{ get; set; }
		public bool isActiveShoot{ get; private set; }

		public bool isIdle
		{
			get
			{
				return states == StIdle;
			}
		}

		public void Start()
		{
			states = new States(StIdle);
			GunEnemyLaser[] lStrs = null;
			Transform lstrLef = laserTop.transform.FindChild("L");
			Transform lstrRig = laserTop.transform.FindChild("R");
			foreach (Transform t in lstrLef)
			{
				lStrs = t.GetComponentsInChildren<GunEnemyLaser>();
				foreach (GunEnemyLaser lstr in lStrs)
				{
					if (lstr != null)
						topLasers.AddLast(lstr);
				}
			}
			foreach (Transform t in lstrRig)
			{
				lStrs = t.GetComponentsInChildren<GunEnemyLaser>();
				foreach (GunEnemyLaser lstr in lStrs)
				{
					if (lstr != null)
						topLasers.AddLast(lstr);
				}
			}

			laserTopAnim = laserTop.GetComponent<Animator>();
			gunLaserBottom = laserBottom.GetComponent<BossL7Laser>();
		}
		public void Update()
		{
			if (states)
				states.Update();
		}
		bool shotTopLasers
		{
			set
			{
				foreach (GunEnemyLaser laser in topLasers)
				{
					laser.alwaysShoot = value;
				}
			}
		}
		/// <summary>
		/// StAttack only ends once activeGun is false, so each new attack needs activeGun to be set
		/// true again after that.
		/// </summary>
		protected IEnumerator<bool> StIdle()
		{
			do
			{
				yield return true;
			} while (!activeGun);

			states.SetState(StAttack);
		}
		protected IEnumerator<bool> StAttack()
		{
			laserTop.SetActive(true);
			laserTopAnim.SetBool("open", true);
			gunLaserBottom.activeGun = true;
			laserThird.gameObject.SetActive(true);
			// Stays false through the opening animation so callers can tell the rig is out but not
			// yet firing.
			isActiveShoot = false;

			do
			{
				yield return true;
			} while (!isTopLaserShow);
			isActiveShoot = true;
			shotTopLasers = true;
			gunLaserBottom.shot = true;
			laserThird.alwaysShoot = true;

			do
			{
				yield return true;
			} while (activeGun);

			isActiveShoot = false;
			shotTopLasers = false;
			gunLaserBottom.shot = false;

			laserTopAnim.SetBool("open", false);
			laserThird.alwaysShoot = false;
			do
			{
				yield return true;
			} while (!isTopLaserHide);
			gunLaserBottom.activeGun = false;
			laserThird.gameObject.SetActive(false);
			laserTop.SetActive(false);

			states.SetState(StIdle);
		}

		bool isTopLaserShow
		{
			get
			{
				return laserTopAnim.GetCurrentAnimatorStateInfo(0).IsName("toplasers_on");
			}
		}
		bool isTopLaserHide
		{
			get
			{
				return laserTopAnim.GetCurrentAnimatorStateInfo(0).IsName("toplasers_off");
			}
		}
	}
}
