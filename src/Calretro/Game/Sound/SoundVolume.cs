using UnityEngine;

namespace Calretro.Game.Sound
{
	/// <summary>The sound of the object's own sources.</summary>
	public class SoundVolume : SoundTimeScale
	{
		public void Awake()
		{
			sources = GetComponents<AudioSource>();
		}
	}
}
