/*
 * Raises and lowers the boss's pair of side laser units through Unity coroutines rather than a
 * state machine. Setting activeGun true activates this object first, since a coroutine cannot
 * start on an inactive one, and runs LaserOn. Setting it false runs HideUnits, which ends by
 * deactivating both units and this object, at which point isHide turns true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Calretro.Game.Units.Enemys;
using Calretro.Game.Guns;


namespace Calretro.Game.Units.Bosses.L7.Guns
{
	public class BossL7LiftUp : MonoBehaviour
	{
		GameObject unitLeft;
		GameObject unitRight;

		GunEnemyLaser gunLeft;
		GunEnemyLaser gunRight;

		EnemySimpleBox enmLeft;
		EnemySimpleBox enmRight;
		
		Animator anims;

		public GameObject magnet;

		public GameObject flor;
		Animator animLift;

		public bool activeGun
		{
			set
			{
				if (value)
				{
					gameObject.SetActive(true);
					StartCoroutine(LaserOn());
				}
				else
				{
					StartCoroutine(HideUnits());
				}
			}
		}

		public bool isHide
		{
			get
			{
				return !unitLeft.activeSelf && !unitRight.activeSelf;
			}
		}

		public void Awake()
		{
			unitLeft = transform.FindChild("slaserL").gameObject;
			unitRight = transform.FindChild("slaserR").gameObject;
			enmLeft = unitLeft.GetComponent<EnemySimpleBox>();
			enmRight = unitRight.GetComponent<EnemySimpleBox>();
			gunLeft = unitLeft.GetComponentInChildren<GunEnemyLaser>();
			gunRight = unitRight.GetComponentInChildren<GunEnemyLaser>();
			anims = GetComponent<Animator>();
			animLift = flor.GetComponent<Animator>();
		}

		/// <summary>
		/// Resets both enemy units and their lasers before showing them, waits for the "sLasers_on"
		/// state, then opens the floor lift and starts both lasers firing.
		/// </summary>
		IEnumerator LaserOn()
		{
			magnet.SetActive(true);
			enmLeft.OnResurrection();
			enmRight.OnResurrection();
			gunLeft.alwaysShoot = false;
			gunRight.alwaysShoot = false;
			gunLeft.OnLaserHideAll();
			gunRight.OnLaserHideAll();
			unitLeft.SetActive(true);
			unitRight.SetActive(true);
			anims.SetBool("open", true);
			yield return new WaitUntil(() => { return anims.GetCurrentAnimatorStateInfo(0).IsName("sLasers_on"); } );
			animLift.SetBool("open", true);
			gunLeft.alwaysShoot = true;
			gunRight.alwaysShoot = true;
		}
		
		/// <summary>
		/// Reverses LaserOn: firing stops at once, the magnet is dropped after "sLasers_off", and
		/// the units stay active until the lift reaches "lift_down".
		/// </summary>
		IEnumerator HideUnits()
		{
			anims.SetBool("open", false);
			gunLeft.alwaysShoot = false;
			gunRight.alwaysShoot = false;
			
			yield return new WaitUntil(() => {return anims.GetCurrentAnimatorStateInfo(0).IsName("sLasers_off");} );
			magnet.SetActive(false);
			
			animLift.SetBool("open", false);
			yield return new WaitUntil(() => {return animLift.GetCurrentAnimatorStateInfo(0).IsName("lift_down");} );

			unitLeft.SetActive(false);
			unitRight.SetActive(false);
			gameObject.SetActive(false);
		}
    }
}
