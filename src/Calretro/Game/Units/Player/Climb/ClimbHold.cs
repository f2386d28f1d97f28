/*
 * Detects ledge grabs for one side of the player. Each instance wraps one of the two circle
 * colliders on a climb transform, placed relative to a position the caller passes in. IsHold
 * projects that circle by the current vertical velocity, looks for a ground BoxCollider2D and
 * snaps to its top-left or top-right corner, storing ClimbPoint and climbGround. GetHoldPosition
 * then turns that corner into the position the body should take. Throw and Jump release the hold
 * and block new grabs for LOCK_HOLD_TIME through a coroutine run on the given MonoBehaviour.
 */
using UnityEngine;
using System.Collections;

namespace Calretro.Game.Units.Player.Climb
{
	class ClimbHold
	{
		Vector2 position;
		float radius;
		bool lockHold;
		SafeClimbJump safeClimb;
		Guy guy;
		
		public static readonly float LOCK_HOLD_TIME = 0.125f;
		public static readonly float EDGE_LARGER_RADIUS = 1.5f;
		public static readonly Color RED = new Color(1, 0, 0, 0.5f);

		public bool IsClimb { get; private set; }

		public GameObject climbGround { get; private set; }

		public Vector2 ClimbPoint { get; private set; }

		bool _isJump;
		/// <summary>
		/// Reading IsJump consumes the flag: the first read after Jump returns true and also clears
		/// IsClimb and climbGround, and later reads return false until the next Jump.
		/// </summary>
		public bool IsJump {
			get {
				if (_isJump) {
					_isJump = false;
					IsClimb = false;
					climbGround = null;
					return true;
				}
				return false;
			}
			private set {
				_isJump = value;
			}
		}

		ClimbHold(Vector2 p, float r, SafeClimbJump safeClimbJump, Guy g)
		{
			position = p;
			radius = r;
			IsClimb = false;
			climbGround = null;
			safeClimb = safeClimbJump;
			guy = g;
		}

		/// <summary>
		/// Takes the collider with the smaller x offset and returns null when the climb transform
		/// has no "left" child. The hold position is localPosition plus offset, so it is relative
		/// to the climb transform's parent.
		/// </summary>
		public static ClimbHold BuildLeft(Transform climb, Guy g)
		{
			CircleCollider2D[] reorder = Reorder(climb);
			Transform child = climb.transform.FindChild("left");
			if (child != null) {
				return new ClimbHold((Vector2) climb.localPosition + reorder[0].offset, reorder[0].radius, child.GetComponent<SafeClimbJump>(), g);
			}
			return null;
		}

		public static ClimbHold BuildRight(Transform climb, Guy g)
		{
			CircleCollider2D[] reorder = Reorder(climb);
			Transform child = climb.transform.FindChild("right");
			if (child != null) {
				return new ClimbHold((Vector2) climb.localPosition + reorder[1].offset, reorder[1].radius, child.GetComponent<SafeClimbJump>(), g);
			}
			return null;
		}

		//We want reorder collinder because in prefab of Guy I want two collider 
		//one for left one for right, but I want also climb code be stabil
		static CircleCollider2D[] Reorder(Transform climb)
		{
			// Needs at least two CircleCollider2D components and sorts only the first two, by
			// offset.x, so index 0 is the leftmost whatever the component order; on equal x,
			// colls[1] comes first.
			CircleCollider2D[] colls = climb.GetComponents<CircleCollider2D>();
			CircleCollider2D[] re = new CircleCollider2D[2];
			if (colls[0].offset.x < colls[1].offset.x) {
				re [0] = colls [0];
				re [1] = colls [1];
			} else {
				re [0] = colls [1];
				re [1] = colls [0];
			}
			return re;
		}

		public bool IsHold(Vector2 position)
		{
			// No grab while locked after a throw or jump, while SafeClimbJump sees something in
			// the way, or while grounded.
			if (lockHold || !safeClimb.isCanCatch || guy.IsGrounded) {
				climbGround = null;
				return false;
			}
			// The target is shifted by the vertical velocity, so a falling player searches below
			// its current hold point.
			float diff = Unit.UnitBase.ConvertVelocityToTransformOffset(guy.body.velocity.y);
			Vector2 holdTarger = this.position + position + new Vector2 (0, diff);
			// The search radius is 1.5 times the collider radius; for example, radius 0.2 gives
			// 0.3.
			float radiusLarger = radius * EDGE_LARGER_RADIUS;
			Collider2D coll = Physics2D.OverlapCircle (holdTarger, radiusLarger, LayersManager.LAYER_MASK_GROUND);
			BoxCollider2D box = coll as BoxCollider2D;
			if (box != null) {
				//Count two point of box 
				Vector3 scale = coll.transform.localScale;
				// Works out the top corners from the scaled box size. For a box of size (2,1) with
				// scale 1 centred at (5,0), posElement becomes (5,0.5) and the corners are (4,0.5)
				// and (6,0.5).
				Vector2 point = new Vector2 (0, box.size.y * 0.5f * scale.y);
				Vector2 pointL = new Vector2 (-box.size.x * 0.5f * scale.x, 0);
				Vector2 pointR = new Vector2 (box.size.x * 0.5f * scale.x, 0);
				Vector2 posElement = coll.transform.position;
				//Offset of box
				posElement = posElement + box.offset + point;
				// The left corner is tested first, so it wins when both corners are in range.
				if (Vector2.Distance (posElement + pointL, holdTarger) <= radiusLarger) {
					ClimbPoint = posElement + pointL;
					IsClimb = true;
					climbGround = coll.gameObject;
					_isJump = false;
					return true;
				}
				if (Vector2.Distance (posElement + pointR, holdTarger) <= radiusLarger) {
					ClimbPoint = posElement + pointR;
					IsClimb = true;
					climbGround = coll.gameObject;
					_isJump = false;
					return true;
				}
			}

			climbGround = null;
			return false;
		}

		public void DrawGizmo(Vector2 position)
		{
			Gizmos.color = RED;
			Gizmos.DrawSphere(position + this.position, radius);
		}

		/// <summary>
		/// Shifts position so that the unprojected hold point lands on ClimbPoint. For example,
		/// this.position (0.5,1), position (0,0) and ClimbPoint (0.6,1.2) give (0.1,0.2).
		/// </summary>
		public Vector3 GetHoldPosition(Vector2 position)
		{
			Vector2 holdTarger = this.position + position;
			return position + (ClimbPoint - holdTarger);
		}

		public void Throw(MonoBehaviour m)
		{
			IsClimb = false;
			climbGround = null;
			m.StartCoroutine (LockHold ());
		}

		/// <summary>
		/// Sets _isJump so that the next read of IsJump returns true and drops the climb.
		/// </summary>
		public void Jump(MonoBehaviour m)
		{
			IsJump = true;
			climbGround = null;
			m.StartCoroutine (LockHold ());
		}

		IEnumerator LockHold()
		{
			lockHold = true;
			yield return new WaitForSeconds (LOCK_HOLD_TIME);
			lockHold = false;
		}

		
	}
}
