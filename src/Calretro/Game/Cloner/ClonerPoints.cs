using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


namespace Calretro.Game.Cloner
{
    /// <summary>
    /// Spawns a random prefab from cloneObj at every clone point, each offset from this object's
    /// position. This repeats every repeatTime seconds plus optional random extra time.
    /// </summary>
    public class ClonerPoints : MonoBehaviour
    {

        #region Debug Property

        [Tooltip("Prefab or object in scene to cloning")]
        public GameObject[] cloneObj;


        [Tooltip("The time inteval between object clones")]
        public float repeatTime = 3f;

        [Tooltip("Punkty w ktorych będzie klonowac")]
        public Vector2[] clonePoints;

        [Tooltip("liczba punktow klonowania do usuniecia")]
        public int removeClonePoints;

        [Tooltip("Is the live time of the object, when is 0 then is infinite live time")]
        public float liveTime = 1;

        [Tooltip("maximum count of object clone when FxCloner turns off (if number is 0 then is infinity)")]
        public int maxCountClone;

        [Tooltip("opoznienie uruchomiienie klonera")]
        public float startDelay;

        [Range(0, 10)]
        [Tooltip("Rates offest ot the release to a new object (1 = 100% and 0.5 is 50%)")]
        public float repeatTimeOffsetRate;

        [Tooltip("rotacja dla sklonowanego obiektu")]
        public bool isWithoutRotation;

        public bool isIncludeAxisZ;

        #endregion

        private int currentCountClone;

        private GameObject cloneRandomObject
        {
            get
            {
                // cloneObj must not be empty, because indexing an empty array throws.
                return cloneObj[Utils.RandomRange(0, cloneObj.Length - 1)];
            }
        }

        public void OnDrawGizmos()
        {
            Gizmos.color = Color.white;
            Vector2 position = transform.position;
            foreach (Vector2 loc in clonePoints)
            {
                // Each sphere sits at this object's x and y plus the point offset, so z is
                // ignored.
                Gizmos.DrawSphere(position + loc, 0.25f);
            }
        }

        public void OnEnable()
        {
            // Any nonzero startDelay goes through StartDelay, including a negative one.
            if (Mathf.Abs(startDelay) > 0)
            {
                StartCoroutine(StartDelay());
            }
            else
            {
                StartCoroutine(Clone());
            }
        }

        private IEnumerator Clone()
        {
            // This reseeds Unity's global random generator every time cloning starts, which
            // affects every other user of UnityEngine.Random.
            UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
            currentCountClone = 0;
            do
            {
                CloneUnits();

                // A maxCountClone of zero or less means no limit. Reaching the limit deactivates
                // the whole GameObject, which ends this coroutine.
                if (maxCountClone > 0)
                {
                    if (++currentCountClone == maxCountClone)
                    {
                        gameObject.SetActive(false);
                        yield break;
                    }
                }
                // The wait is repeatTime times a random factor between 1 and 1 + rate. For
                // example, 3 s with a rate of 0.5 waits 3 to 4.5 s.
                yield return new WaitForSeconds(repeatTime + UnityEngine.Random.value * repeatTimeOffsetRate * this.repeatTime);
            } while (this.enabled);
        }

        private IEnumerator StartDelay()
        {
            yield return new WaitForSeconds(startDelay);
            StartCoroutine(Clone());
        }

        private void CloneUnits()
        {
            // Each round starts from all point indices, then drops removeClonePoints of them at
            // random, so a different subset spawns each time.
            List<int> cloneFrom = new List<int>();
            for (int i = 0; i < clonePoints.Length; i++)
            {
                cloneFrom.Add(i);
            }

            // The clamp writes back into the public field. Removing as many points as exist leaves
            // nothing to spawn.
            removeClonePoints = Mathf.Clamp(removeClonePoints, 0, clonePoints.Length);
            for (int i = 0; i < removeClonePoints; i++)
            {
                cloneFrom.RemoveAt(Utils.RandomRange(0, cloneFrom.Count - 1));
            }

            GameObject go = null;

            foreach (int clo in cloneFrom)
            {
                // With isIncludeAxisZ the clone keeps this object's z. Otherwise the Vector2 sum
                // places it at z = 0.
                if (isIncludeAxisZ)
                {
                    go = Instantiate(cloneRandomObject, transform.position + (Vector3)(clonePoints[clo]), isWithoutRotation ? Quaternion.identity : transform.rotation) as GameObject;
                }
                else
                {
                    go = Instantiate(cloneRandomObject, (Vector2)transform.position + clonePoints[clo], isWithoutRotation ? Quaternion.identity : transform.rotation) as GameObject;
                }
                go.SetActive(true);
                // A liveTime of zero or less keeps the clones forever.
                if (liveTime > 0)
                {
                    Destroy(go, liveTime);
                }
            }
        }

    }
}
