using UnityEngine;
using Calretro.Game.Units.Player;

namespace Calretro.Game.Gui.Shop
{
	/// <summary>
	/// The shop's place in the level: a guy coming in opens the shop, going out closes it.
	/// It takes one guy at a time, until the shop tells it he is out.
	/// </summary>
	public class ShopTrigger : MonoBehaviour
	{
		bool isFree = true;

		public void OnTriggerEnter2D(Collider2D other)
		{
			Guy guy = other.GetComponent<Guy>();
			if (guy != null && isFree && UIShopManager.instance != null)
			{
				isFree = false;
				UIShopManager.instance.OnGuyInShop(guy, this);
			}
		}

		public void OnTriggerExit2D(Collider2D other)
		{
			Guy guy = other.GetComponent<Guy>();
			if (guy != null && UIShopManager.instance != null)
			{
				UIShopManager.instance.OnGuyOutShop(guy);
			}
		}

		public void OnGuyShopOut()
		{
			isFree = true;
		}
	}
}
