/*
 * Runs a patrolling enemy as a frame-ticked state machine: Update advances the current state, and
 * each state either keeps the enemy still or walking, or switches state on falling, energy loss, a
 * timer, a detected guy or a recorded hit. Shooting is driven by animation events: EventShoot and
 * EventShootName start ShootView, which fires pooled bullets from child shoot points on the facing
 * side, shows those points for shootViewTime, then hides them. EventEndShootAnim lets StShoot hand
 * over to the cooldown state. OnHit stores the hit under the "on hit" key so that StIdle and
 * StWalk can divert to StSomebodyHitMe.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Calretro.Game.Bullets;
using Calretro.Game.Hit;

namespace Calretro.Game.Units.Enemys
{
	//===================================================================
	// #####  Enemy walk shooting and wait with sprite only 
	//===================================================================
	public class EnemyWalkShoot : EnemyWalkAndAbove
	{
		/// <summary>time to display the effect of the shot</summary>
		[Tooltip("time to display the effect of the shot")]
		public float			shootViewTime = 0.5f;
		/// <summary>bullet prefab of the pool</summary>
		public GameObject		bullet;
		public bool				isRotateShotPoint;
				
		private bool			isEndShootAnim;
		private EnemySoundFX	soundFx;
		/// <summary>
		/// Filled in Awake from the children of "shootPoints": a name containing "left" goes here,
		/// one containing "right" goes to shootRight, and any other child is ignored.
		/// </summary>
		private LinkedList<Transform> shootLeft		= new LinkedList<Transform> ();
		private LinkedList<Transform> shootRight	= new LinkedList<Transform> ();

		protected Calretro.Game.State.States	state;
		/// <summary>
		/// Set by EventShootName to pick a single shoot point, and cleared by BulletShot after it
		/// fires.
		/// </summary>
		protected string					shootName;			
		//******************************************************************
		// IMPLEMENTATION MONOBEHAVIOUR
		//******************************************************************
		public override void Awake ()
		{
			base.Awake ();

			soundFx = GetComponent<EnemySoundFX> ();

			Transform shootPoints = tme.FindChild ("shootPoints");
			// Without a "shootPoints" child both lists stay empty, so shots fire no bullets.
			if (shootPoints) {
				foreach (Transform point in shootPoints) {
					if (point.name.Contains ("left")) {
						shootLeft.AddLast (point);
					} else if (point.name.Contains ("right")) {
						shootRight.AddLast (point);
					}
				}
			}
		}

		public override void Start ()
		{
			base.Start ();

			state = new Calretro.Game.State.States (StIdle, true);
		}

		public virtual void Update ()
		{
			if (state) {
				state.Update ();
			}
		}

		//******************************************************************
		// IMPLEMENTATION
		//******************************************************************
		public override void OnHit (HitMessage hit)
		{
			base.OnHit (hit);
			// The hit is recorded only while energy remains, so a killing hit is left to the
			// StDestroy checks in each state.
			if (IsEnergy) {
				state.SetMarkerBool ("on hit", true);
				state.SetStorage ("on hit", hit);
			}
		}

		/// <summary>
		/// Called on entering StShoot, so hits taken before shooting began do not trigger a
		/// reaction afterwards.
		/// </summary>
		protected void CleanStorageAndMarker ()
		{
			state.CleanUnitInStorage ("on hit");
			state.CleanUnitMarker ("on hit");
		}
		//***********************************************
		// Event ON and OFF special shots VIEW Animation 
		//***********************************************
		IEnumerator ShootView ()
		{
			// A negative x picks the left points, and x of zero or above picks the right ones. The
			// choice is captured once, so the same side is hidden after the wait even if the enemy
			// turns meanwhile.
			var shootPoints = Direction.x < 0 ? shootLeft : shootRight;
			// A named shot fires only the first point on that side whose name contains shootName,
			// or nothing if no name matches. Without a name, every point on that side fires.
			if (shootName != null) {
				foreach (var sp in shootPoints) {
					if (sp.name.Contains(shootName)) {
						BulletShot(sp);
						break;
					}
				}
			} else {

				foreach (var shootPoint in shootPoints) {
					BulletShot (shootPoint);
				}
			}
					
			yield return new WaitForSeconds (shootViewTime);

			// Every point on the side is hidden, including any that did not fire.
			foreach (var shootPoint in shootPoints) {
				shootPoint.gameObject.SetActive (false);
			}
		}
			
		/// <summary>
		/// Pulls a bullet from the pool at the point and sends it along the point's rotation
		/// applied to the right vector. For example, a point rotated 180 degrees about z sends it
		/// along (-1, 0, 0). With isRotateShotPoint that vector goes to RotateToDirectionMove
		/// instead of Direction. Activating the point shows the shot effect, and clearing shootName
		/// makes the next shot unnamed unless another event sets it.
		/// </summary>
		protected virtual void BulletShot (Transform shootPoint)
		{
			var bul = PoolManager.Instance.Pull (bullet, shootPoint.position, Quaternion.identity);
			var blb = bul.GetComponent<BulletBase> ();
			blb.WhoShoot = this.gameObject;
			if (isRotateShotPoint) {
				blb.RotateToDirectionMove = shootPoint.rotation * Vector3.right;
			} else {
				blb.Direction = shootPoint.rotation * Vector3.right;
			}
			shootPoint.gameObject.SetActive (true);
			shootName = null;
		}
		//*******************************
		// STATES
		//*******************************
		public float	RandomTimeToWalk	{ get { return 2 + Utils.RandomRange (2f, 10f) + Time.time; } }
		
		public float	RandomTimeToIdle	{ get { return 2 + Utils.RandomRange (1f, 5f) + Time.time; } }
		
		public float	RandomTimeToTurn	{ get { return 2 + Utils.RandomRange (1f, 5f) + Time.time; } }
		
		/// <summary>
		/// Cooldown deadline set 1 plus a roll between 0 and 1 seconds after now.
		/// </summary>
		public float	RandomWaitForShoot	{ get { return Time.time + 1 + Utils.RandomRange(0f, 1f); } }
				
		//-------------------------------------
		// ANIMATION EVENTS
		//-------------------------------------
		public void EventShoot ()
		{
			// The coroutine runs on the PoolManager, so its wait-and-hide step does not depend on
			// this enemy's object staying active.
			PoolManager.Instance.StartCoroutine (ShootView ());
			if (soundFx != null) {
				soundFx.PlayFx (EnemySoundFX.SoundType.attack);
			}
		}

		public void EventShootName (string name)
		{
			shootName = name;
			EventShoot ();
		}

		public void EventEndShootAnim ()
		{
			// Set by the shoot clip's end event and reset on entering StShoot.
			isEndShootAnim = true;
		}

		//-------------------------------------
		// METODY SET ANIMATION
		//-------------------------------------
		public virtual void SetAnimationIdle()
		{
			if(anim)
			{
				anim.SetAnimationClip("idle", 0);
			}
		}

		public virtual void SetAnimationWalk()
		{
			if(anim)
			{
				anim.SetAnimationClip("walk", 0);
			}
		}

		public virtual void SetAnimationFall()
		{
			if(anim)
			{
				anim.SetAnimationClip("fall", 0);
			}
		}

		public virtual void SetAnimationShoot()
		{
			if(anim)
			{
				anim.SetAnimationClip("shoot", 0);
			}
		}		

		public virtual void SetAnimationWaitForShot()
		{
			if(anim)
			{
				anim.SetAnimationClip("waitForShoot", 0);
			}
		}

		public virtual void SetAnimationWaitForGuy()
		{
			if(anim)
			{
				anim.SetAnimationClip("waitForGuy", 0);
			}
		}

		//--------------
		// STATE CORE
		//--------------
		protected virtual IEnumerator<bool> StIdle ()
		{
			SetAnimationIdle ();

			float time = RandomTimeToWalk;
			while (true) {
				if (!IsGrounded) {
					state.SetState (StFall);
					break;
				} else if (!IsEnergy) {
					state.SetState (StDestroy);
					break;
				} else if (time < Time.time) {
					state.SetState (StWalk);
					break;
				} else if (guyOnDetectionArea != null) {
					state.SetState (StShoot);
					break;
				} else if (state.GetMarkerBoolAndClean ("on hit")) {
					state.SetState (StSomebodyHitMe);
					break;
				}

				speedMove = 0;
				yield return true;
			}
		}

		protected virtual IEnumerator<bool> StFall ()
		{
			SetAnimationFall ();

			while (true) {
				if (IsGrounded) {
					state.SetState (StIdle);
					break;
				} else if (!IsEnergy) {
					state.SetState (StDestroy);
					break;
				}

				yield return true;
			}
		}

		protected virtual IEnumerator<bool> StWalk ()
		{
			SetAnimationWalk ();

			float time = RandomTimeToIdle;
			// The speed is rolled once per walk, so it stays constant until the state is entered
			// again.
			float randomSpeed = randomMoveSpeed;
			GameObject groundObstacle = null;
			while (true) {
				if (!IsGrounded) {
					state.SetState (StFall);
					break;
				} else if (!IsEnergy) {
					state.SetState (StDestroy);
					break;
				} else if (time < Time.time) {
					state.SetState (StIdle);
					break;
				} else if (guyOnDetectionArea != null) {
					state.SetState (StShoot);
					break;
				} else if (state.GetMarkerBoolAndClean ("on hit")) {
					state.SetState (StSomebodyHitMe);
					break;
				} else if ((groundObstacle = groundOrUnitsInObstacleZone) != null) {
					TurnAroundToDirection (groundObstacle.transform.position);
				}
				
				speedMove = randomSpeed;
				yield return true;
			}
		}

		protected virtual IEnumerator<bool> StDestroy ()
		{
			// DestroyMe runs once, and the loop then holds the enemy still for as long as this
			// state stays current.
			DestroyMe ();
			while (true) {
				speedMove = 0;
				yield return true;
			}
		}
		//-----------------------------------
		// STATES SHOOT
		//-----------------------------------
		protected virtual IEnumerator<bool> StShoot ()
		{
			SetAnimationShoot ();

			isEndShootAnim = false;
			CleanStorageAndMarker ();

			// There is no timer here: the state ends only when the shoot clip's end event arrives
			// or the guy leaves, and it keeps facing the guy each frame.
			while (true) {
				if (!IsGrounded) {
					state.SetState (StFall);
					break;
				} else if (!IsEnergy) {
					state.SetState (StDestroy);
					break;
				} else if (guyOnDetectionArea == null) {
					state.SetState (StWaitLittleForGuy);
					break;
				} else if (isEndShootAnim) {
					state.SetState (StWaitForShoot);
					break;
				}

				DirectToGuy ();
				speedMove = 0;
				yield return true;
			}
		}

		protected virtual IEnumerator<bool> StWaitForShoot ()
		{
			SetAnimationWaitForShot ();

			float time = RandomWaitForShoot;
			while (true) {
				if (!IsGrounded) {
					state.SetState (StFall);
					break;
				} else if (!IsEnergy) {
					state.SetState (StDestroy);
					break;
				} else if (time < Time.time) {
					if (guyOnDetectionArea != null) {
						state.SetState (StShoot);
					} else {
						state.SetState (StWaitLittleForGuy);
					}
					break;
				} else if (!IsGuyInFront) {
					DirectToGuy ();
				}				

				speedMove = 0;
				yield return true;
			}
		}

		protected virtual IEnumerator<bool> StWaitLittleForGuy ()
		{
			SetAnimationWaitForGuy ();

			// Holds for waitForTargetTime, then shoots again if the guy has returned, or else goes
			// idle. Hits are not checked here.
			float watForGuy = waitForTargetTime + Time.time;
			while (true) {
				if (!IsGrounded) {
					state.SetState (StFall);
					break;
				} else if (!IsEnergy) {
					state.SetState (StDestroy);
					break;
				} else if (watForGuy < Time.time) {
					if (guyOnDetectionArea != null) {
						state.SetState (StShoot);
					} else {
						state.SetState (StIdle);
					}
					break;
				}
				
				speedMove = 0;
				yield return true;
			}
		}

		protected virtual IEnumerator<bool> StSomebodyHitMe ()
		{
			// The marker was already consumed by GetMarkerBoolAndClean, so this takes and clears
			// the stored hit and faces from this enemy toward the hit's ParentSender.
			var hit = (HitMessage)state.GetStorageAndClean ("on hit");
			Direction = hit.ParentSender.transform.position - tme.position;
			yield return true;
			// After one frame, rolls below 2 go idle and any other roll resumes walking.
			if (Utils.RandomRange(0, 5) < 2) {
				state.SetState (StIdle);
			} else {
				state.SetState (StWalk);
			}
		}
	}
}
