/*
 * Looks up layer indices and bit masks by name, once, for the physics queries.
 */
using UnityEngine;

namespace Calretro.Game
{
	public static class LayersManager
	{
		/// <summary>
		/// NameToLayer gives -1 for a layer the project does not define.
		/// </summary>
		public static readonly int LAYER_INDEX_GROUND = LayerMask.NameToLayer("Ground");
		public static readonly int LAYER_INDEX_PLAYER = LayerMask.NameToLayer("Player");
		public static readonly int LAYER_INDEX_ENEMY = LayerMask.NameToLayer("Enemy");
		public static readonly int LAYER_INDEX_SCREEN_OFFSET_BULLET = LayerMask.NameToLayer("ScreenOffsetBullet");

		/// <summary>
		/// GetMask sets one bit for each layer, so a layer at index 8 becomes 256.
		/// </summary>
		public static readonly int LAYER_MASK_GROUND = LayerMask.GetMask("Ground");
		public static readonly int LAYER_MASK_GROUND_NO_EDGE = LayerMask.GetMask("GroundNoEdge");
		public static readonly int LAYER_MASK_PLAYER = LayerMask.GetMask("Player");
		public static readonly int LAYER_MASK_ENEMY = LayerMask.GetMask("Enemy");
		public static readonly int LAYER_MASK_UNITS = LayerMask.GetMask("Units");
		/// <summary>What a shot in co-op may hit: everything but the players.</summary>
		public static readonly int LAYER_MASK_PLAYER_FRIENDLY = ~LAYER_MASK_PLAYER;
		/// <summary>
		/// Every bit is set, so a shot hits all layers, players included.
		/// </summary>
		public static readonly int LAYER_MASK_NO_PLAYER_FRIENDLY = ~0;

		/// <summary>
		/// A null list gives 0, a mask that matches no layer.
		/// </summary>
		public static int GetLayerMask(string[] layers)
		{
			return layers == null ? 0 : LayerMask.GetMask(layers);
		}
	}
}
