/*
 * Weapon crate: the callback registered with the crate_gun child gives any Guy it receives a
 * random weapon through mgGuns. If that Guy has a multi-container, the crate is closed again later
 * by WaitForNextClose, and OnStillBeOpen can be called meanwhile to put off the closing.
 */
using System.Collections;
using Calretro.Game.Units.Player;
using UnityEngine;

namespace Calretro.Game.Units.Boxs
{

    public class BoxWeapon : BoxGift {
		
        public const int SUPPORT_WAIT_COUNT = 3;
        public const float WAIT_TIME        = 1f;
		
		#region veriable
		private int supportWait;
		#endregion
		#region public methods
		
		public void OnStillBeOpen () {
		    supportWait = SUPPORT_WAIT_COUNT;    
		}
		#endregion
        #region override methods
        
        public override void Start () {
            SetOpenCloseObjects (gameObject.transform.FindChild("crate_gun").gameObject, (other) => {
               Guy g = other.GetComponent <Guy>();
               if (g != null) {
                   g.mgGuns.OnRandomWeapon ( this );
                   if (g.mgMultiContainer != null) {
                       StartCoroutine ( WaitForNextClose() );
                   }
               } 
            });    
        }
		#endregion
        #region private methods
        
        /// <summary>
        /// When nothing else calls OnStillBeOpen, this waits four one-second steps (the counter is
        /// checked at 3, 2, 1 and 0) before OnCloseAgain. Each call to OnStillBeOpen resets the
        /// counter to 3 and so extends the wait.
        /// </summary>
        private IEnumerator WaitForNextClose () {
            OnStillBeOpen ();
            do {
                yield return new WaitForSeconds ( WAIT_TIME );
            } while ( supportWait-- > 0 );
            OnCloseAgain ();
        }
		#endregion
    }    
}
