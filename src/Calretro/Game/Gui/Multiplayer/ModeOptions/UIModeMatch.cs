/*
 * Drives one match type's option list: a vertical cursor over UIModeUnit entries whose edited
 * values are saved back into the modes document. Units are gathered once in Awake from children
 * named 1, 2 and so on, plus a final go child. Initiation fills the units with the stored values
 * for this type. Showing the list through isShow restarts the States machine at StIdle, which
 * selects the last unit. After that, StCurrent reacts to input and to the two messages set by
 * OnSaveValues and OnGo. Back hides the parent UIModeOptions, waits for its hide animation and
 * then turns this object off.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Calretro.Game.Gui.Multiplayer.ModeOptions.XML;
using Calretro.Game.Inputs;
using Calretro.Game.Singleton;
using Calretro.Game.State;

namespace Calretro.Game.Gui.Multiplayer.ModeOptions
{
   /// <summary>
   /// Include options for every match type
   /// </summary>
   public class UIModeMatch : MonoBehaviour
   {
      /// <summary>
      /// Get this match type
      /// </summary>
      public MatchTypes type;

      // Values in match
      private LinkedList<UIModeUnit> units;
      // Controller of machine state
      private States state;
      // Joypad input
      private PropertyControl joy;
      // Keyboard input
      private List<PropertyControl> keys = new List<PropertyControl>();
      // Class save load current mode XML document
      private Modesdoc modes;

      // Current value
      private LinkedListNode<UIModeUnit> _currentUnit;
      // When go press
      private Boolean msgModeUnitGo;
      // When save values
      private UIModeUnit msgSaveValues;

      /// <summary>
      /// Current unit
      /// </summary>
      private LinkedListNode<UIModeUnit> currentUnit
      {
         get
         {
            return _currentUnit;
         }
         set
         {
            // Keeps at most one unit flagged isUsed. The old node is cleared before the new one is
            // stored, and assigning null only clears.
            if(_currentUnit != null)
            {
               _currentUnit.Value.isUsed = false;
            }
            _currentUnit = value;
            if(value != null)
            {
               _currentUnit.Value.isUsed = true;
            }
         }
      }

      /// <summary>
      /// Return true is show this match menu
      /// </summary>
      public Boolean isShow
      {
         get
         {
            return gameObject.activeSelf;
         }
         set
         {
            // Showing an already active list returns early, so a repeated show neither rebuilds
            // the state machine nor moves the cursor.
            if(value == true)
            {
               if(gameObject.activeSelf == true) return;
            }
            gameObject.SetActive(value);            

            // Turn on
            if(value)
            {
               // Инициализация контроллера состояния
               state = new States(StIdle, true);
            }
            // Turn off
            else
            {
               // Turning off clears the selection flag and the cursor. A fresh States object is
               // created on the next show.
               if(currentUnit != null) 
               {
                  currentUnit.Value.isUsed = false;
               }
               currentUnit = null;
            }
         }
      }

      /// <summary>
      /// This only records a message. StCurrent handles it on a later frame, and only while the
      /// options screen is visible.
      /// </summary>
      public void OnSaveValues(UIModeUnit unit)
      {
         msgSaveValues = unit;
      }

      /// <summary>
      /// Sets a flag that StCurrent clears when it switches to StGo. While the options are hidden,
      /// the flag stays pending.
      /// </summary>
      public void OnGo()
      {
         msgModeUnitGo = true;
      }

      public void Awake()
      {
         TakeAllUnits();
         currentUnit = null;
      }

      public void Start()
      {
         // keys is replaced here by the shared keyboard list, so the list created with the field
         // is only in place before Start.
         joy = SingleDontDestroy<InputControl>.instance.joypad;
         keys = SingleDontDestroy<InputControl>.instance.keyboardAll;
      }

      public void Update()
      {
         if(state) state.Update();
      }

      /// <summary>
      /// Initiation values
      /// </summary>
      /// <param name="modes">Values</param>
      public void Initiation(Modesdoc modes)
      {  
         this.modes = modes;
         Mode modeBase = this.modes.GetMode(type);
         // Each unit's property name selects which stored value it shows, converted with ToString.
         // For example, a knife value of true becomes the text True, which Boolean.Parse in
         // StSaveValues reads back. Units with any other name keep their text.
         foreach(var item in this.units)
         {
            if(item.nameMode == Mode.PROP_NAME_KNIFE)
            {
               item.modeValue = modeBase.knife.ToString();
            }
            else if(item.nameMode == Mode.PROP_NAME_BEST_OFF)
            {
               item.modeValue = modeBase.bestOff.ToString();
            }
            else if(item.nameMode == Mode.PROP_NAME_GRENADE)
            {
               item.modeValue = modeBase.grenade.ToString();
            }
         }
      }

      /// <summary>
      /// Take all value for current mode
      /// </summary>
      private void TakeAllUnits()
      {
         // Ensures the list is built only once, however often this is called.
         if(units != null) return;

         units = new LinkedList<UIModeUnit>();
         UIModeUnit unit = null;
         Transform child = null;
         // Children must be named 1, 2, 3 and so on in display order. The scan stops at the first
         // missing number; a child without UIModeUnit is skipped but does not stop it. The go
         // child is appended afterwards, so when it exists it is the last node.
         for(Int32 i = 0, t = transform.childCount; i < t; ++i)
         {
            child = transform.FindChild((i + 1).ToString());
            if(child == null) break;
            unit = child.GetComponent<UIModeUnit>();
            if(unit != null)
            {
               units.AddLast(unit);
            }
         }

         child = transform.FindChild("go");
         if(child != null)
         {
            unit = child.GetComponent<UIModeUnit>();
            if(unit != null)
            {
               units.AddLast(unit);
            }
         }
      }

      //#################################################
      /// <summary>
      /// Ожидание показа меню
      /// </summary>
      IEnumerator<Boolean> StIdle()
      {         
         // Первоначальный переход переменных к последнему значению
         currentUnit = units.Last;
         // One frame passes before StCurrent starts reading input.
         yield return true;
         state.SetState(StCurrent);
      }

      IEnumerator<Boolean> StCurrent()
      {
         while(true)
         {
            // Input and messages are ignored while UIModeOptions is hidden. The checks run in a
            // fixed order, so within one frame up wins over down, down over back, back over a
            // pending save, and a save over go.
            if(SingleTemp<UIModeOptions>.instance.isVisible)
            {
               if(joy.IsUp || InputControl.IsKeyUp(keys))
               {
                  state.SetState(StUp);
                  break;
               }

               if(joy.IsDown || InputControl.IsKeyDown(keys))
               {
                  state.SetState(StDown);
                  break;
               }

               if(joy.IsBack || Input.GetKey(KeyCode.Escape))
               {
                  state.SetState(StBack);
                  break;
               }

               if(msgSaveValues != null)
               {
                  state.SetState(StSaveValues);
                  break;
               }

               // Старт был выбран и надо начать игру
               if(msgModeUnitGo == true)
               {
                  msgModeUnitGo = false;
                  state.SetState(StGo);
                  break;
               }
            }                            
            yield return true;
         }
      }

      IEnumerator<Boolean> StDown()
      {
         // There is no wrap: on the last node the cursor stays put. The state then waits until
         // down is released, so holding it moves only one step.
         if(currentUnit.Next != null)
         {
            currentUnit = currentUnit.Next;
         }
         while(joy.IsDown || InputControl.IsKeyDown(keys))
         {
            yield return true;
         }
         state.SetState(StCurrent);
      }

      IEnumerator<Boolean> StUp()
      {         
         // Mirrors StDown toward the start of the list, also without wrapping.
         if(currentUnit.Previous != null)
         {
            currentUnit = currentUnit.Previous;
         }         
         while(joy.IsUp || InputControl.IsKeyUp(keys))
         {
            yield return true;
         }
         state.SetState(StCurrent);
      }

      IEnumerator<Boolean> StBack()
      {
         // Expects the direct parent to carry UIModeOptions. Hiding it starts its hide animation,
         // and this state waits for isHideAnimState before shutting the list down.
         UIModeOptions modeOptions = transform.parent.GetComponent<UIModeOptions>();
         modeOptions.isVisible = false;
         while(true)
         {
            if(modeOptions.isHideAnimState)
            {
               state.SetState(StEnd);
               break;
            }
            yield return true;
         }
      }

      IEnumerator<Boolean> StEnd()
      {
         // Turns the object off through isShow, which also clears the cursor. Update stops with
         // it, so the loop below only holds the state.
         isShow = false;
         while(true)
         {
            yield return true;
         }
      }

      // Выбор уровня (начало матча)
      IEnumerator<Boolean> StGo()
      {
         // Once go is chosen the list stays here, and this class does nothing more.
         while(true)
         {
            yield return true;
         }
      }

      IEnumerator<Boolean> StSaveValues()
      {
         // The unit's property name selects the field to update, and its text is parsed with
         // Boolean.Parse or Int32.Parse, both of which throw on text they cannot read. Then the
         // whole document is saved and the message cleared, so StCurrent does not save again.
         Mode currentMode = modes.GetMode(type);

         if(msgSaveValues.nameMode == Mode.PROP_NAME_KNIFE)
         {
            currentMode.knife = Boolean.Parse(msgSaveValues.modeValue);
         }
         else if(msgSaveValues.nameMode == Mode.PROP_NAME_BEST_OFF)
         {
            currentMode.bestOff = Int32.Parse(msgSaveValues.modeValue);
         }
         else if(msgSaveValues.nameMode == Mode.PROP_NAME_GRENADE)
         {
            currentMode.grenade = Boolean.Parse(msgSaveValues.modeValue);
         }
         Modesdoc.Save(modes);
         msgSaveValues = null;
         yield return true;
         state.SetState(StCurrent);
      }
   }
}
