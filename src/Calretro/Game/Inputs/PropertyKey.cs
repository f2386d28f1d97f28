/*
 * Names each rebindable action, so a setter knows which binding to change.
 */
namespace Calretro.Game.Inputs
{
	public class PropertyKey
	{
		public enum KeyType
		{
			up,
			down,
			left,
			right,
			fire,
			jump,
			gunThrow,
		}
	}
}
