/*
 * A component whose Start and Update methods contain no statements, so it performs no work.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.Gui.Units
{
	public class UIUnitFullscreen : MonoBehaviour 
	{
        void Start()
        {
		
        }

        void Update()
        {

        }
	}
}
