using Steamworks;

namespace Calretro.Game.SteamAchievements
{
	/// <summary>One of the game's achievements in Steam, by its Steam name.</summary>
	public class Achievement
	{
		readonly string id;

		/// <summary>the game's own name of it, as the local record keeps it</summary>
		public string secondName { get; private set; }

		Achievement(string id, string secondName)
		{
			this.id = id;
			this.secondName = secondName;
		}

		/// <summary>The achievement, or null when Steam has no such achievement.</summary>
		public static Achievement Build(SteamAchieveManager.AchieveNames name)
		{
			string id = SteamAchieveManager.GetId(name);
			bool achieved;
			if (id == null || !SteamUserStats.GetAchievement(id, out achieved))
			{
				return null;
			}
			return new Achievement(id, name.ToString());
		}

		public bool isAchieved
		{
			get
			{
				bool achieved;
				return SteamUserStats.GetAchievement(id, out achieved) && achieved;
			}
		}

		public void Achieve()
		{
			SteamUserStats.SetAchievement(id);
			SteamUserStats.StoreStats();
		}

		public void Reset()
		{
			SteamUserStats.ClearAchievement(id);
			SteamUserStats.StoreStats();
		}
	}
}
