/*
 * Switches between the match-mode panels, which are UIModeLevels children, and flashes the up or
 * down arrow when the mode changes. Awake gathers the panels and orders them by name. The
 * currentMode property hides the old panel and activates and resets the new one. A States machine
 * ticked from Update runs StIdle. The change states move the cursor with wrap-around, start the
 * arrow flash, and wait until both the flash and the key press are over.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

using Calretro.Game.Curtain;
using Calretro.Game.Inputs;
using Calretro.Game.Fx;
using Calretro.Game.Network;
using Calretro.Game.Service;
using Calretro.Game.Singleton;
using Calretro.Game.Gui.Multiplayer.ModeOptions;
using Calretro.Game.State;

namespace Calretro.Game.Gui.Multiplayer
{
   // Отвечает за выбор уровня
   // переключение режимов игры, а так-же их настройка
   public class UIMode : MonoBehaviour
   {
      public AudioSource audioSource;
      public float waitArrowTime = .15f;
      public float arrowScale = 1.1f;
      public Color selectedColor = Color.red;
      private LinkedList<UIModeLevels> mode = new LinkedList<UIModeLevels>();
      private List<PropertyControl> keys = new List<PropertyControl>();
      private GameObject arrowUp;
      private GameObject arrowDown;
      private Image arrowUpImg;
      private Image arrowDownImg;
      private PropertyControl joy;
      private States states;
      private Boolean isPressed;
      private LinkedListNode<UIModeLevels> _currentMode;

      private LinkedListNode<UIModeLevels> currentMode
      {
         get
         {
            return _currentMode;
         }
         set
         {
            // Сокрытие не используемого темпера
            if(_currentMode != null) 
            {
               // HideAllViews only raises the old panel's isHide flag. That panel's own StIdle
               // then hides it on a later update.
               _currentMode.Value.HideAllViews();
            }
            _currentMode = value;
            // value is dereferenced directly, so it must not be null. The new panel is activated
            // before FirstView, which resets it to its first level.
            _currentMode.Value.gameObject.SetActive(true);
            _currentMode.Value.FirstView();
         }
      }

      public void Awake()
      {
         // Only children whose name contains m_ followed by digits count, and they are sorted as
         // strings. For example, m_1, m_2 and m_10 come out as m_1, m_10, m_2.
         mode = new LinkedList<UIModeLevels>(Utils.ToList<UIModeLevels>(transform)
         .Where( t => Regex.IsMatch(t.name, "m_[0-9]{1,}"))
         .OrderBy(t => t.name));

         arrowUp = transform.FindChild("arrow_up").gameObject;
         arrowDown = transform.FindChild("arrow_down").gameObject;
         arrowUpImg = arrowUp.GetComponent<Image>();
         arrowDownImg = arrowDown.GetComponent<Image>();
         // Состояние idle только по нему можно инициализировать контроллер состояния
         states = new States(StIdle, true);
      }

      public void Start()
      {
         joy = SingleDontDestroy<InputControl>.instance.joypad;
         keys = SingleDontDestroy<InputControl>.instance.keyboardAll;

         // The first panel in name order is shown at start.
         currentMode = mode.First;
      }

      public void Update()
      {
         states.Update();
      }
      //#################################################

      IEnumerator ShowPress(GameObject unit, Image img)
      {
         // isPressed stays true for waitArrowTime seconds while the arrow is recoloured and scaled
         // by arrowScale. The change states wait on it, so a new change cannot start mid-flash.
         isPressed = true;
         // Звук
         if(audioSource != null) 
         {
            audioSource.Play();
         }
         // Цвет стрелки
         Color backupColor = img.color;
         img.color = selectedColor;
         // Размер стрелки
         unit.transform.localScale = Vector3.one * arrowScale;

         // Ждем
         yield return new WaitForSeconds(waitArrowTime);

         // Возвращаем цвет
         img.color = backupColor; 
         // Возвращаем размер
         unit.transform.localScale = Vector3.one;
         isPressed = false;
      }

      //#################################################

      // Ждет поступление команды смены режима
      IEnumerator<Boolean> StIdle()
      {         
         while(true)
         {
            if(!SingleTemp<UIModeOptions>.instance.isVisible)
            {
            }

            yield return true;
         }
      }

      // Смена режима в сторону вверх
      IEnumerator<Boolean> StChangeUp()
      {
         // Wraps around: moving up from the first panel goes to the last.
         if(currentMode.Previous != null) currentMode = currentMode.Previous;
         else currentMode = mode.Last;

         StartCoroutine(ShowPress(arrowUp, arrowUpImg));
         // The do-while yields at least one frame, then waits until the flash ends and the key is
         // released, so one press changes the mode once.
         do
         {
            yield return true;
         }         
         while(isPressed || joy.IsUp || InputControl.IsKeyUp(keys));
         states.SetState(StIdle);
      }

      // Смена режима в сторону вниз
      IEnumerator<Boolean> StChangeDown()
      {
         // Wraps around: moving down from the last panel goes back to the first.
         if(currentMode.Next != null) currentMode = currentMode.Next;
         else currentMode = mode.First;

         StartCoroutine(ShowPress(arrowDown, arrowDownImg));
         do
         {
            yield return true;
         } 
         while(isPressed || joy.IsDown || InputControl.IsKeyDown(keys));
         states.SetState(StIdle);
      }
   }
}
