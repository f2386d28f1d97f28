/*
 * A pause menu singleton driven by a state machine over its Animator. The idle state polls the
 * joystick start button and Escape. Pause opens only when it isn't locked, at least one
 * Player-tagged Guy is alive, the start fade has finished, and no FxTimeSlow instance exists.
 * Showing sets the "pause" bool, sets Time.timeScale to 0, sends that time scale to every sound
 * object found in the scene, and waits for "Pause_on". From then on, the menu waits for one of
 * three flags raised by the OnShow methods. Continue plays the menu back to "Pause_idle" and
 * restores time and sound. Exit and restart play the exit animation and then load the main menu or
 * reload the current level.
 */
using UnityEngine;
using System.Collections;
using Calretro.Game.Inputs;
using Calretro.Game.Singleton;
using Calretro.Game.State;
using Calretro.Game.Fx;
using Calretro.Game.Gui.MultiScene;
using Calretro.Game.Music;
using Calretro.Game.Sound;
using Calretro.Game.Units.Player;
using System.Collections.Generic;

namespace Calretro.Game.Gui.SingleScene.Pause
{
    public class UIPauseLevel : SingleTemp<UIPauseLevel>
    {
        protected Animator anim;
        protected States state;
        protected SoundVolume[] soundVolume;
        protected SoundMultiAudio[] soundMultiVolume;

        /// <summary>
        /// Set by OnShowContinue, OnShowExit and OnShowRestore, and cleared only inside StPause. A
        /// flag raised while the menu isn't paused stays set and fires as soon as the next pause
        /// begins. When several are set, continue wins, then exit, then restart.
        /// </summary>
        protected bool msgContinue;
        protected bool msgExit;
        protected bool msgRestart;

        public string menuLevelName = "menu_main";

        //--
        public bool isPauseOn
        {
            get { return anim.GetCurrentAnimatorStateInfo(0).IsName("Pause_on"); }
        }
        public bool isIdle
        {
            get { return anim.GetCurrentAnimatorStateInfo(0).IsName("Pause_idle"); }
        }
        public bool isExit
        {
            get { return anim.GetCurrentAnimatorStateInfo(0).IsName("Pause_exit_end"); }
        }

        /// <summary>
        /// Blocks only opening the pause. It doesn't close a pause that is already open.
        /// </summary>
        public bool lockPause { get; set; }
        protected bool isPlayersLive
        {
            get
            {
            // One living Guy is enough. Player-tagged objects without a Guy component are ignored.
            // With no such objects the result is false, so pause can't open.
            GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");
            Guy guyTemp = null;
            if (gos != null && gos.Length > 0)
            {
                foreach(GameObject go in gos)
                {
                    guyTemp = go.GetComponent<Guy>();
                    if(guyTemp != null)
                    {
                        if(!guyTemp.isDie)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
            }
        }
        protected bool isFideStartEnd
        {
            get 
            {
                // When a GUIManager exists, only its start fade is checked and GUIMPManager is
                // never consulted. With neither manager, pause can't open.
                if (SingleTemp<GUIManager>.instance != null)
                {
                    return SingleTemp<GUIManager>.instance.FideStart("FADE_start").GetCurrentAnimatorStateInfo(0).IsName("Fade_end");
                }
                if (SingleTemp<GUIMPManager>.instance != null)
                {
                    return SingleTemp<GUIMPManager>.instance.FideStart("UIMP_DM_Start").GetCurrentAnimatorStateInfo(0).IsName("Start_counter");
                }
                return false;
            }
        }
        protected bool isFxTimeActive
        {
            get 
            {
            // While any FxTimeSlow instance exists, opening the pause is refused.
            return FxTimeSlow.instance != null;
            }
        }
        //--
        public void OnShowContinue()
        {
            msgContinue = true;
        }
        public void OnShowExit()
        {
            msgExit = true;
        }
        public void OnShowRestore()
        {
            msgRestart = true;
        }
        //--

        public override void Awake()
        {
            base.Awake();
            anim = GetComponent<Animator>();
        }
        public void Start()
        {
            state = new States(StIdle, false);
        }
        public virtual void Update()
        {
            // The state machine is created in Start, so Update does nothing before then.
            if (state)
            {
                state.Update();
            }
        }
        //--
        protected void PauseSoundOn(float timeScale)
        {
            // The found sound objects are stored so that PauseSoundOff restores the same set. That
            // is why PauseSoundOff must come after this call.
            soundVolume = FindObjectsOfType<SoundVolume>();
            soundMultiVolume = FindObjectsOfType<SoundMultiAudio>();
            //--
            foreach (SoundVolume sound in soundVolume)
            {
                sound.SetTimeScale(timeScale);
            }
            foreach (SoundMultiAudio multiSound in soundMultiVolume)
            {
                multiSound.SetTimeScale(timeScale);
            }
        }
        protected void PauseSoundOff()
        {
            foreach (SoundVolume sound in soundVolume)
            {
                sound.ReturnToLastPitch();
            }
            foreach (SoundMultiAudio multiSound in soundMultiVolume)
            {
                multiSound.ReturnToLastPitch();
            }
            // Clearing the arrays makes the next pause search the scene again for sound objects.
            soundVolume = null;
            soundMultiVolume = null;
        }
        protected virtual IEnumerator<bool> StIdle()
        {
            if (SingleTemp<Inputs.VControl.VControl>.instance != null)
            {
                SingleTemp<Inputs.VControl.VControl>.instance.OnHideOff();
            }
            while (true)
            {
                if (SingleDontDestroy<InputControl>.instance.controlHandling.JoyStartPress || Input.GetKeyDown(KeyCode.Escape))
                {
                    if (!lockPause && isPlayersLive && isFideStartEnd && !isFxTimeActive)
                    {
                        state.SetState(StShow);
                        break;
                    }
                }
                yield return true;
            }
        }
        protected IEnumerator<bool> StShow()
        {
            if (SingleTemp<Inputs.VControl.VControl>.instance != null)
            {
                SingleTemp<Inputs.VControl.VControl>.instance.OnHideOn();
            }
            anim.SetBool("pause", true);
            // The States machine runs from Update every frame, so the state waits below still move
            // forward after Time.timeScale is set to 0.
            Time.timeScale = 0.0f;
            PauseSoundOn(0.0f);
            do
            {
                // Waits for the Animator to reach "Pause_on" before any menu message is handled.
                yield return true;
            }
            while (!isPauseOn);
            state.SetState(StPause);
        }
        protected virtual IEnumerator<bool> StPause()
        {
            while (true)
            {
                if (msgContinue)
                {
                    msgContinue = false;
                    state.SetState(StPressContinue);
                    break;
                }
                if (msgExit)
                {
                    msgExit = false;
                    state.SetState(StPressExit);
                    break;
                }
                if (msgRestart)
                {
                    msgRestart = false;
                    state.SetState(StPressRestore);
                    break;
                }
                yield return true;
            }
        }
        protected IEnumerator<bool> StPressContinue()
        {
            // Clearing "pause" sends the Animator back toward "Pause_idle". Time and sound are
            // restored only after that state is reached.
            anim.SetBool("pause", false);
            do
            {
                yield return true;
            }
            while (!isIdle);
            state.SetState(StIdle);
            Time.timeScale = 1.0f;
            PauseSoundOff();
        }
        protected IEnumerator<bool> StPressExit()
        {
            // Exit and restart both use the "isExit" bool and wait for "Pause_exit_end". Only exit
            // ends the level music.
            anim.SetBool("isExit", true);
            if (SingleDontDestroy<MusicManager>.instance != null)
            {
                SingleDontDestroy<MusicManager>.instance.OnLevelMusicEnd();
            }
            do
            {
                yield return true;
            }
            while (!isExit);
            if (SingleTemp<Inputs.VControl.VControl>.instance != null)
            {
                SingleTemp<Inputs.VControl.VControl>.instance.OnHideOff();
            }			
            // Time and sound pitch are restored before the scene load so the loaded scene doesn't
            // start frozen.
            Time.timeScale = 1.0f;
            PauseSoundOff();
            FxLoaderView.LoadScene(menuLevelName);
            // Stays parked while FxLoaderView loads the menu, so no further state runs.
            while (true)
            {
                yield return true;
            }
        }
        protected IEnumerator<bool> StPressRestore()
        {
            anim.SetBool("isExit", true);
            do
            {
                yield return true;
            }
            while (!isExit);
            if (SingleTemp<Inputs.VControl.VControl>.instance != null)
            {
                SingleTemp<Inputs.VControl.VControl>.instance.OnHideOff();
            }
            Time.timeScale = 1.0f;
            PauseSoundOff();
            // Reloads by the level name FxLoaderView keeps, so restart returns to the current
            // level.
            FxLoaderView.LoadScene(FxLoaderView.currentLevelName);
            while (true)
            {
                yield return true;
            }
        }
    }
}
