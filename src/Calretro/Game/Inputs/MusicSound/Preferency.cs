/*
 * Holds the sound and on-screen pad settings, kept across level loads.
 */
using Calretro.Game.Singleton;

namespace Calretro.Game.Inputs.MusicSound
{
	public class Preferency : SingleDontDestroy<Preferency>
	{
		public float volumeFX = 1f;
		public bool vcontrolAlwayShow;
	}
}
