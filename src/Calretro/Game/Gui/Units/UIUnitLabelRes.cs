/*
 * Lets the player step through the screen resolutions and apply one. Awake caches the label and
 * the left and right buttons with their colours. One second after startup, Start builds a linked
 * list from Screen.resolutions and finds the node for the current resolution. ChangeLeft and
 * ChangeRight move along that list, update the label and pulse the pressed button, and
 * ConfirmSelected applies the chosen size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.Gui.Units
{
    public class UIUnitLabelRes : MonoBehaviour
    {
        public AudioSource audioSource = null;
        public bool isPress
        {
            get;
            private set;
        }
        public Color colorPress = Color.red;
        public float maxSizePress = 1.2f;
        public float showPressTime = 0.2f;

        Text txt;
        LinkedList<Resolution> allResolutions;
        LinkedListNode<Resolution> currentResolution;

        Transform leftButton, rightButton;
        Image leftColor, rightColor;
        Color leftBackup, rightBackup;

        /// <summary>
        /// Write-only. It formats a resolution as width x height, such as "1920x1080".
        /// </summary>
        Resolution Txt
        {
            set
            {
                txt.text = string.Format("{0}x{1}", value.width, value.height);
            }
        }

        public void Awake()
        {
            txt = this.transform.FindChild("Text").GetComponent<Text>();
            leftButton = this.transform.FindChild("left");
            rightButton = this.transform.FindChild("right");

            leftColor = leftButton.GetComponent<Image>();
            rightColor = rightButton.GetComponent<Image>();
            leftBackup = leftColor.color;
            rightBackup = rightColor.color;
        }

        public IEnumerator Start()
        {
            yield return new WaitForSeconds(1f);
            // Matching uses width and height only and takes the first node that fits. If none
            // fits, currentResolution stays null and the change and confirm methods do nothing, as
            // they also do during the first second.
            allResolutions = new LinkedList<Resolution>(Screen.resolutions);
            LinkedListNode<Resolution> currentRes = allResolutions.First;
            do
            {
                if (currentRes.Value.width == Screen.currentResolution.width)
                {
                    if (currentRes.Value.height == Screen.currentResolution.height)
                    {
                        currentResolution = currentRes;
                        break;
                    }
                }
                currentRes = currentRes.Next;
            } while (currentRes != null);
            Txt = Screen.currentResolution;
        }

        public void ChangeLeft()
        {
            // At either end of the list, Previous or Next is null, so the selection stops there
            // without wrapping.
            LinkedListNode<Resolution> change = currentResolution != null ? currentResolution.Previous : null;
            if (change != null)
            {
                currentResolution = change;
                Txt = currentResolution.Value;
                StartCoroutine(ShowSelected(leftButton, leftColor));
            }
        }

        public void ChangeRight()
        {
            LinkedListNode<Resolution> change = currentResolution != null ? currentResolution.Next : null;
            if (change != null)
            {
                currentResolution = change;
                Txt = currentResolution.Value;
                StartCoroutine(ShowSelected(rightButton, rightColor));
            }
        }

        public void ConfirmSelected()
        {
            // Keeps the current fullscreen flag, so only width and height change.
            if (currentResolution != null)
                Screen.SetResolution(currentResolution.Value.width, currentResolution.Value.height, Screen.fullScreen);
        }

        /// <summary>
        /// The restore colour comes from the values saved in Awake, so a pulse that starts during
        /// another still ends on the original colour. isPress is true while the pulse lasts.
        /// </summary>
        IEnumerator ShowSelected(Transform button, Image img)
        {
            isPress = true;
            if (audioSource != null)
                audioSource.Play();
            button.transform.localScale = Vector3.one * maxSizePress;
            Color backupColor = img == leftColor ? leftBackup : rightBackup;
            img.color = colorPress;
            yield return new WaitForSeconds(showPressTime);
            button.transform.localScale = Vector3.one;
            img.color = backupColor;
            isPress = false;
            yield break;
        }
    }
}
