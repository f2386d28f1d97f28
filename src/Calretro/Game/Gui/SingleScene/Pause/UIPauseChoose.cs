/*
 * A yes/no selector inside the pause stripe that reads its input from the parent UIPauseStripe. It
 * stays hidden until isShow is set from outside. It then opens on "no", shows the frame, and waits
 * for input. Left and right input switches the choice. Each switch flashes an arrow through the
 * parent for timeOnChange seconds of unscaled time, then waits until the direction is released.
 * Confirming "yes" stores the result and moves to a final state. Confirming "no" only stores the
 * result. Clearing isShow returns the selector to hidden and resets the result to wait.
 */
using UnityEngine;
using System.Collections;
using Calretro.Game.Inputs;
using Calretro.Game.Singleton;
using Calretro.Game.State;
using System.Collections.Generic;

namespace Calretro.Game.Gui.SingleScene.Pause
{
    public class UIPauseChoose : MonoBehaviour
    {
        /// <summary>
        /// Callers poll usedResult. It goes back to wait whenever an idle state is entered.
        /// </summary>
        public enum UsedResult : int
        {
            wait,
            yes,
            no,
        }
        public AudioSource audioClick;
        public float sizeOnChange = 1.2f;
        public Color colorOnChange = Color.red;
        /// <summary>
        /// Measured with Time.unscaledTime, so the highlight still ends while UIPauseLevel holds
        /// Time.timeScale at 0.
        /// </summary>
        public float timeOnChange = 0.25f;

        //--
        private GameObject txtYes;
        private GameObject txtNo;
        private GameObject frame;
        private States state;
        private UIPauseStripe parent;
        private UsedResult _usedResult;

        //--
        public UsedResult usedResult 
        {
            get { return _usedResult; }
            private set { _usedResult = value; }
        }
        /// <summary>
        /// Set from outside. It is checked only in the idle states. StOnExit ignores it, so once
        /// "yes" is chosen, clearing it has no effect.
        /// </summary>
        public bool isShow
        {
            get;
            set;
        }

        //--
        public void Awake()
        {
            txtYes = transform.FindChild("yes").gameObject;
            txtNo = transform.FindChild("no").gameObject;
            frame = transform.FindChild("frame").gameObject;
            //--
            parent = transform.parent.GetComponent<UIPauseStripe>();
        }
        public void Start()
        {
            state = new States(StIdle, false);
        }
        public void Update()
        {
            // state is null until Start runs, so an Update before Start does nothing.
            if (state != null)
            {
                state.Update();
            }
        }

        //--
        private IEnumerator<bool> StIdle()
        {
            usedResult = UsedResult.wait;
            //--
            txtYes.SetActive(false);
            txtNo.SetActive(false);
            //--
            frame.SetActive(false);
            while (true)
            {
                if(isShow)
                {
                    state.SetState(StFirstShow);
                    break;
                }
                yield return true;
            }
        }
        /// <summary>
        /// Always opens on "no": the "no" label is shown, and after one frame the machine moves to
        /// StIdleNo.
        /// </summary>
        private IEnumerator<bool> StFirstShow()
        {
            txtYes.SetActive(false);
            txtNo.SetActive(true);
            //--
            frame.SetActive(true);
            yield return true;
            state.SetState(StIdleNo);
        }
        private IEnumerator<bool> StIdleYes()
        {
            usedResult = UsedResult.wait;
            while (true)
            {
                // A positive direction moves the choice toward "no". StIdleNo uses a negative
                // direction to move toward "yes".
                if (parent.isMovePressDirection > 0)
                {
                    state.SetState(StChangeToNo);
                    break;
                }
                //--
                if (!isShow)
                {
                    state.SetState(StIdle);
                    break;
                }
                //--
                if (parent.isPressA)
                {
                    // StOnExit never leaves, so "yes" stays the result for the life of this
                    // object.
                    usedResult = UsedResult.yes;
                    state.SetState(StOnExit);
                    break;
                }
                yield return true;
            }
        }
        private IEnumerator<bool> StIdleNo()
        {
            usedResult = UsedResult.wait;
            while (true)
            {
                //--
                if (parent.isMovePressDirection < 0)
                {
                    state.SetState(StChangeToYes);
                    break;
                }
                //--
                if (!isShow)
                {
                    state.SetState(StIdle);
                    break;
                }
                //--
                if (parent.isPressA)
                {
                    // The state doesn't change here, so usedResult stays no. It goes back to wait
                    // only when another idle state is entered, for example after switching to
                    // "yes".
                    usedResult = UsedResult.no;
                }
                yield return true;
            }
        }
        private IEnumerator<bool> StChangeToYes()
        {
            txtYes.SetActive(true);
            txtNo.SetActive(false);
            //--
            float time = Time.unscaledTime + timeOnChange;
            parent.OnShowArrowLeft(sizeOnChange, colorOnChange);
            //--
            do
            {
                yield return true;
            }
            while(Time.unscaledTime < time);
            parent.OnShowArrowLeftNormal(); 
            // Waiting for release stops a held direction from switching again on the next frame.
            do
            {
                yield return true;
            }
            while(parent.isMovePress);
            state.SetState(StIdleYes);
        }
        private IEnumerator<bool> StChangeToNo()
        {
            txtNo.SetActive(true);
            txtYes.SetActive(false);
            float time = Time.unscaledTime + timeOnChange;
            parent.OnShowArrowRight(sizeOnChange, colorOnChange);
            //--
            do
            {
                yield return true;
            }
            while (Time.unscaledTime < time);
            parent.OnShowArrowRightNormal();
            do
            {
                yield return true;
            }
            while (parent.isMovePress);
            // Comes back through StIdleNo, which resets usedResult to wait.
            state.SetState(StIdleNo);
        }
        private IEnumerator<bool> StOnExit()
        {
            while (true)
            {
                yield return true;
            }
        }
    }
}
