using UnityEngine;
using Calretro.Game.Anim;

namespace Calretro.Game.Units.Enemys
{
	/// <summary>
	/// An enemy that walks: it moves its body at speedMove the way it faces, finds the guy in its detection
	/// area or above it, and the ground or units in the zone just ahead.
	/// </summary>
	public class EnemyWalkAndAbove : Enemy
	{
		public float speedMin = 1f;
		public float speedMax = 2f;
		[Tooltip("how long it waits for the guy it lost")]
		public float waitForTargetTime = 2f;
		public Vector2 detectionOffset;
		public Vector2 detectionSize = new Vector2(8, 2);
		public Vector2 aboveOffset = new Vector2(0, 3);
		public Vector2 aboveSize = new Vector2(2, 4);
		[Tooltip("the zone ahead, on the facing side")]
		public Vector2 obstacleOffset = new Vector2(0.6f, 0);
		public Vector2 obstacleSize = new Vector2(0.2f, 0.8f);

		protected AnimSprite anim;

		public float speedMove { get; set; }
		public float randomMoveSpeed { get { return Utils.RandomRange(speedMin, speedMax); } }

		public Transform guyOnDetectionArea { get { return GuyInArea(detectionOffset, detectionSize); } }
		public Transform currentGuyInAboveArea { get { return GuyInArea(aboveOffset, aboveSize); } }

		public bool IsGuyInFront
		{
			get
			{
				Transform guy = guyOnDetectionArea;
				return guy != null && (guy.position.x - tme.position.x) * Direction.x > 0;
			}
		}

		public GameObject groundOrUnitsInObstacleZone
		{
			get
			{
				Vector2 center = (Vector2)tme.position + new Vector2(obstacleOffset.x * (Direction.x < 0 ? -1 : 1), obstacleOffset.y);
				int mask = LayersManager.LAYER_MASK_GROUND | LayersManager.LAYER_MASK_GROUND_NO_EDGE | LayersManager.LAYER_MASK_UNITS | LayersManager.LAYER_MASK_ENEMY;
				foreach (Collider2D c in Physics2D.OverlapAreaAll(center - obstacleSize * 0.5f, center + obstacleSize * 0.5f, mask))
				{
					if (c.gameObject != gameObject && !c.isTrigger)
					{
						return c.gameObject;
					}
				}
				return null;
			}
		}

		public override void Awake()
		{
			base.Awake();
			anim = GetComponentInChildren<AnimSprite>();
		}

		public void FixedUpdate()
		{
			if (body != null)
			{
				body.velocity = new Vector2(Direction.x * speedMove, body.velocity.y);
			}
		}

		public void DirectToGuy()
		{
			Transform guy = guyOnDetectionArea ?? currentGuyInAboveArea;
			if (guy != null)
			{
				Direction = guy.position.x < tme.position.x ? Vector3.left : Vector3.right;
			}
		}

		/// <summary>Turns away from what stands at position.</summary>
		public void TurnAroundToDirection(Vector3 position)
		{
			Direction = position.x < tme.position.x ? Vector3.right : Vector3.left;
		}
	}
}
