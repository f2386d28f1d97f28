/*
 * A dropped weapon pickup driven by a States machine that is rebuilt on each enable. StIdle waits
 * collectWeaponTime seconds, so the weapon can't be grabbed again at once. Then StWaitForGuy polls
 * a circle overlap on the player layer every frame. A hit hands this pickup to the player's gun
 * managers and moves to StTake. Outside co-op, once disappearTime has passed, StDisappear spawns
 * an effect and returns the object to the pool.
 */
namespace Calretro.Game.Units.Player.Guns {
	using UnityEngine;
	using Calretro.Game;
	using Calretro.Game.State;
	using Calretro.Game.Singleton;
	using Calretro.Game.Units.Property;
	using Calretro.Game.Units.Player.Property;
	using Calretro.Game.Units.Boxs;
	using Calretro.Game.Respawn;
	using Calretro.Game.ContainerMulti;
	
	public class ThrowedGun : MonoBehaviour {
		private static readonly float TIME_WAIT_FOR_DESTROY = 3f;
		public Vector2 colliPosition;
		public float colliSize = .5f;
		
		public GunsList throwedGun = GunsList.heavy;
		[Tooltip("time when it can be recollected agan")]
		public float collectWeaponTime = .9f;
		public float disappearTime = 10f;
		
		public GameObject disappearObject;
		
		private States states;
		public BoxWeapon boxGun {get;set;}
		/// <summary>
		/// Reading this has side effects. On a player hit it assigns this pickup to
		/// player.mgGuns.TakeNewGun and notifies FirstAddGun. It is read only from StWaitForGuy.
		/// </summary>
		private bool isGuyTake {
			get {
				Collider2D col = Physics2D.OverlapCircle(transform.position, colliSize,
						LayersManager.LAYER_MASK_PLAYER);
				if (col != null && col.tag == "Player") {
					Guy player = col.GetComponent<Guy>();
					if (player == null)
						return false;
					player.mgGuns.TakeNewGun = this;
					var fg = GetComponent<FirstAddGun>();
					if (fg) {
						fg.OnTake(this);
					}
					return true;
				}
				return false;
			}
		}
		
		public void OnDrawGizmos() {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(transform.position, colliSize);
		}
		
		public void OnEnable() {
			// A pooled object that is re-enabled restarts at StIdle with fresh timers.
			states = new States(StIdle, true);
		}
		
		public void Update() {
			if (states) {
				states.Update();
			}
		}
		private System.Collections.Generic.IEnumerator<bool> StIdle() {
			float currentHoldDetectionTime = Time.time + collectWeaponTime;
			do {
				if (Time.time > currentHoldDetectionTime) {
					states.SetState(StWaitForGuy);
					break;
				}
				yield return true;
			} while (true);
		}
	
		private System.Collections.Generic.IEnumerator<bool> StWaitForGuy() {
			float currentDisappearTime = Time.time + disappearTime;
			// Example: entering this state at t=5 with disappearTime 10 pings the box at about 6,
			// 7 and so on, and the pickup can vanish after 15.
			float time = Time.time+1f;
			do {
				if (isGuyTake) {
					states.SetState(StTake);
					break;
				}
				// Vanishing needs both singletons present and co-op off. Otherwise the pickup
				// waits with no time limit.
				if (SingleDontDestroy<ContainerMulitPlayer>.instance != null && 
						SingleTemp<Respawn>.instance != null && 
						!SingleTemp<Respawn>.instance.isCoOp && Time.time > currentDisappearTime) {
					   states.SetState(StDisappear);
					   break;
				}
	 			if (boxGun != null && Time.time > time) {
					time = Time.time + 1f;
					boxGun.OnStillBeOpen();
				}
				
				yield return true;
			} while (true);
			// Reached after either break, so the box reference is cleared when leaving for StTake
			// or StDisappear.
			boxGun = null;
		}
		
		/// <summary>
		/// End state that yields forever, so nothing more happens on this object.
		/// </summary>
		private System.Collections.Generic.IEnumerator<bool> StTake() {
			do {
				yield return true;
			} while(true);
		}
		
		private System.Collections.Generic.IEnumerator<bool> StDisappear() {
			GameObject disappear = null;
			if (disappearObject != null) {
				disappear = PoolManager.Instance.Pull(disappearObject, transform.position, transform.rotation);
				PoolManager.Instance.StartCoroutine(PushDisappear(disappear));
			}
			// If FirstAddGun is present it receives the pickup, and the object is not pushed back
			// to the pool.
			var fg = GetComponent<FirstAddGun>();
			if (fg != null) {
				fg.OnTake(this);
			}
			else {
				PoolManager.Instance.Push(gameObject);
			}
			
			do {
				yield return true;
			} while(true);
		}
		
		/// <summary>
		/// Started on PoolManager, so the effect is still returned after this object is pooled and
		/// deactivated.
		/// </summary>
		private System.Collections.IEnumerator PushDisappear(GameObject disappear) {
			yield return new WaitForSeconds(TIME_WAIT_FOR_DESTROY);
			PoolManager.Instance.Push(disappear);
		}
	}
}
