namespace Calretro.Game.Singleton
{
	/// <summary>
	/// One instance kept across levels: instance is the last one awoken, null when there is none.
	/// </summary>
	public class SingleDontDestroy<T> : SingleTemp<T> where T : UnityEngine.MonoBehaviour
	{
		public override void Awake()
		{
			base.Awake();
			DontDestroyOnLoad(gameObject);
		}
	}
}
