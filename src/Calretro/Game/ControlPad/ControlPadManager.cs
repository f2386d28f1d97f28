using System;
using Calretro.Game.ControlPad.Pads;
using Calretro.Game.Editors;
using Calretro.Game.Singleton;
using UnityEngine;

namespace Calretro.Game.ControlPad
{
    /// <summary>
    /// Polls the joystick list every refreshRepeatTime seconds and keeps at most
    /// MAX_CONTROLLS_COUNT slots, one per joystick index, raising evtNewControl or evtRemoveControl
    /// as a slot fills or empties.
    /// </summary>
    public class ControlPadManager : SingleDontDestroy<ControlPadManager>
    {
        public static readonly int MAX_CONTROLLS_COUNT = 4;
        public bool invertStickHorizontal;
        public bool invertStickVertical;
        public bool invertPadHorizontal;
        public bool invertPadVertical;

        public float refreshRepeatTime = 0.5f;
        private float time;
        private ControlBase[] activeControlls = new ControlBase[MAX_CONTROLLS_COUNT];
        private float dirStickVertical = 1.0f;
        private float dirStickHorizontal = 1.0f;
        private float dirPadHorizontal = 1.0f;
        private float dirPadVertical = 1.0f;

        public event Action<ControlBase> evtNewControl;
        public event Action<ControlBase> evtRemoveControl;

        public ControlBase this[int i]
        {
            // The index is clamped, so -1 reads slot 0 and 9 reads slot 3; the slot itself may be
            // null.
            get { return activeControlls[Mathf.Clamp(i, 0, ControlPadManager.MAX_CONTROLLS_COUNT - 1)]; }
        }

        public int controllsCount { get; protected set; }

        public void Start()
        {
            // The signs are fixed once here, so toggling the invert flags later does not change
            // them.
            dirStickHorizontal = ((invertStickHorizontal) ? -1.0f : 1.0f);
            dirStickVertical = ((invertStickVertical) ? -1.0f : 1.0f);
            dirPadHorizontal = ((invertPadHorizontal) ? -1.0f : 1.0f);
            dirPadVertical = ((invertPadVertical) ? -1.0f : 1.0f);
        }

        public void Update()
        {
            // time starts at 0, so the first poll happens on the first frame after start, then
            // every 0.5 s by default.
            if (Time.time > time)
            {
                time = Time.time + refreshRepeatTime;
                UpdateControls();
            }
        }

        public void UpdateControls()
        {
            string[] controlls = Input.GetJoystickNames();
            ControlBase cb = null;

            for (int i = 0; i < MAX_CONTROLLS_COUNT; i++)
            {
                cb = activeControlls[i];
                // A missing or empty name frees the slot, and any control in it is counted down
                // and announced as removed.
                if (i >= controlls.Length || controlls[i] == null || controlls[i].Length <= 0)
                {
                    if (cb != null)
                    {
                        controllsCount--;
                        if (evtRemoveControl != null)
                        {
                            evtRemoveControl(cb);
                        }
                    }
                    activeControlls[i] = null;
                    continue;
                }
                // An occupied slot is kept even if the name at that index changed; only an empty
                // slot gets a new control.
                if (cb == null)
                {
                    cb = MakeRightControler(controlls[i], i);
                    activeControlls[i] = cb;
                    controllsCount++;
                    if (evtNewControl != null)
                    {
                        evtNewControl(cb);
                    }

                }



            }

        }

        private ControlBase MakeRightControler(string controlName, int index)
        {
            // Control indices start at 1, so slot 0 becomes control 1.
            index++;
            return ControlAndroid.MakeControl(controlName, index, dirStickHorizontal, dirStickVertical, dirPadHorizontal, dirPadVertical);
        }
    }
}
