using UnityEngine;
using Calretro.Game.Singleton;

namespace Calretro.Game.Inputs.VControl
{
	/// <summary>
	/// The on-screen pad: its children show unless a screen hides it (results and pause use the first hide, the shop the second).
	/// </summary>
	public class VControl : SingleTemp<VControl>
	{
		bool hide;
		bool hide2;

		public void OnHideOn()
		{
			hide = true;
			Show();
		}

		public void OnHideOff()
		{
			hide = false;
			Show();
		}

		public void OnHideOn2()
		{
			hide2 = true;
			Show();
		}

		public void OnHideOff2()
		{
			hide2 = false;
			Show();
		}

		void Show()
		{
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(!hide && !hide2);
			}
		}
	}
}
