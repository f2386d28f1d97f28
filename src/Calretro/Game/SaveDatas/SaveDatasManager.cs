/*
 * Tells whether a continue point is saved and loads its level; both read and parse the save
 * afresh, and without a save continuing does nothing.
 */
using Calretro.Game.Fx;
using Calretro.Game.Singleton;

namespace Calretro.Game.SaveDatas
{
	public class SaveDatasManager : SingleDontDestroy<SaveDatasManager>
	{
		public const string DATA_PATH = "/Data/savepoint.xml";

		public bool isSavePoint { get { return SaveXml.Load<SavePoint>(DATA_PATH) != null; } }

		public void OnLoadContinue()
		{
			SavePoint point = SaveXml.Load<SavePoint>(DATA_PATH);
			if (point != null)
			{
				FxLoaderView.LoadScene(point.level);
			}
		}
	}
}
