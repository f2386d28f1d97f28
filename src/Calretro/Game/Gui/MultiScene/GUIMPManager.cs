using UnityEngine;
using Calretro.Game.Singleton;

namespace Calretro.Game.Gui.MultiScene
{
	/// <summary>The HUD of a match.</summary>
	public class GUIMPManager : SingleTemp<GUIMPManager>
	{
		public Animator FideStart(string name)
		{
			return transform.FindChild(name).GetComponent<Animator>();
		}
	}
}
