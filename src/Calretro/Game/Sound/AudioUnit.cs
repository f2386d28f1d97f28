using UnityEngine;

namespace Calretro.Game.Sound
{
	/// <summary>A sound with the range of pitch it is played at.</summary>
	[System.Serializable]
	public class AudioUnit
	{
		public AudioClip clip;
		public float pinchMin = 1f;
		public float pinchMax = 1f;
	}
}
