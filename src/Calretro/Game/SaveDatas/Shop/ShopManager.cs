using System.Collections.Generic;
using Calretro.Game.Singleton;
using Calretro.Game.SaveDatas.Shop.Xml;
using Calretro.Game.Units.Player.Guns;

namespace Calretro.Game.SaveDatas.Shop
{
	/// <summary>
	/// The coins in the bank and the guns owned, from the save data. A new game owns the heavy gun.
	/// </summary>
	public class ShopManager : SingleDontDestroy<ShopManager>
	{
		public const string DATA_PATH = "/Data/shop.xml";

		Shopdoc doc;

		public int allCollectedCoints { get { return doc.coins; } }

		/// <summary>GunsList indexes of the owned guns, a new list each read.</summary>
		public LinkedList<int> activeWeapons
		{
			get
			{
				LinkedList<int> list = new LinkedList<int>();
				foreach (Gun g in doc.guns)
				{
					list.AddLast((int)Gun.GunFromTagName(g.name));
				}
				return list;
			}
		}

		public override void Awake()
		{
			base.Awake();
			doc = SaveXml.Load<Shopdoc>(DATA_PATH);
			if (doc == null)
			{
				doc = new Shopdoc();
				doc.guns.Add(new Gun { name = GunsList.heavy.ToString() });
			}
		}

		public bool IsCheckGun(string name)
		{
			return doc.guns.Exists(g => g.name == name);
		}
	}
}
