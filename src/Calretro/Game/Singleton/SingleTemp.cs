using UnityEngine;

namespace Calretro.Game.Singleton
{
	/// <summary>
	/// One instance a scene: instance is the last one awoken, null when there is none.
	/// </summary>
	public class SingleTemp<T> : MonoBehaviour where T : MonoBehaviour
	{
		public static T instance;

		public virtual void Awake()
		{
			instance = this as T;
		}
	}
}
