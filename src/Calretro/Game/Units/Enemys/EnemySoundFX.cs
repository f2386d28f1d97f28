using System.Collections.Generic;
using UnityEngine;
using Calretro.Game.Inputs.MusicSound;
using Calretro.Game.Singleton;
using Calretro.Game.Sound;

namespace Calretro.Game.Units.Enemys
{
	/// <summary>The sounds of an enemy, by what it does.</summary>
	public class EnemySoundFX : MonoBehaviour
	{
		public enum SoundType
		{
			attack,
			hit,
			die,
		}

		[System.Serializable]
		public class SoundUnit : AudioUnit
		{
			public SoundType type;
		}

		public SoundUnit[] sounds;

		public void PlayFx(SoundType type)
		{
			List<SoundUnit> found = new List<SoundUnit>(System.Array.FindAll(sounds, s => s.type == type));
			AudioSource source = GetComponent<AudioSource>();
			if (found.Count > 0 && source != null)
			{
				SoundUnit item = found[Utils.RandomRange(0, found.Count - 1)];
				source.pitch = Utils.RandomRange(item.pinchMin, item.pinchMax);
				float volume = SingleDontDestroy<Preferency>.instance != null ? SingleDontDestroy<Preferency>.instance.volumeFX : 1f;
				source.PlayOneShot(item.clip, volume);
			}
		}
	}
}
