/*
 * Keeps the player's guns as named children, one field per GunsList value, and switches which one
 * is on. Awake finds each child by name, gives it the Guy two levels up as unitArms and sets up
 * the sprite animator. Assigning CurrentGun throws the old gun out as a pooled pickup, turns it
 * off, then turns the new gun on. GunTaken, ActiveGunName, OnRandomWeapon and ThrowActiveGun all
 * switch guns through that setter, and GetGun maps GunsList values to the fields.
 */
using UnityEngine;
using Calretro.Game.Anim;
using Calretro.Game.Guns;
using Calretro.Game.Units.Boxs;
using Calretro.Game.Singleton;

namespace Calretro.Game.Units.Player.Guns
{
	[System.Serializable]
	public class GunCageShoot
	{
		public int cageIndex = 0;
	}

	public class GunsManager : MonoBehaviour
	{
		public GunsList firstActiveGunIndex;
		/// <summary>
		/// Offset from this transform where a thrown gun appears.
		/// </summary>
		public Vector2 gunThrowPosition = Vector2.zero;
		/// <summary>
		/// Only the size of x is used; ThrowGun sets its sign from the facing and multiplies the
		/// vector by 6.
		/// </summary>
		public Vector2 gunThrowDirectionAndSpeed = Vector2.up;
		[Tooltip("prędkość rotatcji przy wyrzucaniu broni")]
		public float rotationSpeed = 1;
		/// <summary>
		/// When true, flips both the throw x and the spin.
		/// </summary>
		public bool isReverseThrow = false;
		Gun gunHeavy;
		Gun gunUzi;
		Gun gunShoot;
		Gun gunRocket;
		Gun gunMini;
		Gun gunBlaster;
		Gun gunAssaultRifle;
		Gun gun3Way;
		Gun gunSH_HotRifle;
		Gun gunSH_Flamethrower;
		Gun gunSH_Impulse;
		Gun gunSH_Laser;
		Gun gunSH_Vacuum;
		Gun gunSH_Banner;
		Gun gunMortar;
		Gun gunSaw;
		Gun gunRepeater;
		Gun gunPlasma;
		AnimMoveSprite spriteAnim;
		Guy _guyParent;
		/// <summary>
		/// Read once from the TwoManager on the parent and then cached.
		/// </summary>
		public Guy GuyParent{get{
				if(_guyParent == null){
					_guyParent = transform.parent.GetComponent<TwoManager>().GuyParent;
				}
				return _guyParent;
			}}
		/// <summary>
		/// Unknown gun types do nothing. Otherwise the gun is equipped, the pickup goes back to the
		/// pool unless it carries FirstAddGun, and boxGun is copied after the switch, so the old
		/// gun is thrown with its own box.
		/// </summary>
		public ThrowedGun GunTaken{set{
				Gun g = GetGun(value.throwedGun);
				if(g != null)
				{
					CurrentGun = g;
					if(value.GetComponent<FirstAddGun>() == null)
					{
						PoolManager.Instance.Push(value.gameObject);
					}
					g.boxGun = value.boxGun;

					TryShowBox(g, value.boxGun);
				}
				
			}}
		Gun _currentGun;
		
		public bool IsActiveGun
		{
			get{return (CurrentGun != null);}
		}
		
		public string ActiveGunName
		{
			get{
				if (CurrentGun != null)
					return CurrentGun.name;
				return null;
			}
			// An unknown child name leaves the current gun unchanged.
			set{
				
				Transform trans = transform.FindChild (value);
				if (trans != null) {
					CurrentGun = trans.GetComponent<Gun> ();
				}
			}
		}

		public Gun CurrentGun {
			get {
				return _currentGun;
			}
			set
			{
				// ThrowGun runs while _currentGun is still the old gun, so the pickup copies the
				// old boxGun and is pulled by the old gun's tag. Assigning the current gun again
				// throws it and turns it off, then turns it back on.
				if(_currentGun != null)
				{
					ThrowGun(CurrentGun.tag);
					_currentGun.TurnOff();
					_currentGun = null;
				}
				
				_currentGun = value;
				if(_currentGun != null)
				{
					_currentGun.TurnOn();
				}
			}
		}
		
		public virtual void Awake()
		{
			Transform tt = null;
#region +++

			// A field stays null when its child is missing, and GetGun then returns null for that
			// type.
			IUnitRoot root = transform.parent.parent.GetComponent<Guy>();
			
			//Heavy
			tt = transform.FindChild ("heavy_gun");
			if(tt != null){
				gunHeavy = tt.GetComponent<Gun>();
				if(gunHeavy != null){
					gunHeavy.unitArms = root;
				}
			}
			
			//Uzi
			tt = transform.FindChild ("uzi_gun");
			if(tt != null){
				gunUzi = tt.GetComponent<Gun>();
				if(gunUzi != null){
					gunUzi.unitArms = root;
				}
			}
			
			//Shoot
			tt = transform.FindChild ("shoot_gun");
			if(tt != null){
				gunShoot = tt.GetComponent<Gun>();
				if(gunShoot != null){
					gunShoot.unitArms = root;
				}
			}
			
			//Rocket
			tt = transform.FindChild ("rocket_gun");
			if(tt != null){
				gunRocket = tt.GetComponent<Gun>();
				if(gunRocket != null){
					gunRocket.unitArms = root;
				}
			}
			
			//Mini
			tt = transform.FindChild ("minigun_gun");
			if(tt != null){
				gunMini = tt.GetComponent<Gun>();
				if(gunMini != null){
					gunMini.unitArms = root;
				}
			}
			
			//Blaster
			tt = transform.FindChild ("blaster_gun");
			if(tt != null){
				gunBlaster = tt.GetComponent<Gun>();
				if(gunBlaster != null){
					gunBlaster.unitArms = root;
				}
			}
			
			//Assault rifle
			tt = transform.FindChild ("assaultrifle_gun");
			if(tt != null){
				gunAssaultRifle = tt.GetComponent<Gun>();
				if(gunAssaultRifle != null){
					gunAssaultRifle.unitArms = root;
				}
			}
			//3way
			tt = transform.FindChild ("3way_gun");
			if(tt != null){
				gun3Way = tt.GetComponent<Gun>();
				if(gun3Way != null){
					gun3Way.unitArms = root;
				}
			}
			//Plasma
			tt = transform.FindChild ("plasma_gun");
			if(tt != null){
				gunPlasma = tt.GetComponent<Gun>();
				if(gunPlasma != null){
					gunPlasma.unitArms = root;
				}
			}
			
			//ShootHero
			//Hot rifle
			tt = transform.FindChild ("SH_hotrifle_gun");
			if(tt != null){
				gunSH_HotRifle = tt.GetComponent<Gun>();
				if(gunSH_HotRifle != null){
					gunSH_HotRifle.unitArms = root;
				}
			}
			
			//Flamethrower
			tt = transform.FindChild ("SH_flamethrower_gun");
			if(tt != null){
				gunSH_Flamethrower = tt.GetComponent<Gun>();
				if(gunSH_Flamethrower != null){
					gunSH_Flamethrower.unitArms = root;
				}
			}
			
			//Impulse
			tt = transform.FindChild ("SH_impulse_gun");
			if(tt != null){
				gunSH_Impulse = tt.GetComponent<Gun>();
				if(gunSH_Impulse != null){
					gunSH_Impulse.unitArms = root;
				}
			}
			
			//Laser
			tt = transform.FindChild ("SH_laser_gun");
			if(tt != null){
				gunSH_Laser = tt.GetComponent<Gun>();
				if(gunSH_Laser != null){
					gunSH_Laser.unitArms = root;
				}
			}
			
			//Vacuum
			tt = transform.FindChild ("SH_vacuum_gun");
			if(tt != null){
				gunSH_Vacuum = tt.GetComponent<Gun>();
				if(gunSH_Vacuum != null){
					gunSH_Vacuum.unitArms = root;
				}
			}
			
			//Banner
			tt = transform.FindChild ("SH_banner_gun");
			if(tt != null){
				gunSH_Banner = tt.GetComponent<Gun>();
				if(gunSH_Banner != null){
					gunSH_Banner.unitArms = root;
				}
			}
			
			//Mortar
			tt = transform.FindChild ("mortar_gun");
			if(tt != null){
				gunMortar = tt.GetComponent<Gun>();
				if(gunMortar != null){
					gunMortar.unitArms = root;
				}
			}
			
			//saw
			tt = transform.FindChild ("saw_gun");
			if(tt != null){
				gunSaw = tt.GetComponent<Gun>();
				if(gunSaw != null){
					gunSaw.unitArms = root;
				}
			}
			
			//repeater
			tt = transform.FindChild ("repeater_gun");
			if(tt != null){
				gunRepeater = tt.GetComponent<Gun>();
				if(gunRepeater != null){
					gunRepeater.unitArms = root;
				}
			}
			
			TakAnimMove();
#endregion
		}

		public void OnRandomWeapon(BoxWeapon boxGun, Gun excludeGun)
		{
			// Gun indices come from ShopManager's active weapons.
			System.Collections.Generic.LinkedList<int> activeGunList = SingleDontDestroy<SaveDatas.Shop.ShopManager>.instance.activeWeapons;
			// With a single entry, that gun is equipped directly, with no exclusion and no random
			// pick.
			if(activeGunList.Count < 2)
			{
				CurrentGun = GetGun((GunsList)activeGunList.First.Value);
				CurrentGun.boxGun = boxGun;
				TryShowBox(CurrentGun, boxGun);
				return;
			}
			if(excludeGun != null)
			{
				int excludeIndex = Calretro.Game.SaveDatas.Shop.Xml.Gun.GunIndedByName(excludeGun.name);
				// The excluded gun is removed only while more than two entries remain.
				if(excludeIndex > 0 && activeGunList.Count > 2)
				{
					activeGunList.Remove(excludeIndex);
				}
			}
			if(CurrentGun != null)
			{
				int currentIndex = Calretro.Game.SaveDatas.Shop.Xml.Gun.GunIndedByName(CurrentGun.name);
				if(currentIndex > 0)
				{
					activeGunList.Remove(currentIndex);
				}
			}
			// Walks the list to the ra-th entry; for example, list [3,5,7] with ra 1 equips gun 5.
			int ra = Utils.RandomRange(0, activeGunList.Count - 1);
			int index = 0;
			foreach(int i in activeGunList)
			{
				if(index == ra)
				{
					CurrentGun = GetGun((GunsList)i);
					CurrentGun.boxGun = boxGun;
					TryShowBox(CurrentGun, boxGun);
					break;
				}
				++index;
			}
		}
		
		/// <summary>
		/// Setting null throws the current gun away and leaves none active.
		/// </summary>
		public void ThrowActiveGun ()
		{
			CurrentGun = null;
		}
		
		public void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.green;
			Vector2 customGunThrow = gunThrowDirectionAndSpeed;
			
			if(GuyParent != null){
				float s = Mathf.Abs(customGunThrow.x);
				// Mirrors the facing rule ThrowGun uses, so the ray shows the real throw
				// direction.
				customGunThrow.x = GuyParent.Direction.x < 0? s : -s;
			}
			
			Gizmos.DrawRay(gunThrowPosition + (Vector2)transform.position, customGunThrow);
		}
		

		public bool IsGunExist(ThrowedGun thGun)
		{
			return this.GetGun(thGun.throwedGun) != null;
		}

		public void OnAnimationAbsolutely(string name, int clipIndex, float time)
		{
			spriteAnim.SetAnimationClipAndTime(name, time, clipIndex);
		}

		protected virtual void TakAnimMove()
		{
			spriteAnim = transform.GetComponent<AnimMoveSprite>();
			// Sets isDefoultIdle before calling Awake by hand, so the animator starts with it.
			spriteAnim.isDefoultIdle = true;
			spriteAnim.Awake();
		}
		
		///<summary>
		///Wyrzuca broń używaną przez gracza. I test jest czy dana broń jest w puli powiązanej z bronią którą wyrzucamy.
		///</summary>
		protected virtual void ThrowGun(string tag)
		{
			{
				// If the pool gives nothing for the tag, no gun is thrown.
				GameObject t = PoolManager.Instance.Pull(tag , transform.position, Quaternion.identity);
				if(t == null){
					return;
				}
				ThrowedGun thGun = t.GetComponent<ThrowedGun>();
				if(thGun != null)
				{
					thGun.boxGun = CurrentGun.boxGun;
				}
				Vector2 customGunThrow = gunThrowDirectionAndSpeed;
				float s = Mathf.Abs(customGunThrow.x);
				// The throw goes opposite to the facing. With (1,2) and the guy facing right, the
				// direction is (-1,2), giving velocity (-6,12) and spin 1000 × rotationSpeed.
				customGunThrow.x = GuyParent.Direction.x < 0? s : -s;
				t.transform.position = (Vector2)transform.position + gunThrowPosition;
				t.transform.rotation = Quaternion.identity;
				Rigidbody2D r = t.GetComponent<Rigidbody2D>();
				t.SetActive(true);
				if(r != null)
				{
					if(isReverseThrow)
					{
						customGunThrow.x *= -1;
					}
					r.WakeUp();
					r.velocity = customGunThrow * 6;
					r.angularVelocity = 1000 * (GuyParent.Direction.x < 0? -1 : 1) * (isReverseThrow ? -1 : 1) * rotationSpeed;
				}
			}
		}
		
		protected virtual void TryShowBox(Gun gun, BoxWeapon box)
		{
			// The box is shown only when a box was given and the guy has a multi-container.
			if(box != null && GuyParent.mgMultiContainer != null)
			{
				{
					gun.OnSupportOpenBox();
				}
			}
		}
		
		///<summary>
		///Pozyskiwanie konkretnej broni u dzicko. 
		///</summary>
		protected virtual Gun GetGun (GunsList activGun)
		{
			// Returns null for a missing child, and logs an error and returns null for any value
			// without a case.
			switch (activGun) {
			case GunsList.heavy:
				return gunHeavy;
			case GunsList.mini:
				return gunMini;
			case GunsList.rocket:
				return gunRocket;
			case GunsList.shoot:
				return gunShoot;
			case GunsList.uzi:
				return gunUzi;
			case GunsList.blaster:
				return gunBlaster;
			case GunsList.assaultrifle:
				return gunAssaultRifle;
			case GunsList.threeway:
				return gun3Way;
			case GunsList.plasma:
				return gunPlasma;
			case GunsList.SH_hotrifle:
				return gunSH_HotRifle;
			case GunsList.SH_flamethrower:
				return gunSH_Flamethrower;
			case GunsList.SH_impulse:
				return gunSH_Impulse;
			case GunsList.SH_laser:
				return gunSH_Laser;
			case GunsList.SH_vacuum:
				return gunSH_Vacuum;
			case GunsList.SH_banner:
				return gunSH_Banner;
			case GunsList.mortar:
				return gunMortar;
			case GunsList.saw:
				return gunSaw;
			case GunsList.repeater:
				return gunRepeater;
			default:
				Debug.LogError(string.Format("GunsManager: GetGun - i don't have instance of gun in gun list [ {0}:{1} ]", (int)activGun, activGun.ToString()));
				break;
			}
			return null;
		}
	}
}
