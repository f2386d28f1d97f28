using UnityEngine;

namespace Calretro.Game.Gui.MultiScene
{
	/// <summary>A player of the match on its HUD: who it is, and its kills and deaths so far.</summary>
	public class GUIMPlayer : MonoBehaviour
	{
		public int playerId;
		public int killsCounter;
		public int deathCounter;
	}
}
