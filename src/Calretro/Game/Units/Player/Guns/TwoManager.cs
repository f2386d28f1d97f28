/*
 * Coordinates three child gun managers: two regular slots and a super-gun slot. It keeps the
 * parent Guy's held-gun property matched to the slot that is filled. A new gun from a pickup or a
 * random box either takes the super slot, which empties both regular slots, or fills the first
 * empty regular slot. When both regular slots are full, it alternates between them using addToOne.
 * Update starts a throw coroutine on the throw control, and each press drops one gun in the order
 * super, second, first.
 */
namespace Calretro.Game.Units.Player.Guns {
	using UnityEngine;
	using Calretro.Game;
	using Calretro.Game.Units.Boxs;
	using Calretro.Game.Units.Player.Property;
	
	public class TwoManager : MonoBehaviour {
		private GunsManager gunManager1;
		private GunsManager gunManager2;
		private SuperGunManager superGunManager;
		private bool isTryThrowGun = false;
		
		private Guy _guyParent;
		/// <summary>
		/// Chooses which regular slot is replaced when both are full: true means slot 1.
		/// </summary>
		private bool addToOne = true;
		
		public Guy GuyParent {
			get {
				// Looked up once from the direct parent, then cached.
				if (_guyParent == null) {
					_guyParent = transform.parent.GetComponent<Guy>();
				}
				return _guyParent;
			}
		}
		
		public ThrowedGun TakeNewGun {
			set {
				// A super gun replaces both regular guns. Any other gun drops the super gun first.
				if (superGunManager.IsGunExist(value)) {
					gunManager1.ThrowActiveGun();
					gunManager2.ThrowActiveGun();
					GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_SUPER_GUN;
					superGunManager.GunTaken = value;
					addToOne = false;
				}
				else if (!gunManager1.IsActiveGun) {
					superGunManager.ThrowActiveGun();
					GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_GUN;
					gunManager1.GunTaken = value;
					addToOne = true;
						
				}
				else if (!gunManager2.IsActiveGun) {
					superGunManager.ThrowActiveGun();
					GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_GUN_SECOND;
					gunManager2.GunTaken = value;
					addToOne = true;
				}
				else {
					// Example: both slots full with addToOne true. The gun goes to slot 1 and the
					// flag flips, so the next goes to slot 2, then slot 1 again.
					if (addToOne) {
						superGunManager.ThrowActiveGun();
						addToOne = false;
						gunManager1.GunTaken = value;
					}
					else {
						superGunManager.ThrowActiveGun();
						addToOne = true;
						gunManager2.GunTaken = value;
					}
				}
			}
		}
		
		/// <summary>
		/// Number of filled slots across the three managers, between 0 and 3.
		/// </summary>
		public int anyActiveCount {
			get {
				int ret = gunManager1.IsActiveGun ? 1 : 0;
				ret += gunManager2.IsActiveGun ? 1 : 0;
				ret += superGunManager.IsActiveGun ? 1 : 0;
				return ret;
			}
		}
		
		public string ActiveGunNameA {
			get {
				return gunManager1.ActiveGunName;
			}
			// Each setter also selects the matching hold property and resets the alternation flag.
			set {
				gunManager1.ActiveGunName = value;
				GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_GUN;
				addToOne = true;
			}
		}
		
		public string ActiveGunNameB {
			get {
				return gunManager2.ActiveGunName;
			}
			set {
				gunManager2.ActiveGunName = value;
				GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_GUN_SECOND;
				addToOne = true;
			}
		}
		
		public string ActiveGunNameBig {
			get {
				return superGunManager.ActiveGunName;
			}
			set {
				superGunManager.ActiveGunName = value;
				GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_SUPER_GUN;
				addToOne = false;
			}
		}
		
		
		public bool isThrowNow {
			get;
			private set;
		}
		
		public void OnRandomWeapon(BoxWeapon boxGun) {
			if (!gunManager1.IsActiveGun) {
				superGunManager.ThrowActiveGun();
				GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_GUN;
				// The other slot's current gun is passed along with the box.
				gunManager1.OnRandomWeapon(boxGun, gunManager2.CurrentGun);
				addToOne = true;
			}
			else if (!gunManager2.IsActiveGun) {
				superGunManager.ThrowActiveGun();
				GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_GUN_SECOND;
				gunManager2.OnRandomWeapon(boxGun, gunManager1.CurrentGun);
				addToOne = true;
			}
			else {
				if (addToOne) {
					superGunManager.ThrowActiveGun();
					addToOne = false;
					gunManager1.OnRandomWeapon(boxGun, gunManager2.CurrentGun);
				}
				else {
					superGunManager.ThrowActiveGun();
					addToOne = true;
					gunManager2.OnRandomWeapon(boxGun, gunManager1.CurrentGun);
				}
			}
		}
		
		/// <summary>
		/// Drops the second slot, then the first, then the super gun, and finally marks the guy as
		/// holding nothing.
		/// </summary>
		public void OnThrowAll() {
			if (gunManager2.IsActiveGun) {
				gunManager2.ThrowActiveGun();
			}
			if (gunManager1.IsActiveGun) {
				gunManager1.ThrowActiveGun();
			}
			if (superGunManager.IsActiveGun) {
				superGunManager.ThrowActiveGun();
			}
			GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_NOTHING;
		}
	
		public void Awake() {
			gunManager1 = transform.FindChild("guns 1").GetComponent<GunsManager>();
			gunManager2 = transform.FindChild("guns 2").GetComponent<GunsManager>();
			superGunManager = transform.FindChild("big_guns").GetComponent<SuperGunManager>();
		}
		
		public void Update() {
			// isTryThrowGun keeps a second coroutine from starting until the control is released.
			if (GuyParent.IsControlThrow && !isTryThrowGun) {
				StartCoroutine(TryThrowGun());
			}
		}
	
		public void SetAnim (Guy player) {
			gunManager1.OnAnimationAbsolutely(player.mgAnims.CurrentClipName,
			                                  player.mgAnims.CurrentClipIndex,
			                                  player.mgAnims.CurrentClipTime);
			gunManager2.OnAnimationAbsolutely(player.mgAnims.CurrentClipName,
			                                  player.mgAnims.CurrentClipIndex,
			                                  player.mgAnims.CurrentClipTime);
			superGunManager.OnAnimationAbsolutely(player.mgAnims.CurrentClipName,
			                                  player.mgAnims.CurrentClipIndex,
			                                  player.mgAnims.CurrentClipTime);
		}
		
		/// <summary>
		/// Only one gun is dropped per press. Dropping slot 2 leaves slot 1 held, hence
		/// HOLD_NAME_GUN. Dropping the super gun or slot 1 leaves nothing held.
		/// </summary>
		private System.Collections.IEnumerator TryThrowGun() {
			isTryThrowGun = true;
			if (superGunManager.IsActiveGun) {
				GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_NOTHING;
				superGunManager.ThrowActiveGun();
				isThrowNow = true;
			}
			else if (gunManager2.IsActiveGun) {
				GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_GUN;
				gunManager2.ThrowActiveGun();
				isThrowNow = true;
			}
			else if (gunManager1.IsActiveGun) {
				GuyParent.Properties.SelectProperty = PlayerProperty.HOLD_NAME_NOTHING;
				gunManager1.ThrowActiveGun();
				isThrowNow = true;
			}
			// Polls every 0.1 s while throw is held, then clears both flags so the next press can
			// throw again.
			do {
				yield return new WaitForSeconds(0.1f);
			} while (GuyParent.IsControlThrow);
			
			isTryThrowGun = false;
			isThrowNow = false;
		}
	}
}
