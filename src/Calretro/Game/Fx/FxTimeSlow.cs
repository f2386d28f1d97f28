using UnityEngine;

namespace Calretro.Game.Fx
{
	/// <summary>
	/// Slow motion: while it is active, time runs at timeScale; it ends itself after slowTime real seconds.
	/// </summary>
	public class FxTimeSlow : MonoBehaviour
	{
		public static FxTimeSlow instance { get; private set; }

		public float timeScale = 0.3f;
		public float slowTime = 1f;

		float endTime;

		public void OnEnable()
		{
			instance = this;
			Time.timeScale = timeScale;
			endTime = Time.unscaledTime + slowTime;
		}

		public void Update()
		{
			if (Time.unscaledTime > endTime)
			{
				gameObject.SetActive(false);
			}
		}

		public void OnDisable()
		{
			instance = null;
			Time.timeScale = 1f;
		}
	}
}
