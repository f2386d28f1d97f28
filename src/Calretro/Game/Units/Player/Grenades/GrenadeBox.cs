/*
 * Pickup that gives grenades to a Guy touching it, returning Guy.OnTakeGrenades, or false when the
 * collider has no Guy.
 */
using UnityEngine;

namespace Calretro.Game.Units.Player.Grenades
{
	public class GrenadeBox : ICollect
	{
		#region implemented abstract members of ICollect
		public override bool OnActionTake (Collider2D hit)
		{
			Guy g = hit.GetComponent<Guy>();
			if(g != null)
			{
				return g.OnTakeGrenades();
			}
			return false;
		}
		#endregion

	}
}
