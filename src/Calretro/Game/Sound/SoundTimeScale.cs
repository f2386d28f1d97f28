using UnityEngine;

namespace Calretro.Game.Sound
{
	/// <summary>Sources whose pitch follows the time scale, as the pause stops them.</summary>
	public abstract class SoundTimeScale : MonoBehaviour
	{
		protected AudioSource[] sources;
		protected float[] lastPitch;

		public void SetTimeScale(float timeScale)
		{
			lastPitch = new float[sources.Length];
			for (int i = 0; i < sources.Length; i++)
			{
				lastPitch[i] = sources[i].pitch;
				sources[i].pitch *= timeScale;
			}
		}

		public void ReturnToLastPitch()
		{
			for (int i = 0; lastPitch != null && i < sources.Length; i++)
			{
				sources[i].pitch = lastPitch[i];
			}
		}
	}
}
