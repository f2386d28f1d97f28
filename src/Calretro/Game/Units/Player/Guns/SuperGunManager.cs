/*
 * Finds two named child guns, binds each to the Guy two transform levels up, then calls
 * TakAnimMove. The base GunsManager reaches the guns through GetGun, which maps the two big-gun
 * entries of GunsList to them.
 */
namespace Calretro.Game.Units.Player.Guns {
	using UnityEngine;
	using Calretro.Game;
	using Calretro.Game.State;
	using Calretro.Game.Units.Property;
	using Calretro.Game.Units.Player.Property;
	using Calretro.Game.SaveLoadGame;
	using Calretro.Game.Guns;
	
	public class SuperGunManager : GunsManager {
		private Gun gunBigMini;
		private Gun gunBigTurret;
	
		public override void Awake() {
			Transform tr = null;
			// The Guy sits on the grandparent transform. A missing child or Gun component leaves
			// that field null and no owner is set.
			var pl = transform.parent.parent.GetComponent<Guy>();
			tr = transform.FindChild("G_BIG_mini");
			if (tr != null) {
				gunBigMini = tr.GetComponent<Gun>();
				if (gunBigMini != null) {
					gunBigMini.unitArms = pl;
				}
			}
			tr = transform.FindChild("G_BIG_turret");
			if (tr != null) {
				gunBigTurret = tr.GetComponent<Gun>();
				if (gunBigTurret != null) {
					gunBigTurret.unitArms = pl;
				}
			}
			TakAnimMove();
		}
		
		/// <summary>
		/// Any GunsList value other than the two big guns returns null.
		/// </summary>
		protected override Gun GetGun(GunsList activGun) {
	       switch (activGun) {
	           case GunsList.GB_mini:
					return gunBigMini;
	           case GunsList.GB_turret:
	               return gunBigTurret;
	       }
			return null;
		}
	}
}
