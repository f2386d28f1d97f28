using UnityEngine;

namespace Calretro.Game.Sound
{
	/// <summary>The sounds of several sources, the object's and its children's.</summary>
	public class SoundMultiAudio : SoundTimeScale
	{
		public void Awake()
		{
			sources = GetComponentsInChildren<AudioSource>(true);
		}
	}
}
