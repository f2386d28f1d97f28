/*
 * Sequences the level 7 boss's weapons through a coroutine state machine stepped by Update. From
 * idle it starts one weapon phase at a time: the turret phase after OnShowTurrent, otherwise the
 * first of the show flags that is set. A weapon phase raises the "guns" animator's show flag and
 * activates its weapon, and holds while its flag stays true. It then lowers the show flag and
 * waits for "guns_off" before going back to idle.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Calretro.Game.Units.Bosses.L7.Guns
{
	public class BossL7GunsManager : MonoBehaviour
	{
		BossL7Turrents gunsTurrents;
		BossL7Laser gunsLaser;
		BossL7EnergyBalls gunsEnergyBalls;
		BossL7Triplecannon gunsTriplecannon;
		BossL7LiftUp gunsLiftUp;
		BossL7LaserShock gunsLaserShock;

		Calretro.Game.State.States states;
		Animator gunsAnims;
		/// <summary>
		/// One-shot request from OnShowTurrent; StIdle clears it as it enters the turret phase, so
		/// each call starts one phase.
		/// </summary>
		bool msgShowGunTurrent;

		/// <summary>
		/// Delay in seconds before the turrets activate; with the default 2, a request handled at
		/// time 10 activates them on the first frame at or after time 12.
		/// </summary>
		public float timeShowTurrent = 2;

		/// <summary>
		/// The manager reads these flags but never clears them, so the caller must set a flag back
		/// to false to end that weapon's phase.
		/// </summary>
		public bool showLaser{ get; set; }
		public bool showEnergyBalls{ get; set; }
		public bool showTriplecannon{ get; set; }
		public bool showLiftUp{ get; set; }
		public bool showLaserShock{ get; set; }

		public System.Action evtTripleCannonEnd;

		public bool isTurrentDestroy
		{
			get
			{
				return gunsTurrents.isDestroy;
			}
		}

		/// <summary>
		/// Stays false through the laser's closing animation, since the state only leaves
		/// StGunLaser after "guns_off" is reached.
		/// </summary>
		public bool isLaserHide
		{
			get
			{
				return states != StGunLaser;
			}
		}

		public bool laserShot
		{
			set
			{
				gunsLaser.shot = value;
			}
		}

		public bool energyBallsShot
		{
			set
			{
				gunsEnergyBalls.shot = value;
			}
		}

		public bool isLaserShockActiveShot
		{
			get
			{
				return gunsLaserShock.isActiveShoot;
			}
		}

		public bool isLaserShockIdle
		{
			get
			{
				return gunsLaserShock.isIdle;
			}
		}

		public bool isLiftUpHide
		{
			get
			{
				return gunsLiftUp.isHide;
			}
		}

		static readonly string GUNS_ANIM_SHOW = "show";
		public bool isAnimGunsOff
		{
			get
			{
				return gunsAnims.GetCurrentAnimatorStateInfo(0).IsName("guns_off");
			}
		}
		public bool isAnimGunsOn
		{
			get
			{
				return gunsAnims.GetCurrentAnimatorStateInfo(0).IsName("guns_on");
			}
		}

		public void OnShowTurrent()
		{
			msgShowGunTurrent = true;
		}


		public void Start()
		{
			gunsTurrents = transform.FindChild("turrets").GetComponent<BossL7Turrents>();
			gunsLaser = transform.FindChild("guns/1_laser").GetComponent<BossL7Laser>();
			gunsEnergyBalls = transform.FindChild("guns/1_energyballs").GetComponent<BossL7EnergyBalls>();
			gunsTriplecannon = transform.FindChild("guns/1_triple").GetComponent<BossL7Triplecannon>();
			gunsLiftUp = transform.FindChild("side_lasers").GetComponent<BossL7LiftUp>();
			gunsLaserShock = transform.FindChild("liser shock").GetComponent<BossL7LaserShock>();

			msgShowGunTurrent = false;
			showLaser = false;

			gunsAnims = transform.FindChild("guns").GetComponent<Animator>();

			states = new Calretro.Game.State.States(StIdle);
		}
		public void Update()
		{
			if (states)
				states.Update();
		}


		/// <summary>
		/// Priority follows the order checked, so with showLaser and showLiftUp both true the laser
		/// phase runs first, and lift-up starts only after showLaser is cleared and the laser phase
		/// has ended.
		/// </summary>
		IEnumerator<bool> StIdle()
		{
			while (true)
			{
				if (msgShowGunTurrent)
				{
					msgShowGunTurrent = false;
					states.SetState(StGunTurrent);
					break;
				}
				else if (showLaser)
				{
					states.SetState(StGunLaser);
					break;
				}
				else if (showEnergyBalls)
				{
					states.SetState(StGunEnergyBalls);
					break;
				}
				else if (showTriplecannon)
				{
					states.SetState(StGunTriplecannon);
					break;
				}
				else if (showLiftUp)
				{
					states.SetState(StGunLiftUp);
					break;
				}
				else if (showLaserShock)
				{
					states.SetState(StGunLaserShock);
					break;
				}
				yield return true;
			}
		}
		IEnumerator<bool> StGunTurrent()
		{
			// The do-while yields at least one frame even when timeShowTurrent is zero or
			// negative.
			float time = Time.time + timeShowTurrent;
			do
			{
				yield return true;
			} while (Time.time < time);
			gunsTurrents.OnActiveGun();
			while (true)
			{
				if (gunsTurrents.isDestroy)
				{
					states.SetState(StIdle);
					break;
				}
				yield return true;
			}
		}
		IEnumerator<bool> StGunLaser()
		{
			gunsAnims.SetBool(GUNS_ANIM_SHOW, true);
			gunsLaser.activeGun = true;

			do
			{
				yield return true;
			} while (showLaser);
			
			gunsAnims.SetBool(GUNS_ANIM_SHOW, false);

			do
			{
				yield return true;
			} while (!isAnimGunsOff);
			
			gunsLaser.activeGun = false;
			states.SetState(StIdle);
		}
		IEnumerator<bool> StGunEnergyBalls()
		{
			gunsAnims.SetBool(GUNS_ANIM_SHOW, true);
			gunsEnergyBalls.activeGun = true;

			do
			{
				yield return true;
			} while (showEnergyBalls);
			
			gunsAnims.SetBool(GUNS_ANIM_SHOW, false);
			
			do
			{
				yield return true;
			} while (!isAnimGunsOff);
			
			gunsEnergyBalls.activeGun = false;
			states.SetState(StIdle);
		}
		IEnumerator<bool> StGunTriplecannon()
		{
			gunsAnims.SetBool(GUNS_ANIM_SHOW, true);
			gunsTriplecannon.activeGun = true;

			// Refreshed every frame from isAnimGunsOn, so the cannons fire only once the guns have
			// reached "guns_on", not during the opening animation.
			do
			{
				gunsTriplecannon.canShoot = isAnimGunsOn;
				yield return true;
			} while (showTriplecannon);
			gunsTriplecannon.canShoot = false;

			gunsAnims.SetBool(GUNS_ANIM_SHOW, false);
			
			do
			{
				yield return true;
			} while (!isAnimGunsOff);

			if (evtTripleCannonEnd != null)
				evtTripleCannonEnd();
			
			gunsTriplecannon.activeGun = false;
			states.SetState(StIdle);
		}
		IEnumerator<bool> StGunLiftUp()
		{
			gunsAnims.SetBool(GUNS_ANIM_SHOW, true);
			gunsLiftUp.activeGun = true;

			do
			{
				yield return true;
			} while (showLiftUp);

			gunsAnims.SetBool(GUNS_ANIM_SHOW, false);
			
			do
			{
				yield return true;
			} while (!isAnimGunsOff);
			
			gunsLiftUp.activeGun = false;
			states.SetState(StIdle);
		}
		IEnumerator<bool> StGunLaserShock()
		{
			gunsAnims.SetBool(GUNS_ANIM_SHOW, true);
			gunsLaserShock.activeGun = true;

			do
			{
				yield return true;
			} while (showLaserShock);
			// Here the weapon is told to stop before the show flag is lowered, so its own shutdown
			// overlaps the guns' closing animation.
			gunsLaserShock.activeGun = false;
			gunsAnims.SetBool(GUNS_ANIM_SHOW, false);

			do
			{
				yield return true;
			} while (!isAnimGunsOff);

			states.SetState(StIdle);
		}
	}
}
