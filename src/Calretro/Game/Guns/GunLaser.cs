/*
 * A Gun variant whose beam is raycast and redrawn every frame while firing; bullets still spawn
 * every repeatTime through the direction part's Shoot. Update draws the beam on the current side,
 * hides the previous side when the facing flips, and hides both sides when firing stops. The fire
 * sound loops in a coroutine until PlaySoundStop clears its flag. Awake, through InitFx, runs
 * Gun's setup, finds the three fx children and takes the layer mask from the bullet prefab's
 * NormalBullet layers.
 */
using UnityEngine;
using System.Collections;
using Calretro.Game.Unit;
using Calretro.Game.Sound;
using Calretro.Game.Bullets;
using Calretro.Game.Guns;

namespace Calretro.Game.Guns
{
	/// <summary>
	/// Gun który nie potrzebuje prefaba do efektu wystrzału 
	/// Broń typu laser
	/// </summary>
	public class GunLaser : Gun
	{
		/// <summary>
		/// The side that drew the beam last frame, so it can be hidden after a facing change.
		/// </summary>
		protected GunDirectionPart lastDirectionPart;
		/// <summary>
		/// Makes the fire sound start only once per stretch of firing.
		/// </summary>
		protected bool showLaserBeam;

		//Fx- Efekty połączone z końcówką i startem broni
		protected GameObject fxLaserStart;
		protected GameObject fxLaserStop;
		protected GameObject fxLaserEndNoHit;

		/// <summary>
		/// Informacja dla charakteryzacji się dłuigości zdalności strzału lasera
		/// </summary>
		public float distanceRay=2;

		/// <summary>
		/// Read by GunDirectionPart as the base mask for laser raycasts.
		/// </summary>
		public int layerMask{ get; protected set;}


		public void OnDrawGizmosSelected()
		{
			// Awake runs first so the side parts and fx are found before directionPart is read.
			Awake();

			GunDirectionPart directionPart = this.directionPart;
			if (directionPart != null && this.unitArms!=null) {
				
				Gizmos.color = Color.white;

				// The ray points left or right depending on the sign of the unit's x direction,
				// and is distanceRay long.
				Gizmos.DrawRay (directionPart.shotPointFirst, (unitArms.Direction.x<0? Vector3.left : Vector3.right) * distanceRay);
			}
		}

		public void OnFxPosition(Vector3 fxPosStart,Vector3 fxPosStop,Vector3 fxPosEnd,bool fxShowStart,bool fxShowStop,bool fxShowEnd)
		{
			// Start fx is shown whenever the beam is drawn, stop fx only on a hit, and end fx only
			// on a miss.
			fxLaserStart.SetActive (fxShowStart);
			fxLaserStop.SetActive (fxShowStop);
			fxLaserEndNoHit.SetActive (fxShowEnd);

			fxLaserStart.transform.position = fxPosStart;
			fxLaserStop.transform.position = fxPosStop;
			fxLaserEndNoHit.transform.position = fxPosEnd;
		}

		public void OnLaserHide()
		{
			directionPart.OnHideLaser (this);
		}

		public void OnLaserHideAll()
		{
			gunLeftSide.OnHideLaser (this);
			gunRightSide.OnHideLaser (this);
		}

		protected void OnLaserShow()
		{
			directionPart.OnDrawLaser (this);
		}



		public override void Awake ()
		{
			InitFx ();
            layerMask = LayersManager.GetLayerMask(bullet.GetComponent<NormalBullet>().layers);
		}

		public override void Update ()
		{
			if (alwaysShoot || (unitArms != null && unitArms.isShoots)) {
				GunDirectionPart directionPart = this.directionPart;
				// Hides the beam on the side used last frame when the side changes, so only one
				// beam is visible.
				if (directionPart != lastDirectionPart && lastDirectionPart != null)
					lastDirectionPart.OnHideLaser (this);

				directionPart.OnDrawLaser (this);
				lastDirectionPart = directionPart;
				if (Time.time > currentWaitTime) {
					currentWaitTime = Time.time + repeatTime;
					DirectionPartShot (directionPart);
				}
				if (!showLaserBeam){
					showLaserBeam = true;
					PlaySound(SoundType.fire);
				}
			} else {
				// When firing stops, both the current side and the last drawn side are hidden.
				directionPart.OnHideLaser (this);
				if(lastDirectionPart!=null){
					lastDirectionPart.OnHideLaser (this);
				}
				if(showLaserBeam){
					showLaserBeam = false;
					PlaySoundStop();
				}
			}
		}

		protected virtual void InitFx()
		{
			// This override replaces Gun.Awake, so the base setup of side parts, audio source and
			// sound lists has to be called here.
			base.Awake();
			fxLaserStart = transform.FindChild ("fxStart").gameObject;
			fxLaserStop = transform.FindChild ("fxStop").gameObject;
			fxLaserEndNoHit = transform.FindChild ("fxEnd").gameObject;
			fxLaserStart.SetActive (false);
			fxLaserStop.SetActive (false);
		}



		protected override void DirectionPartShot (GunDirectionPart currentDirectionPart)
		{
			currentDirectionPart.Shoot (bullet, bulletShell, randomlyShoot, rotateBullet, this);
		}

		protected override void PlaySound (SoundType soundType)
		{
			if (soundType==SoundType.fire)
			{
				var soundGuns=unitSounds[(int)soundType];
				if (soundGuns.Count>0) {
					var soundGun = soundGuns [Utils.RandomRange (0, soundGuns.Count- 1)];
					// The coroutine handle is stored so PlaySoundStop can end the loop.
					soundLoop = StartCoroutine (PlaySoundLoop (soundGun));
				}


			} else {
				base.PlaySound (soundType);
			}
		}

		protected virtual IEnumerator PlaySoundLoop(SoundUnitGun soundGun)
		{
			if (soundGun == null || soundGun.clip==null)
			{
				yield break;
			}
			isSoundLoop = true;
			// Pitch is chosen once per loop. Waiting 0.99 of the clip length starts each replay
			// slightly early; a 2 s clip repeats after 1.98 s.
			source.pitch = Utils.RandomRange (soundGun.pinchMin, soundGun.pinchMax);
			do
			{
				source.PlayOneShot (soundGun.clip, Singleton.SingleDontDestroy<Calretro.Game.Inputs.MusicSound.Preferency>.instance.volumeFX);
				yield return new WaitForSeconds(soundGun.clip.length*0.99f);
			} while (isSoundLoop);
		}

		protected bool isSoundLoop;
		protected Coroutine soundLoop;

		protected override void PlaySoundStop ()
		{
			// Clears the loop flag and stops the coroutine, then lets the base class stop the
			// audio source.
			isSoundLoop = false;
			if (soundLoop != null)
				StopCoroutine (soundLoop);
			base.PlaySoundStop ();
		}
	}
}
