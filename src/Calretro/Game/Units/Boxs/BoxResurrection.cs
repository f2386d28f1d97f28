/*
 * A collectable that is taken only when the colliding object has a Guy whose resurrect manager is
 * not active, and then grants it a resurrection.
 */
using UnityEngine;

using Calretro.Game.Units.Player;

namespace Calretro.Game.Units.Boxs
{
	public class BoxResurrection : ICollect
	{
		#region actions

		public override bool OnActionTake(Collider2D hit)
		{
			Guy guy = hit.GetComponent<Guy>();
            if (guy != null && !guy.mgResurrect.isActive)
            {
                guy.mgResurrect.OnTakeResurrect();
                return true;
            }
            return false;
		}
		#endregion
	}

}
