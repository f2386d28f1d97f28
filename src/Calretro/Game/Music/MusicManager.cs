/*
 * Stops the manager's own AudioSource when the level music ends, and does nothing if there is
 * none.
 */
using UnityEngine;
using Calretro.Game.Singleton;

namespace Calretro.Game.Music
{
	/// <summary>The music player, kept across levels.</summary>
	public class MusicManager : SingleDontDestroy<MusicManager>
	{
		public void OnLevelMusicEnd()
		{
			AudioSource source = GetComponent<AudioSource>();
			if (source != null)
			{
				source.Stop();
			}
		}
	}
}
