using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Calretro.Game.Units.Player;
using Calretro.Game.Singleton;
using Calretro.Game.Respawn;


namespace Calretro.Game.Fx
{
    /// <summary>
    /// Spawns a random prefab from cloneObj at clonePosition on a timer. It supports an optional
    /// lifetime, a total cap, and a cap on how many clones are alive at once.
    /// </summary>
    public class FxCloner : MonoBehaviour
    {
        #region Debug Property

        [Tooltip("Prefab or object in scene to cloning")]
        public GameObject[] cloneObj;

        [Tooltip("The time inteval between object clones")]
        public float repeatTime = 3f;

        [Tooltip("Is the live time of the object, when is 0 then is infinite live time")]
        public float liveTime = 1;

        [Range(0, 10)]
        [Tooltip("Rates offest ot the release to a new object (1 = 100% and 0.5 is 50%)")]
        public float repeatTimeOffsetRate;

        [Tooltip("maximum count of object clone when FxCloner turns off (if number is 0 then is infinity)")]
        public int maxCountClone;

        [Tooltip("zatrzymuje klonowanie do wskazanej liczby - gdy jest wieksze od zera")]
        public int holdMaxCount;

        public float startDelay;
        public bool isWithoutRotation;

        #endregion

        protected int currentCountClone;

        /// <summary>
        /// This list is only filled when holdMaxCount &gt; 0.
        /// </summary>
        protected List<GameObject> allClone = new List<GameObject>();

        protected GameObject cloneRandomObject
        {
            get
            {
                return cloneObj[Utils.RandomRange(0, cloneObj.Length - 1)];
            }
        }

        /// <summary>
        /// Subclasses override this to spawn somewhere else; the default is this object's position.
        /// </summary>
        protected virtual Vector3 clonePosition { get { return transform.position; } }

        /// <summary>
        /// Removes at most one dead entry per call, then reports whether the tracked count is still
        /// at or above holdMaxCount. Since the caller polls every 0.1 s, several dead entries are
        /// cleared over successive polls.
        /// </summary>
        protected bool IsHoldToMax
        {
            get
            {
                GameObject go = null;
                int index = -1;
                for (int i = 0, n = allClone.Count; i < n; i++)
                {
                    go = allClone[i];
                    // Unity's overloaded equality makes a destroyed clone compare equal to null.
                    if (go == null || !go.activeSelf)
                    {
                        index = i;
                        break;
                    }
                }
                if (index > -1)
                {
                    allClone.RemoveAt(index);
                }
                if (allClone.Count >= holdMaxCount)
                {
                    return true;
                }
                return false;
            }
        }

        public void OnEnable()
        {
            if (Mathf.Abs(startDelay) > 0)
            {
                StartCoroutine(StartDelay());
            }
            else
            {
                StartCoroutine(Clone());
            }
        }

        protected virtual IEnumerator Clone()
        {
            // This reseeds Unity's global random generator each time cloning starts.
            UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
            currentCountClone = 0;
            do
            {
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

                // After each spawn, waits until fewer than holdMaxCount clones remain. For
                // example, with a limit of 3 and 3 alive, it waits until one is destroyed or
                // deactivated.
                if (holdMaxCount > 0)
                {
                    while (IsHoldToMax)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }

                // A maxCountClone of zero or less means no limit. Reaching the limit deactivates
                // this GameObject, which ends the loop.
                if (maxCountClone > 0)
                {
                    if (++currentCountClone == maxCountClone)
                    {
                        gameObject.SetActive(false);
                        yield break;
                    }
                }
                // The wait ranges from repeatTime up to repeatTime × (1 + repeatTimeOffsetRate).
                yield return new WaitForSeconds(repeatTime + UnityEngine.Random.value * repeatTimeOffsetRate * this.repeatTime);
            } while (this.enabled);
        }

        protected IEnumerator StartDelay()
        {
            yield return new WaitForSeconds(startDelay);
            StartCoroutine(Clone());
        }
    }
}
