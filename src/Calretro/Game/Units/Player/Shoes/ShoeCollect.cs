/*
 * Boots pickup: taking it succeeds only when the colliding Guy's OnTakeShoes returns true.
 */
namespace Calretro.Game.Units.Player.Shoes
{
	using UnityEngine;
	using Game;
	using Game.Inputs;
	using Game.State;
	using Game.Unit;

	public class ShoeCollect : ICollect
	{
		public override bool OnActionTake (Collider2D hit)
		{
			return hit.GetComponent<Guy>().OnTakeShoes();
		}
	}
}
