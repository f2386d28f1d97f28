/*
 * Base for a level-complete result panel: each subclass supplies ShowResult and HideResult, and
 * this class calls them from a three-state machine driven by the parent's Animator. The idle state
 * waits until layer 0 of that Animator reaches "Fade_complete_wait", then switches to the show
 * state, which calls ShowResult once. The panel stays up while the "Guy_Completed" bool is true.
 * When it turns false, HideResult is called once and the machine stays in its last state for good.
 * VControl's OnHideOn is called on show and OnHideOff on idle and hide, when that instance exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Calretro.Game.State;
using System.Collections.Generic;
using Calretro.Game.Singleton;
using Calretro.Game.Inputs;
using Calretro.Game.Fx;
using Calretro.Game.SaveDatas.Map;

namespace Calretro.Game.Gui.SingleScene.LevelCompleted
{
    public abstract class IUIComplete : MonoBehaviour
    {
        protected Text txt;
        private Animator anim;
        private States states;

        public abstract void ShowResult();
        public abstract void HideResult();

        protected bool isUIVisible
        {
            get { return anim.GetCurrentAnimatorStateInfo(0).IsName("Fade_complete_wait"); }
        }
        protected bool isComplete
        {
            get { return anim.GetBool("Guy_Completed"); }
        }
				
        //--
        public virtual void Start()
        {
            // txt stays null when there is no "count" child. Subclasses that write txt in
            // ShowResult rely on that child being there.
            Transform tf = transform.FindChild("count");
            if (tf != null)
            {
                txt = tf.GetComponent<Text>();
            }
            // The Animator is read from the parent, so every panel under the same parent reacts to
            // the same fade state and completion bool.
            anim = transform.parent.GetComponent<Animator>();
            //--
            states = new States(StIdle, true);
        }
        public virtual void Update()
        {
            states.Update();
        }

        /// <summary>
        /// Each state method is entered once through SetState and yields each frame. It leaves by
        /// calling SetState and breaking out of its loop.
        /// </summary>
        protected virtual IEnumerator<bool> StIdle()
        {
            if(SingleTemp<Inputs.VControl.VControl>.instance != null)
            {
                SingleTemp<Inputs.VControl.VControl>.instance.OnHideOff();
            }
            while(true)
            {
                if(isUIVisible)
                {
                    states.SetState(StShowResult);
                    break;
                }
                yield return true;
            }
        }
        protected virtual IEnumerator<bool> StShowResult()
        {
            if (SingleTemp<Inputs.VControl.VControl>.instance != null)
            {
                SingleTemp<Inputs.VControl.VControl>.instance.OnHideOn();
            }
            ShowResult();
            while (true)
            {
                if(!isComplete)
                {
                    states.SetState(StHideResult);
                    break;
                }
                yield return true;
            }
        }
        protected virtual IEnumerator<bool> StHideResult()
        {
            if (SingleTemp<Inputs.VControl.VControl>.instance != null)
            {
                SingleTemp<Inputs.VControl.VControl>.instance.OnHideOff();
            }
            HideResult();
            while (true)
            {
                // The machine stays here forever, so HideResult runs only once per panel.
                yield return true;
            }
        }
    }
}
