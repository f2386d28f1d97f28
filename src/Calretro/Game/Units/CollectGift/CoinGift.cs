/*
 * Pickable coin that adds coins to the MapManager when a player comes within radius. Update polls
 * the player layer every frame. On the first overlap it disables itself and starts ShowCollect,
 * which awards either a fixed or a random amount and deactivates the coin. After two seconds
 * ShowCollect hides and returns the pooled collect effect. OnResurrection makes the coin usable
 * again.
 */
using Calretro.Game.Hit;
using Calretro.Game.Unit;
using Calretro.Game.Units.Player;
using Calretro.Game.Singleton;
using Calretro.Game.SaveDatas.Map;
using System;
using System.Collections;
using UnityEngine;

namespace Calretro.Game.Units.CollectGift
{
	public class CoinGift : MonoBehaviour, IUnitRoot 
    {
        #region structures
        /// <summary>
		/// The coin value. If from equals to, exactly that value is collected,
		/// <para>otherwise a random value between from and to is collected</para>
        /// </summary>
        [Serializable]
        public struct CoinValue
        {
            public int from;
            public int to;
        }
        #endregion
        #region veriables
        public GameObject showWhenCollect;
		
		public float radius = 1f;
		
		public CoinValue value;
        #endregion
        #region get/set
        public void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.grey;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
        #endregion
		#region public methods
        #region override methods
        /// <summary>
        /// Restores the coin after collection by reactivating the object, the component and
        /// IsActive.
        /// </summary>
        public virtual void OnResurrection()
        {
            gameObject.SetActive(true);
            enabled = true;
            IsActive = true;
        }   
        /// <summary>
        /// Determines whether this instance is active.
        /// </summary>
        public bool IsActive {get; protected set;}
        /// <summary>
        /// True when any collider on the player layer overlaps the circle of radius around the
        /// coin.
        /// </summary>
        private bool isGuyRange {
            get {
                return Physics2D.OverlapCircle(transform.position, radius, LayersManager.LAYER_MASK_PLAYER) != null;
            }
        }
        public virtual UnityEngine.Vector3 Direction { get { return Vector3.zero; } set {} }

	    public virtual bool isJumped { get { return false; } }

	    public virtual bool isShoots { get { return false; } }

	    public virtual bool IsMoved { get { return false; } }

	    public virtual bool IsGrounded { get { return false; } }

	    public virtual GameObject gObject { get { return gameObject; } }
        #endregion
        #endregion
        #region MonoBehaviour methods
        public void Start()
		{
            IsActive = true;
		}

		public void Update()
		{
            if (isGuyRange) {
                // The coroutine runs on PoolManager so it keeps going after ShowCollect
                // deactivates this coin. Disabling the component stops Update from collecting
                // twice.
                PoolManager.Instance.StartCoroutine(ShowCollect());
                enabled = false;
            }
		}
		#endregion
        #region private methods
        private IEnumerator ShowCollect()
        {
            GameObject show = null, additional = null;
            if (showWhenCollect != null) {
				show = PoolManager.Instance
				                  .Pull (showWhenCollect,
				                         transform.position,
				                         Quaternion.identity );
            }

			// When from equals to, that exact amount is awarded.
			if ( value.from - value.to == 0 )
			{
				SingleDontDestroy<MapManager>.instance.OnCollectCoins( value.from );
			}
			else
			{
				// Example: with from 1 and to 5, a value from Utils.RandomRange such as 3 is
				// awarded, and the effect's child named "3" is shown.
				int randomValue = Utils.RandomRange(value.from, value.to);
				if (show != null)
				{
					additional = show.transform.FindChild(randomValue.ToString()).gameObject;
					additional.SetActive (true);
				}
				
				SingleDontDestroy<MapManager>.instance.OnCollectCoins( randomValue );
			}
            // The coin vanishes at once, while the effect stays for two seconds.
            IsActive        = false;
            gameObject      .SetActive (false);
			yield return new WaitForSeconds(2f);
			if (additional)
            {
				additional.SetActive (false);
            }
			if (show)
            {
                PoolManager.Instance .Push ( show );
            }
		}
        #endregion
    }
}
