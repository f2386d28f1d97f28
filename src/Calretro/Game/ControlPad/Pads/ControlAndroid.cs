using System;
using Calretro.Game.ControlPad;
using UnityEngine;

namespace Calretro.Game.ControlPad.Pads
{
    /// <summary>
    /// Maps an Android gamepad's buttons and axes, choosing the layout from the device name. For
    /// the Amazon pad, Start and Back are read from key codes rather than joystick buttons.
    /// </summary>
    public class ControlAndroid : ControlBase
    {
        /// <summary>
        /// These names are matched as substrings of the reported joystick name, so the device name
        /// may carry extra text around them.
        /// </summary>
        public static readonly string CONTROL_NAME_NVIDIA = "NVIDIA Corporation NVIDIA Controller";
        public static readonly string CONTROL_NAME_STEEL_BROADCOM = "Broadcom Bluetooth HID";
        public static readonly string CONTROL_NAME_STEEL_FREE = "SteelSeries FREE";
        public static readonly string CONTROL_NAME_AMAZON = "Amazon Fire Game Controller";


        /// <summary>
        /// Only MakeAmazon changes this value; every other layout uses the base button reads.
        /// </summary>
        private TypeId typeId = TypeId.other;
        #region Buttons

        /// <summary>
        /// On the Amazon pad, Start is read from KeyCode.Menu, so the base button name is not used.
        /// </summary>
        public override bool isButtonStart
        {
            get
            {
                if (typeId == TypeId.amazon)
                {
                    return Input.GetKey(KeyCode.Menu);
                }
                return base.isButtonStart;
            }
        }

        public override bool isButtonPressStart
        {
            get
            {
                if (typeId == TypeId.amazon)
                {
                    return Input.GetKeyDown(KeyCode.Menu);
                }
                return base.isButtonPressStart;
            }
        }

        public override bool isButtonUpStart
        {
            get
            {
                if (typeId == TypeId.amazon)
                {
                    return Input.GetKeyUp(KeyCode.Menu);
                }
                return base.isButtonUpStart;
            }
        }

        /// <summary>
        /// On the Amazon pad, Back is read from KeyCode.Escape.
        /// </summary>
        public override bool isButtonBack
        {
            get
            {
                if (typeId == TypeId.amazon)
                {
                    return Input.GetKey(KeyCode.Escape);
                }
                return base.isButtonBack;
            }
        }

        public override bool isButtonPressBack
        {
            get
            {
                if (typeId == TypeId.amazon)
                {
                    return Input.GetKeyDown(KeyCode.Escape);
                }
                return base.isButtonPressBack;
            }
        }

        public override bool isButtonUpBack
        {
            get
            {
                if (typeId == TypeId.amazon)
                {
                    return Input.GetKeyUp(KeyCode.Escape);
                }
                return base.isButtonUpBack;
            }
        }

        #endregion




        /// <summary>
        /// Face and shoulder buttons use indices 0 to 5, Start and Back use 10 and 11, the left
        /// trigger uses axis 13 and the right trigger axis 12.
        /// </summary>
        protected static ControlAndroid MakeNvidia(string name, int id, float dirSH, float dirSV, float dirPH, float dirPV)
        {
            ControlAndroid cb = Make<ControlAndroid>(name, id, dirSH, dirSV, dirPH, dirPV);
            cb.nameButtonA = ControlBase.GetButtonName(id, 0);
            cb.nameButtonB = ControlBase.GetButtonName(id, 1);
            cb.nameButtonX = ControlBase.GetButtonName(id, 2);
            cb.nameButtonY = ControlBase.GetButtonName(id, 3);
            cb.nameButtonLeft = ControlBase.GetButtonName(id, 4);
            cb.nameButtonRight = ControlBase.GetButtonName(id, 5);
            cb.nameButtonStart = ControlBase.GetButtonName(id, 10);
            cb.nameButtonBack = ControlBase.GetButtonName(id, 11);
            cb.nameTriggerLeft = ControlBase.GetAxis(id, 13);
            cb.nameTriggerRight = ControlBase.GetAxis(id, 12);
            cb.nameDPadHorizontal = ControlBase.GetAxis(id, 5);
            cb.nameDPadVertical = ControlBase.GetAxis(id, 6);
            cb.nameStickLeftHorizontal = ControlBase.GetXAxis(id);
            cb.nameStickLeftVertical = ControlBase.GetYAxis(id);

            cb.nameStickRightHorizontal = ControlBase.GetAxis(id, 3);
            cb.nameStickRightVertical = ControlBase.GetAxis(id, 4);

            return cb;
        }

        /// <summary>
        /// This layout differs from the default only in its axes: the triggers are on 12 and 11 and
        /// the right stick on 4 and 5. Axis 5 is also given to the D-pad horizontal.
        /// </summary>
        protected static ControlAndroid MakeSteel(string name, int id, float dirSH, float dirSV, float dirPH, float dirPV)
        {
            ControlAndroid cb = Make<ControlAndroid>(name, id, dirSH, dirSV, dirPH, dirPV);
            cb.nameButtonA = ControlBase.GetButtonName(id, 0);
            cb.nameButtonB = ControlBase.GetButtonName(id, 1);
            cb.nameButtonX = ControlBase.GetButtonName(id, 2);
            cb.nameButtonY = ControlBase.GetButtonName(id, 3);
            cb.nameButtonLeft = ControlBase.GetButtonName(id, 4);
            cb.nameButtonRight = ControlBase.GetButtonName(id, 5);
            cb.nameButtonStart = ControlBase.GetButtonName(id, 10);
            cb.nameButtonBack = ControlBase.GetButtonName(id, 11);
            cb.nameTriggerLeft = ControlBase.GetAxis(id, 12);
            cb.nameTriggerRight = ControlBase.GetAxis(id, 11);
            cb.nameDPadHorizontal = ControlBase.GetAxis(id, 5);
            cb.nameDPadVertical = ControlBase.GetAxis(id, 6);
            cb.nameStickLeftHorizontal = ControlBase.GetXAxis(id);
            cb.nameStickLeftVertical = ControlBase.GetYAxis(id);

            cb.nameStickRightHorizontal = ControlBase.GetAxis(id, 4);
            cb.nameStickRightVertical = ControlBase.GetAxis(id, 5);

            return cb;
        }

        /// <summary>
        /// Start and Back names are left unset because the overrides above read those buttons from
        /// key codes for this type.
        /// </summary>
        protected static ControlAndroid MakeAmazon(string name, int id, float dirSH, float dirSV, float dirPH, float dirPV)
        {
            ControlAndroid cb = Make<ControlAndroid>(name, id, dirSH, dirSV, dirPH, dirPV);
            cb.typeId = TypeId.amazon;
            cb.nameButtonA = ControlBase.GetButtonName(id, 0);
            cb.nameButtonB = ControlBase.GetButtonName(id, 1);
            cb.nameButtonX = ControlBase.GetButtonName(id, 2);
            cb.nameButtonY = ControlBase.GetButtonName(id, 3);
            cb.nameButtonLeft = ControlBase.GetButtonName(id, 4);
            cb.nameButtonRight = ControlBase.GetButtonName(id, 5);
            cb.nameTriggerLeft = ControlBase.GetAxis(id, 13);
            cb.nameTriggerRight = ControlBase.GetAxis(id, 12);
            cb.nameDPadHorizontal = ControlBase.GetAxis(id, 5);
            cb.nameDPadVertical = ControlBase.GetAxis(id, 6);
            cb.nameStickLeftHorizontal = ControlBase.GetXAxis(id);
            cb.nameStickLeftVertical = ControlBase.GetYAxis(id);

            cb.nameStickRightHorizontal = ControlBase.GetAxis(id, 3);
            cb.nameStickRightVertical = ControlBase.GetAxis(id, 4);

            return cb;
        }



        /// <summary>
        /// Same mapping as MakeNvidia, used for any pad whose name matches none of the known
        /// strings.
        /// </summary>
        protected static ControlAndroid MakeDefault(string name, int id, float dirSH, float dirSV, float dirPH, float dirPV)
        {
            ControlAndroid cb = Make<ControlAndroid>(name, id, dirSH, dirSV, dirPH, dirPV);
            cb.nameButtonA = ControlBase.GetButtonName(id, 0);
            cb.nameButtonB = ControlBase.GetButtonName(id, 1);
            cb.nameButtonX = ControlBase.GetButtonName(id, 2);
            cb.nameButtonY = ControlBase.GetButtonName(id, 3);
            cb.nameButtonLeft = ControlBase.GetButtonName(id, 4);
            cb.nameButtonRight = ControlBase.GetButtonName(id, 5);
            cb.nameButtonStart = ControlBase.GetButtonName(id, 10);
            cb.nameButtonBack = ControlBase.GetButtonName(id, 11);
            cb.nameTriggerLeft = ControlBase.GetAxis(id, 13);
            cb.nameTriggerRight = ControlBase.GetAxis(id, 12);
            cb.nameDPadHorizontal = ControlBase.GetAxis(id, 5);
            cb.nameDPadVertical = ControlBase.GetAxis(id, 6);
            cb.nameStickLeftHorizontal = ControlBase.GetXAxis(id);
            cb.nameStickLeftVertical = ControlBase.GetYAxis(id);

            cb.nameStickRightHorizontal = ControlBase.GetAxis(id, 3);
            cb.nameStickRightVertical = ControlBase.GetAxis(id, 4);

            return cb;
        }




        /// <summary>
        /// Names are tested in order: NVIDIA first, then either SteelSeries name, then Amazon, and
        /// the first match wins. Contains is case-sensitive, and a null name throws.
        /// </summary>
        public static ControlAndroid MakeControl(string name, int id, float dirSH, float dirSV, float dirPH, float dirPV)
        {
            if (name.Contains(CONTROL_NAME_NVIDIA))
            {
                return MakeNvidia(name, id, dirSH, dirSV, dirPH, dirPV);
            }
            else if (name.Contains(CONTROL_NAME_STEEL_BROADCOM) ||
                name.Contains(CONTROL_NAME_STEEL_FREE))
            {
                return MakeSteel(name, id, dirSH, dirSV, dirPH, dirPV);
            }
            else if (name.Contains(CONTROL_NAME_AMAZON))
            {
                return MakeAmazon(name, id, dirSH, dirSV, dirPH, dirPV);
            }

            return MakeDefault(name, id, dirSH, dirSV, dirPH, dirPV);
        }

        private enum TypeId
        {
            amazon, other
        }
    }
}
