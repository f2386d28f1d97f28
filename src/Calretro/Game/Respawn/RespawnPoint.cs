/*
 * A spawn spot that gives its world position and the facing of whoever appears there.
 */
using UnityEngine;

namespace Calretro.Game.Respawn
{
	public class RespawnPoint : MonoBehaviour
	{
		[Tooltip("where the guy faces when he appears")]
		public Vector3 direction = Vector3.right;

		public Vector3 position { get { return transform.position; } }
	}
}
