using UnityEngine;

namespace Calretro.Game.Gui.MultiScene
{
	/// <summary>The menu shown when the match ends.</summary>
	public class GUIMPMenu : MonoBehaviour
	{
		public void OnShow()
		{
			gameObject.SetActive(true);
		}
	}
}
