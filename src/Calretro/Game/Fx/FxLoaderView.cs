/*
 * Wraps Unity's Application calls that give the loaded scene's name and load a scene.
 */
using UnityEngine;

namespace Calretro.Game.Fx
{
	public static class FxLoaderView
	{
		public static string currentLevelName { get { return Application.loadedLevelName; } }

		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
		}
	}
}
