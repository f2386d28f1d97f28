using Calretro.Game.Singleton;
using Calretro.Game.SaveDatas.Map.Xml;

namespace Calretro.Game.SaveDatas.Map
{
	/// <summary>
	/// The completed levels from the save data, and what the guy collects in the level being played.
	/// </summary>
	public class MapManager : SingleDontDestroy<MapManager>
	{
		public const string DATA_PATH = "/Data/map.xml";

		Mapdoc doc;

		public int coinsCollect { get; private set; }
		public Weapon weaponCollect { get; private set; }

		public override void Awake()
		{
			base.Awake();
			doc = SaveXml.Load<Mapdoc>(DATA_PATH) ?? new Mapdoc();
		}

		public void OnLevelWasLoaded()
		{
			coinsCollect = 0;
			weaponCollect = null;
		}

		/// <summary>The saved level, null for a level never completed.</summary>
		public Level GetLevel(string name)
		{
			return doc.levels.Find(l => l.name == name);
		}

		public void OnCollectCoins(int value)
		{
			coinsCollect += value;
		}

		public void OnCollectGun(string name)
		{
			weaponCollect = new Weapon { name = name };
		}
	}
}
