using UnityEngine;

namespace Calretro.Game.Units.Enemys
{
	/// <summary>An enemy that watches an area for the guy.</summary>
	public class EnemyTargets : Enemy
	{
		public Vector2 detectionOffset;
		public Vector2 detectionSize = new Vector2(8, 4);

		public bool isGuyOnDetectionArea { get { return GuyInArea(detectionOffset, detectionSize) != null; } }
	}
}
