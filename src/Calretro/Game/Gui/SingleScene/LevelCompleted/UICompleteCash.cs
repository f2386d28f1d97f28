/*
 * When the result panel appears, writes MapManager's coinsCollect as plain text into the inherited
 * count label. Hiding changes nothing.
 */
using UnityEngine;
using Calretro.Game.SaveDatas.Map;
using Calretro.Game.Singleton;

namespace Calretro.Game.Gui.SingleScene.LevelCompleted
{
    public class UICompleteCash : IUIComplete 
    {
        public override void Start()
        {
            base.Start();
        }

        public override void ShowResult()
        {
            txt.text = SingleDontDestroy<MapManager>.instance.coinsCollect.ToString();
        }

        public override void HideResult()
        {
        }
    }
}
