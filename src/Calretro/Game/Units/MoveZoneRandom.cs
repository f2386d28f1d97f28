/*
 * Drifts a Rigidbody2D randomly inside a rectangle anchored at its start position. StRandomMove,
 * ticked by States in FixedUpdate, smooths speed and direction toward randomly rolled targets and
 * leaves one step in offsetMove. FixedUpdate applies that step, tilts the body by its horizontal
 * motion, then zeroes the step. Within 0.8 of an edge, the target direction is turned back inward,
 * rotated by a random angle between -45 and 45 degrees, and the target speed drops to speedMin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Calretro.Game.State;

namespace Calretro.Game.Units
{
	/// <summary>
	/// Random move and rotation object
	/// </summary>
	public class MoveZoneRandom : MonoBehaviour
	{
		private static readonly Quaternion ROT_LEFT = Quaternion.Euler(0, 0, -45);
		private static readonly Quaternion ROT_RIGHT = Quaternion.Euler(0, 0, 45);
		private static readonly float RANDOM_MOVE_BORDER = 0.8f;

		public float speedMin;
		public float speedMax;
		public float agnleMin;
		public float angleMax;
		public float angleMoveMax = 10f;

		public float currentSpeedTimeMin;
		/// <summary> czas po którym wylosuje nową prędkość </summary>
		[Tooltip("czas po którym wylosuje nową prędkość")]
		public float currentSpeedTimeMax;
		public float currentAngleTimeMin;
		public float currentAngleTimeMax;

		/// <summary> czas po jakim zmieni na nowa predkosc </summary>
		[Tooltip("czas po jakim zmieni na nowa predkosc")]
		public float changeSpeed;
		/// <summary> predkosc zmiany kierunku </summary>
		[Tooltip("predkosc zmiany kierunku")]
		public float changeAngle;

		/// <summary> czas ruchu min i max </summary>
		[Tooltip("czas ruchu min i max")]
		public float timeMoveMin;
		public float timeMoveMax;

		public Rect area;

		private Rigidbody2D rb;
		private Transform tm;
		private States states;
		
		private Vector2 firstPosition;
		private Vector2 offsetMove;
		private Vector2 lastPosition;
		private float currentAngleMove;

		private float speedRandomTime {
			get { return Utils.RandomRange (currentSpeedTimeMin, currentSpeedTimeMax) + Time.time; }
		}

		private float speedRandomValue {
			get { return Utils.RandomRange (speedMin, speedMax); }
		}

		private float angleRandomTime {
			get { return Utils.RandomRange (currentAngleTimeMin, currentAngleTimeMax) + Time.time; }
		}

		private Quaternion angleRandomValue {
			get {
				// The magnitude is rolled between agnleMin and angleMax, then the angle is rolled
				// within plus or minus that value. For example, r = 20 gives a rotation between
				// -20 and 20 degrees about z.
				var r = Mathf.Abs(Utils.RandomRange(agnleMin, angleMax));
				return Quaternion.Euler(0, 0, Utils.RandomRange(-r, r));
			}
		}
		
		public void OnDrawGizmos ()
		{
			Vector2 center = (Vector2)transform.position + area.center - area.size * 0.5f;
			if (Application.isPlaying) {
				// In play mode the box is drawn from firstPosition, so it stays put while the
				// object moves.
				center = firstPosition + area.center - area.size * 0.5f;
			}
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireCube (center, area.size);
		}

		public void Start ()
		{
			rb = GetComponent<Rigidbody2D> ();
			tm = transform;			
			firstPosition = tm.position;
			lastPosition = rb.position;
			
			states = new States (StRandomMove, true);
		}

		public void FixedUpdate()
		{
			Vector2 myPos = rb.position;
			
			if (states) {
				states.Update();
			}
			
			myPos += offsetMove;
			rb.position = myPos;
			
			// The tilt target scales with horizontal displacement. Moving right by 0.05 gives s =
			// 0.5 and, with angleMoveMax 10, a target of -5 degrees, approached over 1.5 seconds.
			var s = ((rb.position.x - lastPosition.x) * 10);
			rb.rotation = Mathf.SmoothDamp (rb.rotation, s * -angleMoveMax, ref currentAngleMove, 1.5f);

			// Clearing the step keeps it from being applied twice if a tick produces no new one.
			offsetMove = Vector2.zero;
			lastPosition = rb.position;
		}

		protected IEnumerator<bool> StRandomMove ()
		{
			Vector2 myCurrentPosition = Vector2.zero;
			// The 3D vector is cut down to 2D, so it may be shorter than 1. The step normalizes
			// the direction later, so this length does not change speed.
			Vector2 currentSpeedDirection = (Random.rotation * Vector3.right).normalized;
			Vector2 nextSpeedDirection = currentSpeedDirection;
			float currentSpeed = speedRandomValue;
			float nextSpeed = currentSpeed;
			float currentSpeedTime = speedRandomTime;
			float currentAngleTime = angleRandomTime;
			float smoothChangeAngleSpeed = 1f;
			Vector2 valueSmoothAngle = Vector2.zero;
			float valueSmoothSpeed = 0;
			Rect zone = new Rect (firstPosition + area.position - area.size * 0.5f, area.size);
			offsetMove = Vector2.zero;

			while (true) {
				myCurrentPosition = tm.position;
				
				// If reached end
				if (myCurrentPosition.x <= zone.xMin + RANDOM_MOVE_BORDER) {
					nextSpeedDirection.x = Mathf.Abs (nextSpeedDirection.x);
					nextSpeedDirection = Quaternion.Lerp (ROT_LEFT, ROT_RIGHT, Random.value) * nextSpeedDirection;
					currentAngleTime = angleRandomTime;
					// Scales the turn smoothing time relative to a random turn, which uses 1. For
					// example, speedMin 2 gives 0.25, so turning back from an edge is four times
					// quicker.
					smoothChangeAngleSpeed = 1 / (speedMin * 2);
					nextSpeed = speedMin;
				} else if (myCurrentPosition.x >= zone.xMax - RANDOM_MOVE_BORDER) {
					nextSpeedDirection.x = -Mathf.Abs (nextSpeedDirection.x);
					nextSpeedDirection = Quaternion.Lerp (ROT_LEFT, ROT_RIGHT, Random.value) * nextSpeedDirection;
					currentAngleTime = angleRandomTime;
					smoothChangeAngleSpeed = 1 / (speedMin * 2);
					nextSpeed = speedMin;
				}
				
				if (myCurrentPosition.y >= zone.yMax - RANDOM_MOVE_BORDER)
				{
					nextSpeedDirection.y = -Mathf.Abs(nextSpeedDirection.y);
					nextSpeedDirection = Quaternion.Lerp(ROT_LEFT, ROT_RIGHT, Random.value) * nextSpeedDirection;
					currentAngleTime = angleRandomTime;
					smoothChangeAngleSpeed = 1 / (speedMin * 2);
					nextSpeed = speedMin;
				}
				else if (myCurrentPosition.y <= zone.yMin + RANDOM_MOVE_BORDER)
				{
					nextSpeedDirection.y = Mathf.Abs(nextSpeedDirection.y);
					nextSpeedDirection = Quaternion.Lerp(ROT_LEFT, ROT_RIGHT, Random.value) * nextSpeedDirection;
					currentAngleTime = angleRandomTime;
					smoothChangeAngleSpeed = 1 / (speedMin * 2);
					nextSpeed = speedMin;
				}
				// Gent new randomness
				if (Time.time > currentSpeedTime) {
					currentSpeedTime = speedRandomTime;
					nextSpeed = speedRandomValue;
				}
				
				if (Time.time > currentAngleTime) {
					currentAngleTime = angleRandomTime;
					// The roll rotates the current direction, not the pending target, and restores
					// normal turn smoothing.
					nextSpeedDirection = angleRandomValue * currentSpeedDirection;
					smoothChangeAngleSpeed = 1;
				}
				Debug.DrawRay (tm.position, currentSpeedDirection.normalized * 3f, Color.red);
				// linearSpeed functions
				currentSpeed = Mathf.SmoothDamp (currentSpeed, nextSpeed, ref valueSmoothSpeed, changeSpeed);
				currentSpeedDirection = Vector2.SmoothDamp (currentSpeedDirection, nextSpeedDirection, ref valueSmoothAngle, changeAngle * smoothChangeAngleSpeed);
				// The step is the unit direction times speed times the fixed timestep, because
				// this runs from FixedUpdate. For example, speed 3 with a 0.02 timestep moves 0.06
				// units.
				offsetMove = currentSpeedDirection.normalized * (currentSpeed * Time.fixedDeltaTime);
				
				yield return true;
			}
		}
	}
}
