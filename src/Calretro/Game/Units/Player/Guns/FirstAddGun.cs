/*
 * Gun pickup placed in a map: OnTake reports the gun's name to MapManager and hides the object.
 * Start hides it at once when ShopManager's IsCheckGun returns true for that gun.
 */
using UnityEngine;
using Calretro.Game.SaveDatas.Map;
using Calretro.Game.Singleton;
using Calretro.Game.SaveDatas.Shop;

namespace Calretro.Game.Units.Player.Guns
{
	public class FirstAddGun : MonoBehaviour 
	{
		public void OnTake(ThrowedGun gun)
		{
			SingleDontDestroy<MapManager>.instance.OnCollectGun(gun.throwedGun.ToString());
			gameObject.SetActive(false);
		}

		public void Start()
		{
			if(SingleDontDestroy<ShopManager>.instance.IsCheckGun(GetComponent<ThrowedGun>().throwedGun.ToString()))
			{
				gameObject.SetActive(false);
			}
		}
	}
}
