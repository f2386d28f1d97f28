/*
 * Tracks this game's Steam achievements and a local saved copy of them, and queues changes so they
 * are sent to Steam no more than once per second. Start registers Steam callbacks, and Update asks
 * Steam for the current stats until that request is accepted. When the stats arrive,
 * OnUserStatsReceived builds an Achievement for each name and fills the dictionary keyed by the
 * enum name. Game code calls OnAchieve or OnReset, which update the local record at once and add
 * the Steam-side work to a list. Update then empties those lists on its one-second tick, applying
 * achieves before resets.
 */
using UnityEngine;
using System.Collections;
using Steamworks;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Calretro.Game.Singleton;

namespace Calretro.Game.SteamAchievements{
	/// <summary>
	/// Only one of these components can be on a GameObject; the single shared instance itself comes
	/// from the SingleDontDestroy base.
	/// </summary>
	[DisallowMultipleComponent]
	public class SteamAchieveManager : SingleDontDestroy<SteamAchieveManager>
	{	
        /// <summary>
        /// Each member's ToString() text is the key for both the achievements dictionary and the
        /// local save, so renaming a member orphans records already saved under the old text. Unity
        /// stores serialized enum fields by their integer value, so inserting or reordering members
        /// changes which name an already serialized field points to. GetId maps each member to its
        /// Steam API name.
        /// </summary>
        [Serializable]
        public enum AchieveNames{
            SimlJarNumber21,
            // 橘子汽水瓶子21
            SimlJarNumber22,
            // 橘子汽水瓶子22
            SimlJarNumber23,
            // 橘子汽水瓶子23
            SimlJarNumber24,
            // 橘子汽水瓶子24
            SimlHalfJamInIt,
            // 半瓶子酒啊
            SimlBigCoin,
            // 大饼
            SimlLargeCoin,
            // 大饼饼
            SimlHugeCoin,
            // 超大饼饼
            SimlMassiveCoin,
            // 大到爆炸了
            SimlGrandCoin,
            // 方形大饼饼
            SimlWhoppingCoin,
            // 幺疙瘩饼饼
            SimlBunnyTrapped,
            // 兔子落地
            SimlBunnyTrap,
            // 兔子射鸟
            Siml12Karat,
            // 12K
            SimlNoDrinkingAndTubing,
            // 烂漫芬芳友谊苹果汽水谅解泥
            HGWellDone,
            //做的好
            HGFirstPrint,
            //初印
            HGFirePower,
            //火力全开
            HGOutOfPaper,
            //纤薄的自由
            HGAmmore,
            //超越子弹
            HGWallerExplorer,
            //墙内乐园
            SimlJarNumber1,
            // 橘子汽水瓶子1
            SimlJarNumber2,
            // 橘子汽水瓶子2
            SimlJarNumber3,
            // 橘子汽水瓶子3
            SimlJarNumber4,
            // 橘子汽水瓶子4
            SimlJarNumber5,
            // 橘子汽水瓶子5
            SimlJarNumber6,
            // 橘子汽水瓶子
            SimlJarNumber7,
            // 橘子汽水瓶子
            SimlJarNumber8,
            // 橘子汽水瓶子
            SimlJarNumber9,
            // 橘子汽水瓶子9
            SimlJarNumber10,
            // 橘子汽水瓶子10
            SimlJarNumber11,
            // 橘子汽水瓶子11
            SimlJarNumber12,
            // 橘子汽水瓶子12
            SimlNoJamInIt,
            // 真爽啊
            SimlHotGuns,
            // 烫手的左右射手
            SimlMinigun,
            // 机枪大师
            SimlAssaultRifle,
            // 突击步枪大师
            SimlBlaster,
            // 爆破枪大师
            SimlFlamethrower,
            // 喷火器大师
            SimlRepeater,
            // 连发枪大师
            SimlHotRifle,
            // 烫手大师
            SimlPlasmaGun,
            // 等离子枪大师
            SimlImpulser,
            // 电力枪大师
            SimlWtfish,
            // 鱼？？？
            HGBoxBasher, 
            // 箱体摧毁者
            HGGetThatChoppa,
            //H去你的直升机
            HGBadge1,
            //徽章
            HGBadge2,
            //徽章
            HGBadge3,
            //徽章
            HGBadge4,
            //徽章
            HGBadge5,
            //徽章
            HGBadge6,
            //徽章
            HGBadge7,
            //徽章
            HGBadge8,
            //徽章
            SimlJarNumber13,
            // 橘子汽水瓶子13
            SimlJarNumber14,
            // 橘子汽水瓶子14
            SimlJarNumber15,
            // 橘子汽水瓶子15
            SimlJarNumber16,
            // 橘子汽水瓶子16
            SimlJarNumber17,
            // 橘子汽水瓶子17
            SimlJarNumber18,
            // 橘子汽水瓶子18
            SimlJarNumber19,
            // 橘子汽水瓶子19
            SimlJarNumber20,
            // 橘子汽水瓶子20
            MDTheAstronaut,
            //宇航员
            MDWheresTheDummy,
            // 找找人偶
        }
		
		/// <summary>
		/// Minimum gap in seconds between two passes of Update over the queued lists, e.g. a pass
		/// at Time.time 3.4 blocks further passes until 4.4.
		/// </summary>
		protected static readonly float TIME_COUNT = 1f;
        /// <summary>
        /// Raised by OnAchieve with the name only when neither the Steam data nor the local save
        /// already shows it as reached, so listeners see each achievement once rather than on every
        /// repeat call.
        /// </summary>
        public event Action<AchieveNames> evtSetAchievement;
        /// <summary>
        /// Set from the running app ID in Start; received callbacks are compared against it so that
        /// data for another game ID is ignored.
        /// </summary>
        CGameID gameId;
        /// <summary>
        /// Stays empty until a successful stats callback arrives, so before then OnAchieve queues
        /// nothing and IsAchieve answers from the local save alone.
        /// </summary>
        protected Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        
         /// <summary>
         /// These fields hold the Steam callback registrations made in Start for as long as this
         /// component exists.
         /// </summary>
         protected Callback<UserStatsReceived_t> userStatsReceived;
        protected Callback<UserStatsStored_t> userStatsStored;
        protected Callback<UserAchievementStored_t> userAchievementStored;

        protected string userName;
        /// <summary>
        /// Becomes true once SteamUserStats.RequestCurrentStats returns true; until then Update
        /// tries the request again every frame.
        /// </summary>
        protected bool requestStats;

        /// <summary>
        /// Achievements waiting to be set on Steam, each with an optional action that runs right
        /// after it; emptied on each one-second tick in Update.
        /// </summary>
        protected LinkedList<UpdateAchieve> currentAchieve = new LinkedList<UpdateAchieve>();
        /// <summary>
        /// Achievements waiting to be reset on Steam. They are drained after currentAchieve in the
        /// same tick, so an achieve and a reset of one achievement queued within the same second
        /// end with the reset.
        /// </summary>
        protected LinkedList<Achievement> resetAchieve = new LinkedList<Achievement>();
        /// <summary>
        /// Time.time at which the next drain may run; it starts at 0, so the first pass runs as
        /// soon as stats have been requested.
        /// </summary>
        protected float timeCount;
        /// <summary>
        /// Builds a new list on every read. Adding or removing items in it leaves the dictionary
        /// alone, but the items are the same Achievement objects the dictionary holds.
        /// </summary>
        public List<Achievement> allAchievements{get{return new List<Achievement>(achievements.Values);}}
        /// <summary>
        /// Pairs a queued achievement with the action to run after it is applied; the action may be
        /// null.
        /// </summary>
        protected class UpdateAchieve{
            public Achievement achievement;
            public Action action;

            public UpdateAchieve(Achievement a, Action sa){
                achievement = a;
                action = sa;
            }
        }
        /// <summary>
        /// Marks an achievement as reached. If Steam data for the name is loaded, it queues the
        /// Steam update for the next tick; in every case it records the name in the local save and
        /// raises evtSetAchievement when the achievement is new. actionEvent runs only if the name
        /// was found in the dictionary, and then only during Update, never inside this call.
        /// </summary>
        public void OnAchieve(AchieveNames name, Action actionEvent = null){
            bool isAchieved = false;
            bool isSaved = false;
            Achievement achieve = null;
            // A name not present, because stats have not arrived or Achievement.Build returned
            // null for it, is not queued, and its actionEvent is dropped.
            if(achievements.TryGetValue(name.ToString(), out achieve)){
                isAchieved = achieve.isAchieved;

                    // Queued even when isAchieved is already true, so repeat calls each trigger
                    // Achieve and the action again on the next tick.
                    currentAchieve.AddLast(new UpdateAchieve(achieve, actionEvent));
            }
            // isSaved must be read before SetAchieveAdded, otherwise the check would always find
            // the record just written and the event would never fire. Without an AchieveLocal
            // instance, isSaved stays false and nothing is recorded locally.
            if(SingleDontDestroy<Game.SaveDatas.Achieve.AchieveLocal>.instance != null){
                isSaved = SingleDontDestroy<Game.SaveDatas.Achieve.AchieveLocal>.instance.IsAchievementExist(name.ToString());
                SingleDontDestroy<Game.SaveDatas.Achieve.AchieveLocal>.instance.SetAchieveAdded(name.ToString());
            }
            // Example: on the first call, with stats loaded and the achievement unset on both
            // sides, both flags are false and the event fires. On a second call, isSaved is now
            // true, so no event fires, though the Steam update is still queued.
            if(evtSetAchievement != null && !isAchieved && !isSaved){
                evtSetAchievement(name);
            }
        }
        /// <summary>
        /// Coroutine that waits one second of scaled game time and then calls OnAchieve without an
        /// action. It does nothing unless started through StartCoroutine, and a zero timeScale
        /// stalls it.
        /// </summary>
        public IEnumerator OnWaitForAdd(AchieveNames name){
            yield return new WaitForSeconds(1f);
            OnAchieve(name);
        }
        /// <summary>
        /// Removes the local record at once, using the achievement's secondName as the key, but
        /// only queues the Steam reset, which Update applies on its next tick.
        /// </summary>
        public void OnReset(Achievement achieve){
            resetAchieve.AddLast(achieve);
            if(SingleDontDestroy<Game.SaveDatas.Achieve.AchieveLocal>.instance != null){
                SingleDontDestroy<Game.SaveDatas.Achieve.AchieveLocal>.instance.RemoveAchieve(achieve.secondName);
            }
        }
        /// <summary>
        /// Loaded Steam data takes precedence. The local save is consulted only when the name is
        /// missing from the dictionary, and the method returns false if neither source knows the
        /// name.
        /// </summary>
        public bool IsAchieve(AchieveNames name){
            bool isAchieved = false;
            Achievement achieve = null;
            if(achievements.TryGetValue(name.ToString(), out achieve)){
                isAchieved = achieve.isAchieved;
            }
            else if(SingleDontDestroy<Game.SaveDatas.Achieve.AchieveLocal>.instance != null) {
                isAchieved = SingleDontDestroy<Game.SaveDatas.Achieve.AchieveLocal>.instance.IsAchievementExist(name.ToString());
            }
            return isAchieved;
        }
        
        /// <summary>
        /// Handles Steam's answer to RequestCurrentStats by creating one Achievement per enum name
        /// and storing each under its ToString() key. A result other than OK, or a callback for
        /// another game, leaves the dictionary untouched. Insertion order does not matter, since
        /// every lookup is by name.
        /// </summary>
        private void OnUserStatsReceived(UserStatsReceived_t callback){
            if (!SteamManager.Initialized)
                return;
            // The cast turns the CGameID into the raw 64-bit ID so it can be compared with the
            // callback field.
            if ((ulong)this.gameId != callback.m_nGameID)
                return;
            if (callback.m_eResult == EResult.k_EResultOK){
                // Build may return null, for example when Steam has no data for that name. Such
                // names are skipped here and then behave as unknown in OnAchieve and IsAchieve.
                Achievement achieve = Achievement.Build(AchieveNames.SimlJarNumber21);
                if(achieve != null){
                    // Dictionary.Add throws ArgumentException if the key is already present, so
                    // each name can be added only once over the life of this dictionary.
                    achievements.Add(AchieveNames.SimlJarNumber21.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber22);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber22.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber24);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber24.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber23);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber23.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlLargeCoin);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlLargeCoin.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlHugeCoin);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlHugeCoin.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlBigCoin);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlBigCoin.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlHalfJamInIt);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlHalfJamInIt.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGFirstPrint);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGFirstPrint.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGFirePower);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGFirePower.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGOutOfPaper);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGOutOfPaper.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGAmmore);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGAmmore.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGWallerExplorer);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGWallerExplorer.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlMassiveCoin);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlMassiveCoin.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlGrandCoin);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlGrandCoin.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlWhoppingCoin);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlWhoppingCoin.ToString(), achieve);
                }

                achieve = Achievement.Build(AchieveNames.SimlBunnyTrapped);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlBunnyTrapped.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlBunnyTrap);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlBunnyTrap.ToString(), achieve);
                }
                
               
                achieve = Achievement.Build(AchieveNames.Siml12Karat);
                if(achieve != null){
                    achievements.Add(AchieveNames.Siml12Karat.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlNoDrinkingAndTubing);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlNoDrinkingAndTubing.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGWellDone);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGWellDone.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGBoxBasher);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGBoxBasher.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGGetThatChoppa);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGGetThatChoppa.ToString(), achieve);
                }
                
                achieve = Achievement.Build(AchieveNames.MDTheAstronaut);
                if(achieve != null){
                    achievements.Add(AchieveNames.MDTheAstronaut.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.MDWheresTheDummy);
                if(achieve != null){
                    achievements.Add(AchieveNames.MDWheresTheDummy.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGBadge1);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGBadge1.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGBadge2);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGBadge2.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGBadge3);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGBadge3.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGBadge4);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGBadge4.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGBadge5);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGBadge5.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGBadge6);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGBadge6.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGBadge7);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGBadge7.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.HGBadge8);
                if(achieve != null){
                    achievements.Add(AchieveNames.HGBadge8.ToString(), achieve);
                }
               
                achieve = Achievement.Build(AchieveNames.SimlJarNumber1);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber1.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber2);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber2.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber3);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber3.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber4);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber4.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber5);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber5.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber6);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber6.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber7);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber7.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber8);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber8.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber9);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber9.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber10);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber10.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber11);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber11.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber12);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber12.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber13);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber13.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber14);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber14.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber15);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber15.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber16);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber16.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber17);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber17.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber18);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber18.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber19);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber19.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlJarNumber20);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlJarNumber20.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlNoJamInIt);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlNoJamInIt.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlHotGuns);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlHotGuns.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlMinigun);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlMinigun.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlAssaultRifle);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlAssaultRifle.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlBlaster);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlBlaster.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlFlamethrower);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlFlamethrower.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlRepeater);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlRepeater.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlHotRifle);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlHotRifle.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlPlasmaGun);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlPlasmaGun.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlImpulser);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlImpulser.ToString(), achieve);
                }
                achieve = Achievement.Build(AchieveNames.SimlWtfish);
                if(achieve != null){
                    achievements.Add(AchieveNames.SimlWtfish.ToString(), achieve);
                }
            }
        }

        private void OnUserStatsStored(UserStatsStored_t pCallback){
        }

        private void OnAchievementStored(UserAchievementStored_t pCallback){
            if ((ulong)this.gameId != pCallback.m_nGameID)
                return;
        }
        /// <summary>
        /// Maps an enum member to the API name string for that achievement. The string must match
        /// the achievement's API name as configured in Steam for the lookup to succeed.
        /// </summary>
        public static string GetId(AchieveNames name)
        {
            switch (name)
            {
                case AchieveNames.SimlLargeCoin:
                    return "ACHI_SiML_LARGECOIN";
                case AchieveNames.SimlHugeCoin:
                    return "ACHI_SiML_HUGECOIN";
                case AchieveNames.SimlBigCoin:
                    return "ACHI_SiML_BIGCOIN";
                case AchieveNames.SimlMassiveCoin:
                    return "ACHI_SiML_MASSIVECOIN";
                case AchieveNames.SimlGrandCoin:
                    return "ACHI_SiML_GRANDCOIN";
                case AchieveNames.SimlWhoppingCoin:
                    return "ACHI_SiML_WHOPPINGCOIN";
                case AchieveNames.SimlBunnyTrapped:
                    return "ACHI_SiML_BUNNYTRAPPED";
                case AchieveNames.SimlBunnyTrap:
                    return "ACHI_SiML_BUNNYTRAP";
                case AchieveNames.Siml12Karat: 
                    return "ACHI_SiML_12KARAT";
                case AchieveNames.SimlNoDrinkingAndTubing:
                    return "ACHI_SiML_NODRINKING";
                case AchieveNames.HGWellDone: 
                    return "ACHI_MD_WELLDONE";
                case AchieveNames.HGFirstPrint:
                    return "ACHI_MD_FIRSTPRINT";
                case AchieveNames.HGFirePower:
                    return "ACHI_MD_FIREPOWER";
                case AchieveNames.HGOutOfPaper:
                    return "ACHI_MD_OUTOFPAPER";
                case AchieveNames.HGAmmore:
                    return "ACHI_MD_AMMORE";
                case AchieveNames.HGWallerExplorer:
                    return "ACHI_MD_WALLEREXPLORER";
                case AchieveNames.HGBoxBasher:
                    return "ACHI_MD_BOXBASHER";
                case AchieveNames.HGGetThatChoppa:
                    return "ACHI_MD_GETTHATCHOPPA";
                case AchieveNames.MDTheAstronaut:
                    return "ACHI_MD_ASTRONAUT";
                case AchieveNames.MDWheresTheDummy:
                    return "ACHI_MD_THEDUMMY";
                case AchieveNames.HGBadge1:
                    return "ACHI_HG_BADGE1";
                case AchieveNames.HGBadge2:
                    return "ACHI_HG_BADGE2";
                case AchieveNames.HGBadge3:
                    return "ACHI_HG_BADGE3";
                case AchieveNames.HGBadge4:
                    return "ACHI_HG_BADGE4";
                case AchieveNames.HGBadge5:
                    return "ACHI_HG_BADGE5";
                case AchieveNames.HGBadge6:
                    return "ACHI_HG_BADGE6";
                case AchieveNames.HGBadge7:
                    return "ACHI_HG_BADGE7";
                case AchieveNames.HGBadge8:
                    return "ACHI_HG_BADGE8";

                case AchieveNames.SimlJarNumber1:
                    return "ACHI_SiML_JAR1";
                case AchieveNames.SimlJarNumber2:
                    return "ACHI_SiML_JAR2";
                case AchieveNames.SimlJarNumber3:
                    return "ACHI_SiML_JAR3";
                case AchieveNames.SimlJarNumber4:
                    return "ACHI_SiML_JAR4";
                case AchieveNames.SimlJarNumber5:
                    return "ACHI_SiML_JAR5";
                case AchieveNames.SimlJarNumber6:
                    return "ACHI_SiML_JAR6";
                case AchieveNames.SimlJarNumber7:
                    return "ACHI_SiML_JAR7";
                case AchieveNames.SimlJarNumber8:
                    return "ACHI_SiML_JAR8";
                case AchieveNames.SimlJarNumber9:
                    return "ACHI_SiML_JAR9";
                case AchieveNames.SimlJarNumber10:
                    return "ACHI_SiML_JAR10";
                case AchieveNames.SimlJarNumber11:
                    return "ACHI_SiML_JAR11";
                case AchieveNames.SimlJarNumber12:
                    return "ACHI_SiML_JAR12";
                case AchieveNames.SimlJarNumber13:
                    return "ACHI_SiML_JAR13";
                case AchieveNames.SimlJarNumber14:
                    return "ACHI_SiML_JAR14";
                case AchieveNames.SimlJarNumber15:
                    return "ACHI_SiML_JAR15";
                case AchieveNames.SimlJarNumber16:
                    return "ACHI_SiML_JAR16";
                case AchieveNames.SimlJarNumber17:
                    return "ACHI_SiML_JAR17";
                case AchieveNames.SimlJarNumber18:
                    return "ACHI_SiML_JAR18";
                case AchieveNames.SimlJarNumber19:
                    return "ACHI_SiML_JAR19";
                case AchieveNames.SimlJarNumber20:
                    return "ACHI_SiML_JAR20";
                case AchieveNames.SimlJarNumber21:
                    return "ACHI_SiML_JAR21";
                case AchieveNames.SimlJarNumber22:
                    return "ACHI_SiML_JAR22";
                case AchieveNames.SimlJarNumber23:
                    return "ACHI_SiML_JAR23";
                case AchieveNames.SimlJarNumber24:
                    return "ACHI_SiML_JAR24";
                case AchieveNames.SimlNoJamInIt:
                    return "ACHI_SiML_NOJAM";
                case AchieveNames.SimlHalfJamInIt:
                    return "ACHI_SiML_HALFJAM";
                case AchieveNames.SimlHotGuns:
                    return "ACHI_SiML_HOTGUNS";
                case AchieveNames.SimlMinigun:
                    return "ACHI_SiML_MINIGUN";
                case AchieveNames.SimlAssaultRifle:
                    return "ACHI_SiML_ASSAULTRIFLE";
                case AchieveNames.SimlBlaster:
                    return "ACHI_SiML_BLASTER";
                case AchieveNames.SimlFlamethrower:
                    return "ACHI_SiML_FLAMETHROWER";
                case AchieveNames.SimlRepeater:
                    return "ACHI_SiML_REPEATER";
                case AchieveNames.SimlHotRifle:
                    return "ACHI_SiML_HOTRIFLE";
                case AchieveNames.SimlPlasmaGun:
                    return "ACHI_SiML_PLASMAGUN";
                case AchieveNames.SimlImpulser:
                    return "ACHI_SiML_IMPULSER";
                case AchieveNames.SimlWtfish:
                    return "ACHI_SiML_WTFISH";
                // Reached only by a value that names no member, such as an integer cast to
                // AchieveNames; callers receive null in that case.
                default:
                    return null;
            }
        }
        
        // Use this for initialization
        public void Start ()
        {
            // When Steam is not initialized at this point, no callbacks are registered and gameId
            // keeps its default, so stats never arrive for this component even if Steam starts
            // later.
            if (!SteamManager.Initialized)
                return;
            // gameId must be set before the callbacks can fire, because each handler compares it
            // against the callback's game ID.
            this.gameId = new CGameID(SteamUtils.GetAppID());
            this.userName = SteamFriends.GetPersonaName();
            this.requestStats = false;
            // Registration only lets the handlers run. The stats themselves arrive after Update's
            // RequestCurrentStats call succeeds.
            this.userStatsReceived = Callback<UserStatsReceived_t>.Create(new Callback<UserStatsReceived_t>.DispatchDelegate(this.OnUserStatsReceived));
            this.userStatsStored = Callback<UserStatsStored_t>.Create(new Callback<UserStatsStored_t>.DispatchDelegate(this.OnUserStatsStored));
            this.userAchievementStored = Callback<UserAchievementStored_t>.Create(new Callback<UserAchievementStored_t>.DispatchDelegate(this.OnAchievementStored));
        }
		
		/// <summary>
		/// Runs once per frame. Until a stats request is accepted, it retries every frame. After
		/// that it processes the queues at most once per TIME_COUNT seconds. While Steam is not
		/// initialized it returns first, so anything queued stays in the lists.
		/// </summary>
		public void Update () {
			if (!SteamManager.Initialized)
				return;
			// Asks for stats only until a call succeeds. The stored return value decides whether
			// the next frame asks again.
			if (!this.requestStats)
			{
				if (!SteamManager.Initialized)
				{
					this.requestStats = true;
					return;
				}
				// A false return, which Steam gives when the request cannot be sent, leaves
				// requestStats false, so the next frame tries again.
				this.requestStats = SteamUserStats.RequestCurrentStats();
			}
            
            // Example: with timeCount at 4.4, frames at Time.time 3.9 and 4.2 return here, and the
            // frame at 4.5 goes on to drain the queues.
            if(Time.time < timeCount){
                return;
            }
            // The next deadline is counted from the current frame time, not from the previous
            // deadline, so the gap is at least one second and never shorter.
            timeCount = Time.time + TIME_COUNT;
            
            // An action must not call OnAchieve directly. Adding to currentAchieve while this
            // foreach is running invalidates the enumerator, and LinkedList then throws
            // InvalidOperationException.
            foreach(var i in currentAchieve){
                    i.achievement.Achieve();   
                    if(i.action != null){
                        i.action();
                    }          
            }
            // Clearing after the loop means each queued item is applied once, even when the same
            // achievement was queued several times, each entry running its own Achieve and action.
            currentAchieve.Clear();

            // Resets run after the achieves of the same tick, so a reset queued in the same second
            // as an achieve of that achievement is applied after it.
            foreach(var i in resetAchieve){
                i.Reset();  
            }
             resetAchieve.Clear();

		}
	}
}
