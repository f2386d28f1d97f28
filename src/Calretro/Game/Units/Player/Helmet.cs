using UnityEngine;

namespace Calretro.Game.Units.Player
{
	/// <summary>The guy's helmet: while it is on, it takes one blow for him.</summary>
	public class Helmet : MonoBehaviour
	{
		public bool IsActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
	}
}
