using System;
using System.Collections;
using System.Collections.Generic;
using Calretro.Game.Units.Player;
using UnityEngine;


namespace Calretro.Game.Fx
{
    /// <summary>
    /// A variant of FxCloner that holds back spawning while any player already carries the chosen
    /// stuff.
    /// </summary>
    public class ClonerWithGuyStuff : FxCloner
    {
        public GuyStuff stuffToLockClone;
        /// <summary>
        /// Searches every object tagged "Player" on each call. It returns true if any Guy holds the
        /// selected item, and GuyStuff.none never matches, so it never blocks.
        /// </summary>
        protected bool isGuyHaveSelectedStuff
        {
            get
            {
                GameObject[] gosPlayers = GameObject.FindGameObjectsWithTag("Player");
                for (int i = 0, n = gosPlayers.Length; i < n; i++)
                {
                    Guy stuffCatcher = gosPlayers[i].GetComponent<Guy>();
                    if (stuffCatcher != null)
                    {
                        if (stuffToLockClone == GuyStuff.boots && stuffCatcher.isStuffBoots)
                        {
                            return true;
                        }
                        if (stuffToLockClone == GuyStuff.grenade && stuffCatcher.isStuffGrenade)
                        {
                            return true;
                        }
                        if (stuffToLockClone == GuyStuff.helmet && stuffCatcher.isStuffHelmet)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }



        /// <summary>
        /// Repeats FxCloner.Clone with one added gate, so changes to the base loop must be mirrored
        /// here.
        /// </summary>
        protected override IEnumerator Clone()
        {
            UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
            currentCountClone = 0;
            do
            {
                // Rechecked every 0.5 s before each spawn. Time spent waiting here is added on top
                // of the repeatTime wait.
                while (isGuyHaveSelectedStuff)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                GameObject go = Instantiate(cloneRandomObject, clonePosition, isWithoutRotation ? Quaternion.identity : transform.rotation) as GameObject;
                go.SetActive(true);

                if (holdMaxCount > 0)
                {
                    allClone.Add(go);
                }

                if (liveTime > 0)
                {
                    Destroy(go, liveTime);
                }

                if (holdMaxCount > 0)
                {
                    while (IsHoldToMax)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }

                if (maxCountClone > 0)
                {
                    if (++currentCountClone == maxCountClone)
                    {
                        gameObject.SetActive(false);
                        yield break;
                    }
                }
                yield return new WaitForSeconds(repeatTime + UnityEngine.Random.value * repeatTimeOffsetRate * this.repeatTime);
            } while (this.enabled);
        }


        public enum GuyStuff
        {
            none = 0,
            helmet = 1,
            grenade = 2,
            boots = 3
        }

    }
}
