/*
 * Shows the items of the selected shop category one at a time, with left and right arrows. Each
 * child of "units" becomes a Units group whose Name is matched against the category name that
 * UIShopManager forwards through OnCategorySelected. The matching group becomes currentUnit, which
 * hides the previous group and shows the new one. A States machine, advanced from Update, waits in
 * StIdle for a selection or horizontal input and briefly enters StSelectedCategory, StGoLeft or
 * StGoRight. Clearing CurrentGuy starts a delayed reset of the current group to its first item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Calretro.Game.State;
using Calretro.Game.Singleton;

namespace Calretro.Game.Gui.Shop
{
    public class UIShopItems : MonoBehaviour
    {
        /// <summary>
        /// Wraps one category group: the group object plus its children, each child an item, with
        /// currentIndexUnit pointing at the item shown.
        /// </summary>
        class Units
        {
            GameObject centralUnit;
            List<GameObject> allUnits = new List<GameObject>();
            int currentIndexUnit = 0;

            /// <summary>
            /// Every item starts hidden. The first one becomes visible when the group is switched
            /// through activeUnit.
            /// </summary>
            public Units(Transform tm)
            {
                Name = tm.name;
                centralUnit = tm.gameObject;
                foreach (Transform el in tm)
                {
                    allUnits.Add(el.gameObject);
                    el.gameObject.SetActive(false);
                }
            }

            public string Name
            {
                get;
                private set;
            }

            public bool activeUnit
            {
                get
                {
                    return centralUnit.activeSelf;
                }
                // Both showing and hiding go through SetFirstElement, so switching category
                // returns the group to its first item.
                set
                {
                    centralUnit.SetActive(value);
                    SetFirstElement();
                }
            }

            public bool isLeft
            {
                get
                {
                    return currentIndexUnit < 1;
                }
            }

            /// <summary>
            /// With four items, index 0 makes isLeft true and index 3 makes isRight true. With one
            /// item both are true, so HideShowArrow hides both arrows.
            /// </summary>
            public bool isRight
            {
                get
                {
                    return currentIndexUnit >= allUnits.Count - 1;
                }
            }

            /// <summary>
            /// Hides every item, then shows item 0. The group needs at least one child, or indexing
            /// item 0 throws.
            /// </summary>
            public void SetFirstElement()
            {
                foreach (GameObject el in allUnits)
                {
                    el.SetActive(false);
                }
                allUnits[0].SetActive(true);
                currentIndexUnit = 0;
            }

            /// <summary>
            /// Returns whether a step happened, and StGoLeft pulses the arrow only on true. GoRight
            /// mirrors this at the last index.
            /// </summary>
            public bool GoLeft()
            {
                if (currentIndexUnit > 0)
                {
                    allUnits[currentIndexUnit].SetActive(false);
                    currentIndexUnit--;
                    allUnits[currentIndexUnit].SetActive(true);
                    return true;
                }
                return false;
            }

            public bool GoRight()
            {
                if (currentIndexUnit < allUnits.Count - 1)
                {
                    allUnits[currentIndexUnit].SetActive(false);
                    currentIndexUnit++;
                    allUnits[currentIndexUnit].SetActive(true);
                    return true;
                }
                return false;
            }

            public void ResetItems()
            {
                allUnits[currentIndexUnit].SetActive(false);
                SetFirstElement();
            }
        }

        public ArrowClick clickProperty;

        List<Units> units = new List<Units>();
        Calretro.Game.State.States states;

        Transform arrowLeft, arrowRight;
        Image arrowLeftImg, arrowRightImg;
        Color arrowLeftBackupColor, arrowRightBackupColor;
        bool isArrowBig = false;


        Units _currentUnits = null;
        Calretro.Game.Units.Player.Guy _guy = null;

        /// <summary>
        /// Accepts null. The old group is deactivated before the field changes and the new one is
        /// activated after it.
        /// </summary>
        Units currentUnit
        {
            get
            {
                return _currentUnits;
            }
            set
            {
                if (_currentUnits != null)
                {
                    _currentUnits.activeUnit = false;
                }
                _currentUnits = value;

                if (_currentUnits != null)
                {
                    _currentUnits.activeUnit = true;
                }
            }
        }

        public Calretro.Game.Units.Player.Guy CurrentGuy
        {
            get
            {
                return _guy;
            }
            // Clearing the guy starts ShowFirstUnit, which resets the current group two seconds
            // later. Setting a guy does nothing else here.
            set
            {
                _guy = value;
                if (_guy == null)
                {
                    StartCoroutine(ShowFirstUnit());
                }
            }
        }

        /// <summary>
        /// Messages from the public callbacks, consumed by the states on a later frame. The click
        /// flags are read only while a guy is present and the shop is open, so a click made
        /// otherwise stays pending.
        /// </summary>
        string msgSelected = null;
        bool msgClickLeft = false;
        bool msgClickRight = false;

        #region Public Methods
        public void OnCategorySelected(string name)
        {
            msgSelected = name;
        }
        public void OnButtonClickLeft()
        {
            msgClickLeft = true;
        }
        public void OnButtonClickRight()
        {
            msgClickRight = true;
        }
        #endregion

        #region Events
        public void Start()
        {
            // Children of "units" are taken in hierarchy order, and their names must match the
            // category names reported by UIShopCategory.
            foreach (Transform tm in this.transform.FindChild("units"))
            {
                units.Add(new Units(tm));
            }

            arrowLeft = this.transform.FindChild("arrow_left");
            arrowRight = this.transform.FindChild("arrow_right");

            arrowLeftImg = arrowLeft.GetComponent<Image>();
            arrowRightImg = arrowRight.GetComponent<Image>();

            arrowLeftBackupColor = arrowLeftImg.color;
            arrowRightBackupColor = arrowRightImg.color;

            states = new States(StIdle, true);
        }

        public void Update()
        {
            if (states)
                states.Update();
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Same pulse as in UIShopCategory: the arrow is scaled and tinted for clickProperty.time
        /// seconds, then the saved colour is restored, with isArrowBig true meanwhile.
        /// </summary>
        IEnumerator ShowArrowBig(Transform tm, Image img, Color backup)
        {
            isArrowBig = true;

            if (clickProperty.sound != null)
                clickProperty.sound.Play();

            tm.localScale = new Vector3(clickProperty.scale, clickProperty.scale, 1f);
            img.color = clickProperty.color;
            yield return new WaitForSeconds(clickProperty.time);

            tm.localScale = Vector3.one;
            img.color = backup;

            isArrowBig = false;

            yield break;
        }

        /// <summary>
        /// With no current group both arrows are hidden. Otherwise each arrow hides at its own end
        /// of the item list.
        /// </summary>
        void HideShowArrow()
        {
            if (currentUnit == null || currentUnit.isLeft)
            {
                arrowLeft.gameObject.SetActive(false);
            }
            else if (!arrowLeft.gameObject.activeSelf)
            {
                arrowLeft.gameObject.SetActive(true);
            }
            if (currentUnit == null || currentUnit.isRight)
            {
                arrowRight.gameObject.SetActive(false);
            }
            else if (!arrowRight.gameObject.activeSelf)
            {
                arrowRight.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Waits two seconds, then puts the current group back on its first item and refreshes the
        /// arrows.
        /// </summary>
        IEnumerator ShowFirstUnit()
        {
            yield return new WaitForSeconds(2f);
            currentUnit.ResetItems();
            HideShowArrow();
        }
        #endregion

        #region States
        /// <summary>
        /// HideShowArrow runs on each entry, so the arrows refresh after every move or selection. A
        /// pending selection is handled before any input.
        /// </summary>
        IEnumerator<bool> StIdle()
        {
            HideShowArrow();

            while (true)
            {
                if (msgSelected != null)
                {
                    states.SetState(StSelectedCategory);
                    break;
                }
                if (CurrentGuy != null && UIShopManager.instance.IsOpen)
                {
                    Vector3 value = CurrentGuy.ControlHorizontal;
                    // Only a full deflection starts a move: an x of -1 moves left, while -0.5 does
                    // nothing. Left is tested before right.
                    if (value.x <= -1f || msgClickLeft)
                    {
                        msgClickLeft = false;
                        states.SetState(StGoLeft);
                        break;
                    }
                    else if (value.x >= 1f || msgClickRight)
                    {
                        msgClickRight = false;
                        states.SetState(StGoRight);
                        break;
                    }
                }
                yield return true;
            }
            yield break;
        }

        /// <summary>
        /// Moves at most one item and pulses the arrow only when a step happened and no pulse is
        /// running. The loop ends once x is no longer below 0 or the guy is cleared, a looser test
        /// than the -1 that started the move.
        /// </summary>
        IEnumerator<bool> StGoLeft()
        {
            if (currentUnit != null && currentUnit.GoLeft() && !isArrowBig)
                StartCoroutine(ShowArrowBig(arrowLeft, arrowLeftImg, arrowLeftBackupColor));

            states.SetState(StIdle);
            do
            {
                yield return true;
                if (CurrentGuy == null)
                    break;
            } while (CurrentGuy.ControlHorizontal.x < 0f);

            yield break;
        }

        /// <summary>
        /// Mirror of StGoLeft. Its loop ends once x is no longer above 0.
        /// </summary>
        IEnumerator<bool> StGoRight()
        {
            if (currentUnit != null && currentUnit.GoRight() && !isArrowBig)
                StartCoroutine(ShowArrowBig(arrowRight, arrowRightImg, arrowRightBackupColor));

            states.SetState(StIdle);
            do
            {
                yield return true;
                if (CurrentGuy == null)
                    break;
            } while (CurrentGuy.ControlHorizontal.x > 0f);

            yield break;
        }

        /// <summary>
        /// Takes the first group whose Name equals the message. An unknown name leaves the current
        /// group as it is, and the message is cleared in both cases.
        /// </summary>
        IEnumerator<bool> StSelectedCategory()
        {

            Units findUnit = null;
            foreach (Units u in units)
            {
                if (u.Name == msgSelected)
                {
                    findUnit = u;
                    break;
                }
            }

            msgSelected = null;

            if (findUnit != null)
            {
                currentUnit = findUnit;
            }

            states.SetState(StIdle);

            yield return true;
        }
        #endregion
    }
}
