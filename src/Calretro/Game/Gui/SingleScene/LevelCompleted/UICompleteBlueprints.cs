/*
 * Shows collected blueprint parts for the current level as "collected / total". The count comes
 * from MapManager's level record, looked up by FxLoaderView.currentLevelName.
 */
using UnityEngine;
using Calretro.Game.SaveDatas.Map;
using Calretro.Game.Fx;
using Calretro.Game.SaveDatas.Map.Xml;
using Calretro.Game.Singleton;

namespace Calretro.Game.Gui.SingleScene.LevelCompleted
{
    public class UICompleteBlueprints : IUIComplete
    {
        /// <summary>
        /// Used only as the displayed total. For example, 3 collected shows "3 / 5".
        /// </summary>
        public int blueprintAllParts = 5;

        //--
        public override void Start()
        {
            base.Start();
        }

        public override void ShowResult()
        {
            Level level = SingleDontDestroy<MapManager>.instance.GetLevel(FxLoaderView.currentLevelName);
            if(level != null && level.blueprint != null)
            {
                txt.text = string.Format("{0} / {1}",  level.blueprint.collected, blueprintAllParts);
            }
            else
            {
                // A missing level or blueprint record shows "0 / 5" with the default total.
                txt.text = string.Format("0 / {0}", blueprintAllParts);
            }
        }

        public override void HideResult()
        {
        }
    }
}
