/*
 * Runs the shop screen: it finds the category panel, items panel and cash text under "Main", and
 * drives a two-state States machine through string markers and stored objects. OnGuyInShop,
 * OnGuyOutShop and OnButtonExit only post markers. StIdle waits for "guy"; StGuyInShop then
 * notifies the guy and the category panel, shows the animator, hides VControl and waits for that
 * guy to leave or for the exit button. On leaving it reverses those steps and returns to StIdle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Calretro.Game.Singleton;
using Calretro.Game.State;
using Calretro.Game.Gui.Shop;
using Calretro.Game.SaveDatas.Shop;
using Calretro.Game.Inputs.VControl;

namespace Calretro.Game.Gui.Shop
{
    /// <summary>
    /// Pulse settings shared by the arrows of UIShopCategory and UIShopItems: sound, duration in
    /// seconds, tint and scale.
    /// </summary>
    [System.Serializable]
    public class ArrowClick
    {
        public AudioSource sound;
        public float time = 0.15f;
        public Color color = Color.white;
        public float scale = 1.25f;
    }

    /// <summary>
    /// For Singleton instance use UIShopManager.instance
    /// </summary>
    public class UIShopManager : SingleTemp<UIShopManager>
    {
        UIShopCategory uiCategory;
        UIShopItems uiItems;
        Text currentCash;

        States states;

        Animator anims;

        public bool IsShopHide
        {
            get
            {
                return anims.GetCurrentAnimatorStateInfo(0).IsName("UI_Shop_idle");
            }
        }

        /// <summary>
        /// UIShopItems reads this so it accepts horizontal input only while the machine is in
        /// StGuyInShop.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return states == new States.StateMethod(StGuyInShop);
            }
        }

        public void OnGuyInShop(Calretro.Game.Units.Player.Guy guy, ShopTrigger sTrigger)
        {
            // The items panel gets the guy at once, while everything else waits for StIdle to
            // consume the "guy" marker.
            uiItems.CurrentGuy = guy;

            states.SetMarkerBool("guy", true);
            states.SetStorage("guy", guy);
            states.SetStorage("trigger", sTrigger);
        }

        public void OnGuyOutShop(Calretro.Game.Units.Player.Guy guy)
        {
            states.SetMarkerBool("guy out", true);
            states.SetStorage("guy out", guy);
        }

        public void OnCategorySelected(string name)
        {
            uiItems.OnCategorySelected(name);
        }

        /// <summary>
        /// Also called from Start for the first value.
        /// </summary>
        public void OnBuy()
        {
            currentCash.text = ShopManager.instance.allCollectedCoints.ToString();
        }

        public void OnButtonExit()
        {
            states.SetMarkerBool("clouse-shop", true);
        }

        public void Start()
        {
            Transform root = this.transform.FindChild("Main");
            uiCategory = root.FindChild("Category").GetComponent<UIShopCategory>();
            uiItems = root.FindChild("Items").GetComponent<UIShopItems>();
            currentCash = root.FindChild("Cash_Counter").GetComponent<Text>();
            anims = this.transform.GetComponent<Animator>();

            OnBuy();

            states = new States(StIdle, true);
        }

        public void Update()
        {
            if (states)
                states.Update();
        }

        IEnumerator<bool> StIdle()
        {
            // Clearing on entry drops markers and objects left from the previous visit, such as a
            // "guy out" sent while idle.
            states.CleanMarker();
            states.CleanStorage();

            while (true)
            {
                if (states.GetMarkerBoolAndClean("guy"))
                {
                    states.SetState(StGuyInShop);
                    break;
                }
                yield return true;
            }
        }

        IEnumerator<bool> StGuyInShop()
        {
            Calretro.Game.Units.Player.Guy guy = states.GetStorageAndClean("guy") as Calretro.Game.Units.Player.Guy;
            ShopTrigger trigger = states.GetStorageAndClean("trigger") as ShopTrigger;

            guy.OnShopIn();

            uiCategory.OnGuyInShop(guy);
            anims.SetBool("show", true);

            if (VControl.instance != null)
            {
                VControl.instance.OnHideOn2();
            }

            while (true)
            {
                if (states.GetMarkerBoolAndClean("guy out"))
                {
                    Calretro.Game.Units.Player.Guy guyOut = states.GetStorageAndClean("guy out") as Calretro.Game.Units.Player.Guy;
                    // A "guy out" for another guy is consumed and ignored, so the shop stays open.
                    if (guyOut == guy)
                    {
                        states.SetState(StIdle);
                        break;
                    }
                }

                // After the exit button the guy is told to leave, and the state waits for the next
                // "guy out" marker without comparing guys.
                if (states.GetMarkerBoolAndClean("clouse-shop"))
                {
                    guy.OnShopButtonExit();
                    do
                    {
                        yield return true;
                    } while (!states.GetMarkerBoolAndClean("guy out"));
                    states.SetState(StIdle);
                    break;
                }

                yield return true;
            }

            // Runs in the same step as SetState(StIdle) and break, since no yield separates them.
            // It undoes the opening steps, and clearing the items' guy starts their delayed reset.
            if (VControl.instance != null)
            {
                VControl.instance.OnHideOff2();
            }

            trigger.OnGuyShopOut();

            uiCategory.OnGuyOut();
            uiItems.CurrentGuy = null;
            anims.SetBool("show", false);
        }
    }
}
