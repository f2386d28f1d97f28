/*
 * Reveals the collected weapon on the result panel. If MapManager holds a weapon, this object's
 * own Animator gets "weapon_show" set and the child named after the weapon is activated. Hiding
 * clears only that bool.
 */
using UnityEngine;
using Calretro.Game.SaveDatas.Map;
using Calretro.Game.SaveDatas.Map.Xml;
using Calretro.Game.Fx;
using Calretro.Game.Singleton;

namespace Calretro.Game.Gui.SingleScene.LevelCompleted
{
    public class UICompleteWeapons : IUIComplete
    {
        /// <summary>
        /// This is the component on this object, separate from the parent Animator the base class
        /// reads for fade and completion.
        /// </summary>
        private Animator anime;
        //--
        public override void Start()
        {
            base.Start();
            anime = GetComponent<Animator>();
        }

        public override void ShowResult()
        {
            Weapon weapon = SingleDontDestroy<MapManager>.instance.weaponCollect;
            if (weapon != null)
            {
                anime.SetBool("weapon_show", true);
                // The icon is found by the weapon's name and stays active after HideResult.
                GameObject weaponIcon = transform.FindChild(weapon.name).gameObject;
                weaponIcon.SetActive(true);
            }
        }

        public override void HideResult()
        {
            anime.SetBool("weapon_show", false);
        }
    }
}
