using System.Collections.Generic;
using Calretro.Game.Singleton;

namespace Calretro.Game.SaveDatas.Achieve
{
	/// <summary>
	/// The achievements got on this machine, kept in the save data whether Steam runs or not.
	/// </summary>
	public class AchieveLocal : SingleDontDestroy<AchieveLocal>
	{
		public const string DATA_PATH = "/Data/achievements.xml";

		List<string> achieved;

		public override void Awake()
		{
			base.Awake();
			achieved = SaveXml.Load<List<string>>(DATA_PATH) ?? new List<string>();
		}

		public bool IsAchievementExist(string name)
		{
			return achieved.Contains(name);
		}

		public void SetAchieveAdded(string name)
		{
			if (!achieved.Contains(name))
			{
				achieved.Add(name);
				SaveXml.Save(DATA_PATH, achieved);
			}
		}

		public void RemoveAchieve(string name)
		{
			if (achieved.Remove(name))
			{
				SaveXml.Save(DATA_PATH, achieved);
			}
		}
	}
}
