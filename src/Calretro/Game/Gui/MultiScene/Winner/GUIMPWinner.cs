/*
 * Builds the end-of-match deathmatch results screen. GUIMPWinner receives the per-player data and
 * hands it to GUIMPPlayers, which picks the winner or the tied leaders and tells each on-screen
 * GUIMPPlayerUnit how to present itself. Each of the three classes runs a small States coroutine
 * machine ticked from Update. A unit's OnShow* call only stores the player and raises an Animator
 * bool. On a later frame the unit's StIdle sees that bool, fills in the player's picture and
 * counters, and switches to the winner, draw or normal presentation. Player i in the array is
 * paired with the i-th card child in hierarchy order, and a single clear winner also gets a win
 * recorded in the saved points statistics.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Calretro.Game.Fx;
using Calretro.Game.Inputs;
using Calretro.Game.Singleton;
using Calretro.Game.Lib.Synchronize;
using Calretro.Game.State;
using Calretro.Game.Gui.Multiplayer.PointsCount.XML;

namespace Calretro.Game.Gui.MultiScene.Winner
{
   /// <summary>
   /// One player's result card. Its presentation is chosen through the Animator bools isWinner and
   /// isNormal, which StIdle reads back from the Animator.
   /// </summary>
   public class GUIMPPlayerUnit : MonoBehaviour
   {
      private Animator anim;
      // Контроллер состояния
      private States state;
      // Данные о игроках
      private GUIMPlayer mPlayer;
      // Кол-во убийств
      private Text txtKills;
      // Кол-во смертей
      private Text txtDeaths;
      // Рамка победителя
      private GameObject winFrame;
      // Плакат победителя
      private GameObject winBadge;
      // Плакат ничьей
      private GameObject drawBadge;
      // Гифки игроков
      private List<GameObject> gfxs = new List<GameObject>();
      // Нужен-ли статус ничьей
      private bool isDraw = false;

      // Настройка победителя
      public void OnShowWinner(GUIMPlayer mp)
      {
         // mPlayer must be stored before the bool is raised, because StIdle uses it right after it
         // sees the bool.
         mPlayer = mp;
         isDraw = false;
         anim.SetBool("isWinner", true);
      }

      // Настройка побежденного
      public void OnShowNormal(GUIMPlayer mp)
      {
         mPlayer = mp;
         isDraw = false;
         anim.SetBool("isNormal", true);
      }

      // Настройка ничьей
      public void OnShowDraw(GUIMPlayer mp)
      {
         mPlayer = mp;
         isDraw = true;
         // A draw raises the same isWinner bool as a win. Only isDraw tells StIdle to pick
         // StShowDraw instead of StShowWinner, so it must be set together with mPlayer before the
         // next Update.
         anim.SetBool("isWinner", true);
      }

      public void Awake()
      {
         anim = GetComponent<Animator>();
         txtKills = transform.FindChild("counter_left/stat_kill").GetComponent<Text>();
         txtDeaths = transform.FindChild("counter_right/stat_death").GetComponent<Text>();
         winFrame = transform.FindChild("frame_win").gameObject;
         winBadge = transform.FindChild("badge_win").gameObject;
         drawBadge = transform.FindChild("badge_draw").gameObject;

         Transform gfxsTransform = transform.FindChild("gfx");
         Transform gfxTransform = null;
         // Picture children are expected to be named 1, 2, 3 and so on. The loop stops at the
         // first missing name, so gfxs[k] holds the child named k+1, and a gap in the numbering
         // drops every later picture.
         for(Int32 i = 1, t = gfxsTransform.childCount + 1; i < t; ++i)
         {
            gfxTransform = gfxsTransform.FindChild(i.ToString());
            if(gfxTransform == null) break;
            gfxs.Add(gfxTransform.gameObject);
         }
      }

      public void Start()
      {
         state = new States(StIdle, true);
      }

      public void Update()
      {
         state.Update();
      }

      IEnumerator<Boolean> StIdle()
      {
         while(true)
         {
            // isWinner is checked before isNormal, so if both were raised the card would take the
            // winner or draw path.
            if(anim.GetBool("isWinner"))
            {
               if(isDraw) state.SetState(StShowDraw);
               else state.SetState(StShowWinner);
               break;
            }

            if(anim.GetBool("isNormal"))
            {
               state.SetState(StShowNormal);
               break;
            }
            yield return true;
         }

         //#################################################
         gfxs[mPlayer.playerId].SetActive(true);
         // This runs once, after the loop has chosen the next state. The picture at index playerId
         // (the child named playerId+1) is turned on and the counters are written from the player
         // set by the OnShow* call.
         txtKills.text = mPlayer.killsCounter.ToString();
         txtDeaths.text = mPlayer.deathCounter.ToString();
      }

      IEnumerator<Boolean> StShowWinner()
      {
         // Winner and draw share the frame but show opposite badges, and each state turns the
         // other badge off.
         winFrame.SetActive(true);
         winBadge.SetActive(true);
         drawBadge.SetActive(false);

         // Ждем пока не проиграется анимация
         while(!anim.GetCurrentAnimatorStateInfo(0).IsName("Multi_DM_Stats_win_stop"))
         {
            yield return true;
         }

         // Ждем пока не отловит команду
         while(true)
         {
            // The coroutine never ends, so the card keeps this presentation, and nothing in this
            // class moves it out of the state.
            yield return true;
         }         
      }

      IEnumerator<Boolean> StShowDraw()
      {
         winFrame.SetActive(true);
         drawBadge.SetActive(true);
         winBadge.SetActive(false);

         // Ждем пока не проиграется анимация
         while(!anim.GetCurrentAnimatorStateInfo(0).IsName("Multi_DM_Stats_win_stop"))
         {
            yield return true;
         }

         // Ждем пока не отловит команду
         while(true)
         {
            yield return true;
         }
      }

      /// <summary>
      /// A defeated card touches neither frame nor badges, so they keep their prefab state. It
      /// waits for the animator state Multi_DM_Stats_normal_stop instead of the win one.
      /// </summary>
      IEnumerator<Boolean> StShowNormal()
      {
         // Ждем пока не проиграется анимация
         while(!anim.GetCurrentAnimatorStateInfo(0).IsName("Multi_DM_Stats_normal_stop"))
         {
            yield return true;
         }

         // Ждем пока не отловит команду
         while(true)
         {
            yield return true;
         }
      }
   }

   /// <summary>
   /// Decides the match result and drives the cards. StIdle waits for OnShow to supply the player
   /// array, then StShow runs the ranking once.
   /// </summary>
   public class GUIMPPlayers : MonoBehaviour
   {
      /// <summary>
      /// One candidate for first place: the player's index in the array plus the kills and deaths
      /// compared during ranking.
      /// </summary>
      public class WinnerData
      {
         // кол-во убийств
         public Int32 countKills;
         // кол-во смертей
         public Int32 countDie;
         // индекс
         public Int32 id;

         public WinnerData(Int32 id, Int32 countKills, Int32 cDie)
         {
            this.id = id;
            this.countKills = countKills;
            this.countDie = cDie;
         }
      }

      // массив игроков
      private GUIMPlayer[] mPlayers;
      // Список юнитов к которым надо отнестись, как к игроку
      private List<GUIMPPlayerUnit> playersUnit = new List<GUIMPPlayerUnit>();
      // Контроллер состояния
      private States state;

      public void OnShow(GUIMPlayer[] mPlayers)
      {
         this.mPlayers = mPlayers;
      }

      public void Awake()
      {
         GUIMPPlayerUnit mpU = null;
         // Collects direct children that carry GUIMPPlayerUnit, in hierarchy order. A card's
         // position in this list is the player index StShow uses, so card order must match the
         // order of the player array.
         foreach(Transform t in transform)
         {
            mpU = t.GetComponent<GUIMPPlayerUnit>();
            if(mpU != null)
            {
               playersUnit.Add(mpU);
            }
         }
      }

      public void Start()
      {
         state = new States(StIdle, true);
      }

      public void Update()
      {
         if(state) state.Update();
      }


      /// <summary>
      /// Loads the saved points document, adds one win for the player's id on the level named by
      /// FxLoaderView.currentLevelName, and writes the document back. It is only called for a
      /// single clear winner, so draws record nothing.
      /// </summary>
      private void SaveStatisticsKillPoints(GUIMPlayer gp)
      {
         Points points = Points.Load();
         Level level = points.GetLevel(FxLoaderView.currentLevelName);       
         level.AddPlayerWinners(gp.playerId, 1);
         Points.Save(points);
      }
      //------------------------

      IEnumerator<Boolean> StIdle()
      {
         while(true)
         {
            // mPlayers stays null until OnShow, so this polls every frame until the data arrive.
            if(mPlayers != null)
            {
               state.SetState(StShow);
               break;
            }
            yield return true;
         }
      }

      IEnumerator<Boolean> StShow()
      {
         // Победители
         List<WinnerData> datas = new List<WinnerData>();
         WinnerData currentWinner = null;
         // Выбитие хотябы одного игрока
         datas.Add(new WinnerData(0, mPlayers[0].killsCounter, mPlayers[0].deathCounter));
         // datas holds every player who shares the best result so far. Player 0 seeds the list, so
         // mPlayers[0] must be non-null, and the scan stops at the first null entry.
         for(Int32 i = 1, t = mPlayers.Length; i < t; ++i)
         {
            if(mPlayers[i] == null) break;

            // A player is compared only with a candidate that has the same kill count. Equal
            // deaths joins the tie, fewer deaths replaces all candidates, and more deaths is
            // ignored. Example with kills/deaths 5/2, 5/2, 3/0: ids 0 and 1 remain, which is a
            // draw. With 5/2 then 5/1, only id 1 remains.
            currentWinner = datas.Find(x => x.countKills == mPlayers[i].killsCounter);
            if(currentWinner != null)
            {              
               // Если кол-во убийств и смертей равно, то значит что так-же в нечьей
               if(currentWinner.countDie == mPlayers[i].deathCounter)
               {                 
                  datas.Add(new WinnerData(i, mPlayers[i].killsCounter, mPlayers[i].deathCounter));
               }
               // Есть новый идущий на пьедестал игрок опередив предыдущих количеством смертей по тому-же кол-ву убийств
               else if(mPlayers[i].deathCounter < currentWinner.countDie)
               {
                  datas.Clear();
                  datas.Add(new WinnerData(i, mPlayers[i].killsCounter, mPlayers[i].deathCounter));
               }
            }
            else  if(mPlayers[i].killsCounter > datas[datas.Count - 1].countKills)
            {
               // This is reached only when no candidate has this kill count. All entries share one
               // kill count, so the last entry stands for the whole list. A higher count replaces
               // every candidate, and a lower one is ignored.
               datas.Clear();
               datas.Add(new WinnerData(i, mPlayers[i].killsCounter, mPlayers[i].deathCounter));
            }            
         }

         //#####################################
         // Ничейный результат
         if(datas.Count > 1)
         {
            // More than one candidate means a draw: each tied player gets the draw card and every
            // other player the normal card. Cards past the array length, or whose player is null
            // or inactive, are left untouched.
            for(Int32 i = 0, t = playersUnit.Count; i < t; ++i)
            {
               if(i < mPlayers.Length && mPlayers[i] != null && mPlayers[i].gameObject.activeSelf)
               {
                  // Поиск есть ли данный игрок в списке с ничейным результатом
                  if(datas.Exists(x => x.id == i))
                  {
                     playersUnit[i].OnShowDraw(mPlayers[i]);
                  }
                  else
                  {
                     playersUnit[i].OnShowNormal(mPlayers[i]);
                  }
               }
            }
         }
         else
         {
            for(Int32 i = 0, t = playersUnit.Count; i < t; ++i)
            {
               if(i < mPlayers.Length && mPlayers[i] != null && mPlayers[i].gameObject.activeSelf)
               {
                  // With a single candidate, datas[0].id names the winner. Only that card gets the
                  // winner presentation and a saved win.
                  if(i == datas[0].id)
                  {
                     playersUnit[i].OnShowWinner(mPlayers[i]);
                     // Запоминание результата победы
                     SaveStatisticsKillPoints(mPlayers[i]);
                  }
                  else
                  {
                     playersUnit[i].OnShowNormal(mPlayers[i]);
                  }
               }
            }
         }
         //#####################################

         while(true)
         {
            yield return true;
         }
      }
   }

   /// <summary>
   /// Entry point for the results screen: it forwards the players to GUIMPPlayers and shows the
   /// menu. Both components are looked up in Awake, so OnShow depends on Awake having run.
   /// </summary>
   public class GUIMPWinner : MonoBehaviour
   {
      private GUIMPMenu menu;
      private GUIMPPlayers players;

      public void OnShow(GUIMPlayer[] mPlayers)
      {
         players.OnShow(mPlayers);
         menu.OnShow();
      }

      public void Awake()
      {
         // Expects children named Players and Menu that carry the matching components.
         players = transform.FindChild("Players").GetComponent<GUIMPPlayers>();
         menu = transform.FindChild("Menu").GetComponent<GUIMPMenu>();
      }
   }
}
