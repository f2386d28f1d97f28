/*
 * Lets the player page left and right through the levels of one match type and pick one, which
 * opens the match options. The levels array holds one object per level, and the currentLevels
 * property keeps only the selected one active. The arrows are found under the grandparent's Levels
 * child, so every panel under that grandparent shares them; each panel restores their colour and
 * size when it hides. A States machine ticked from Update runs StIdle, which reads input and moves
 * to the change, select or hide states. FirstView and HideAllViews are called by UIMode to reset
 * or hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using Calretro.Game.ContainerMulti;
using Calretro.Game.Gui.Multiplayer.ModeOptions;
using Calretro.Game.Gui.Multiplayer.PointsCount;
using Calretro.Game.Inputs;
using Calretro.Game.Singleton;
using Calretro.Game.State;

namespace Calretro.Game.Gui.Multiplayer
{
   public class UIModeLevels : MonoBehaviour
   {
      public MatchTypes type;

      public AudioSource audioSource;

      public GameObject[] levels;

      public float waitArrowTime = .15f;
      public float arrowSize = 1.1f;
      public Color selectedColor = Color.red;

      private GameObject arrowLeft;
      private GameObject arrowRight;

      private Image arrowLeftImg;
      private Image arrowRightImg;

      private Color arrowLeftBackupColor;
      private Color arrowRightBackupColor;

      private States states;
      private List<PropertyControl> keys = new List<PropertyControl>();
      private PropertyControl joy;

      private Boolean isPressed;
      private Boolean isHide;
      private Int32 _currentLevels;

      private Int32 currentLevels
      {
         get
         {
            return _currentLevels;
         }
         set
         {
            // Сокрытие не используемого уровня
            levels[Mathf.Abs(_currentLevels)].SetActive(false);
            // The previously selected object is turned off before the index changes. Assigning the
            // same index turns it off and straight back on.
            _currentLevels = value;
            levels[Mathf.Abs(_currentLevels)].SetActive(true);
         }
      }

      public void Awake()
      {
         // The arrows live two levels up under Levels. Their starting colours are saved here so
         // that the flash and StHide can restore them.
         Transform topTransform = transform.parent.parent;
         arrowLeft = topTransform.FindChild("Levels/arrow_left").gameObject;
         arrowRight = topTransform.FindChild("Levels/arrow_right").gameObject;

         arrowLeftImg = arrowLeft.GetComponent<Image>();
         arrowRightImg = arrowRight.GetComponent<Image>();

         arrowLeftBackupColor = arrowLeftImg.color;
         arrowRightBackupColor = arrowRightImg.color;

         // Состояние idle только по нему можно инициализировать контроллер состояния
         states = new States(StIdle, true);
      }

      public void Start()
      {
         joy = SingleDontDestroy<InputControl>.instance.joypad;
         keys = SingleDontDestroy<InputControl>.instance.keyboardAll;

         // Скрытие стрелок при первоначальном заходе
         HideShowArrow();
      }

      public void Update()
      {         
         if(states) states.Update();
      }

      public void FirstView()
      {
         // Resets to the first level and clears any pending hide. It then shows that level's
         // statistics through PointsOnLevel and updates the arrows.
         currentLevels = 0;
         isHide = false;
         SingleTemp<PointsOnLevel>.instance.OnShowStatisticOnLevel(levels[currentLevels].name);
         // Скрытие стрелок при первоначальном заходе
         HideShowArrow();
      }

      public void HideAllViews()
      {
         // This only sets a flag. StIdle sees it and switches to StHide, so the panel disappears
         // on a later frame rather than at once.
         isHide = true;
      }

      //#################################################

      IEnumerator ShowPress(GameObject unit, Image img, Color backupColor)
      {
         // The colour restored afterwards is the one saved in Awake, not the one the arrow has
         // when the flash starts.
         isPressed = true;
         if(audioSource != null) audioSource.Play();
         // Цвет стрелки
         img.color = selectedColor;
         // Размер стрелки
         unit.transform.localScale = Vector3.one * arrowSize;

         yield return new WaitForSeconds(waitArrowTime);

         // Вернуть размер
         unit.transform.localScale = Vector3.one;
         // Вернуть цвет
         img.color = backupColor;
         isPressed = false;
      }

      void HideShowArrow()
      {
         // The left arrow shows only above index 0, the right only below the last index. With
         // three levels, index 0 hides left, index 1 shows both, and index 2 hides right.
         // SetActive(true) is called only when the arrow is off.
         if(currentLevels < 1)
         {
            arrowLeft.SetActive(false);
         }
         else if(arrowLeft.activeSelf == false)
         {
            arrowLeft.SetActive(true);
         }

         if(currentLevels >= levels.Length - 1)
         {
            arrowRight.SetActive(false);
         }
         else if(arrowRight.activeSelf == false)
         {
            arrowRight.SetActive(true);
         }
      }

      #region state
      IEnumerator<Boolean> StIdle()
      {
         // Вычисление скрытия стрелок
         currentLevels = currentLevels;

         // The self-assignment above re-runs the setter, so the current level is active whenever
         // idle begins. The checks run in the order left, right, select, hide, and the 0.1 stick
         // threshold ignores small drift. The bounds tests keep currentLevels inside the levels
         // array, so the change states never step out of range.
         while(true)
         {         
            Vector3 directionX = joy.HorizontalDirection;
            // Смена уровня влево
            if(directionX.x < -0.1f || InputControl.IsKeyLeft(keys))
            {
               if(currentLevels > 0)
               {
                  states.SetState(StChangeLeft);
                  break;
               }
            }

            // Смена уровня вправо
            if(directionX.x > 0.1f || InputControl.IsKeyRight(keys))
            {
               if(currentLevels < levels.Length - 1)
               {
                  states.SetState(StChangeRight);
                  break;
               }
            }

            // Выбор текущего уровня
            if(joy.IsJump || InputControl.IsKeyJump(keys))
            {
               states.SetState(StSelected);
               break;
            }

            // Если данный темпер еще отображается,
            // но его не показывают
            if(isHide)
            {
               states.SetState(StHide);
               break;
            }

            yield return true;
         }
      }

      IEnumerator<Boolean> StChangeLeft()
      {
         // The index moves first, followed by the flash, the new level's statistics and the arrow
         // update. The loop then waits for the flash to end and the input to be released, so one
         // press moves one level.
         currentLevels--;
         StartCoroutine(ShowPress(arrowLeft, arrowLeftImg, arrowLeftBackupColor));
         SingleTemp<PointsOnLevel>.instance.OnShowStatisticOnLevel(levels[currentLevels].name);
         // Скрытие стрелок на краях списка
         HideShowArrow();

         do
         {
            yield return true;
         }
         while(isPressed || joy.HorizontalDirection.x < -0.1f || InputControl.IsKeyLeft(keys));
         states.SetState(StIdle);
      }

      IEnumerator<Boolean> StChangeRight()
      {
         // Mirrors StChangeLeft toward higher indices.
         currentLevels++;
         StartCoroutine(ShowPress(arrowRight, arrowRightImg, arrowRightBackupColor));
         SingleTemp<PointsOnLevel>.instance.OnShowStatisticOnLevel(levels[currentLevels].name);
         // Скрытие стрелок на краях списка
         HideShowArrow();

         do
         {
            yield return true;
         } 
         while(isPressed || joy.HorizontalDirection.x > 0.1f || InputControl.IsKeyRight(keys));
         states.SetState(StIdle);
      }

      IEnumerator<Boolean> StSelected()
      {
         // Запоминание выбоного уровня
         String levelName = levels[currentLevels].name;
         // The chosen level's object name is stored as the multiplayer level, then the options for
         // this match type are opened. This state waits until UIModeOptions reports its hide
         // animation state before listening to input again.
         SingleDontDestroy<ContainerMulitPlayer>.instance.SetMultiLevel(levelName);

         // Запоминание выбранного режима      
         UIModeOptions mo = SingleTemp<UIModeOptions>.instance;
         mo.OnShowMatch(type);
         while(true)
         {
            if(mo.isHideAnimState)
            {
               states.SetState(StIdle);
               break;
            }
            yield return true;
         }
      }

      IEnumerator<Boolean> StHide()
      {
         // Writes the backing field directly and skips the setter, since every level is turned off
         // on the next line. FirstView sets the index again on the next show.
         _currentLevels = 0;
         foreach(GameObject level in levels) level.SetActive(false);

         // Убираем стрелки
         arrowLeft.transform.localScale = Vector3.one;
         arrowRight.transform.localScale = Vector3.one;
         arrowLeftImg.color = arrowLeftBackupColor;
         arrowRightImg.color = arrowRightBackupColor;

         // Скрываем линию темпера
         gameObject.SetActive(false);
         // Чтоб больше не скрывался
         isHide = false;

         // Once the object is inactive, Unity stops calling Update, so this step and the return to
         // StIdle wait until the panel is shown again.
         yield return true;
         states.SetState(StIdle);
      }
      #endregion
   }
}
