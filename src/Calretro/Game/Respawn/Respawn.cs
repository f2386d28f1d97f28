using UnityEngine;
using System.Collections.Generic;
using Calretro.Game.Singleton;

namespace Calretro.Game.Respawn
{
	/// <summary>
	/// The level's respawn points (its RespawnPoint children) and the characters of a match.
	/// </summary>
	public class Respawn : SingleTemp<Respawn>
	{
		public bool isCoOp;
		[Tooltip("characters of a match, by the chosen id")]
		public GameObject[] multiPlayers;
		[Tooltip("a point with a player this near is not free")]
		public float freeRadius = 1f;

		List<RespawnPoint> points = new List<RespawnPoint>();

		public override void Awake()
		{
			base.Awake();
			points = Utils.ToList<RespawnPoint>(transform);
		}

		/// <summary>A random point with no player on it, other than exclude; null when there is none.</summary>
		public RespawnPoint RandomPoint(RespawnPoint exclude)
		{
			var free = points.FindAll(p => p != exclude && p.gameObject.activeInHierarchy
				&& Physics2D.OverlapCircle(p.position, freeRadius, LayersManager.LAYER_MASK_PLAYER) == null);
			if (free.Count == 0)
			{
				return null;
			}
			return free[Utils.RandomRange(0, free.Count - 1)];
		}
	}
}
