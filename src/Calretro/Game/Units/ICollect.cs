using UnityEngine;

namespace Calretro.Game.Units
{
	/// <summary>
	/// A pickup: a player touching it takes it, and it hides when the taking succeeds.
	/// </summary>
	public abstract class ICollect : MonoBehaviour
	{
		public abstract bool OnActionTake(Collider2D hit);

		public void OnTriggerEnter2D(Collider2D other)
		{
			if (other.tag == "Player" && OnActionTake(other))
			{
				gameObject.SetActive(false);
			}
		}
	}
}
