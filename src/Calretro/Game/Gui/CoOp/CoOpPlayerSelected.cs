using UnityEngine;
using Calretro.Game.ContainerMulti;

namespace Calretro.Game.Gui.CoOp
{
	/// <summary>A player's slot on the co-op screen: ready once its player has a character.</summary>
	public class CoOpPlayerSelected : MonoBehaviour
	{
		public Container container { get; set; }
		public bool isReady { get { return container != null; } }
	}
}
