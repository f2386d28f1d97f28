namespace Calretro.Game.Units.Enemys
{
	/// <summary>An enemy that stays where it is.</summary>
	public class EnemyStatic : Enemy
	{
		/// <summary>boots cannot stomp it</summary>
		public bool ignoreBoots;
	}
}
