/*
 * Base of the level's units: energy is refilled in OnEnable, spent in OnHit, and DestroyMe raises
 * evtDestroyUnit and then deactivates the object. IsGrounded probes the two bottom corners of the
 * collider; as a side effect it records what it found and tells any elevator there to carry the
 * unit. Jumping and moving come from the Rigidbody2D velocity, and subclasses can override each
 * query.
 */
using System;
using UnityEngine;
using Calretro.Game.Hit;
using Calretro.Game.Units.Belt;

namespace Calretro.Game.Unit
{
	/// <summary>
	/// A unit of the level: its energy, its side, the ground under it, and how it dies and comes back.
	/// </summary>
	public class UnitBase : MonoBehaviour, IUnitRoot
	{
		/// <summary>Fastest fall, in units a second.</summary>
		public static readonly float MAX_SPEED = 17f;
		/// <summary>A move a fixed step long as a body's velocity.</summary>
		public static readonly float FORCE_PROPORTIAL = 50f;
		static readonly float GROUND_RADIUS = 0.05f;

		/// <summary>
		/// Turns a velocity into the distance of one physics step: 17 units a second at a 0.02 step
		/// gives 0.34.
		/// </summary>
		public static float ConvertVelocityToTransformOffset(float velocity)
		{
			return velocity * Time.fixedDeltaTime;
		}

		[Tooltip("energy at the start and after a resurrection")]
		public float energy = 1f;

		public event Action<UnitBase> evtDestroyUnit;

		protected Transform tme;
		Vector3 direction = Vector3.right;

		public Rigidbody2D body { get; protected set; }
		public float currentEnergy { get; protected set; }
		public bool IsEnergy { get { return currentEnergy > 0f; } }

		/// <summary>What stands under the unit's left and right side, as IsGrounded last found.</summary>
		public GameObject lastHitLeft { get; protected set; }
		public GameObject lastHitRight { get; protected set; }

		#region IUnitRoot
		public virtual bool IsActive { get { return gameObject.activeInHierarchy && IsEnergy; } }
		public virtual Vector3 Direction { get { return direction; } set { direction = value; } }
		/// <summary>
		/// With no Rigidbody2D, both jump and move read false.
		/// </summary>
		public virtual bool isJumped { get { return body != null && body.velocity.y > 0f; } }
		public virtual bool isShoots { get { return false; } }
		public virtual bool IsMoved { get { return body != null && body.velocity.x != 0f; } }
		public virtual GameObject gObject { get { return gameObject; } }

		/// <summary>Ground under the bottom corners of the unit's collider; an elevator there is told the unit stands on it.</summary>
		public virtual bool IsGrounded
		{
			get
			{
				Collider2D coll = GetComponent<Collider2D>();
				if (coll == null)
				{
					return false;
				}
				Bounds b = coll.bounds;
				int mask = LayersManager.LAYER_MASK_GROUND | LayersManager.LAYER_MASK_GROUND_NO_EDGE | LayersManager.LAYER_MASK_UNITS;
				// Each read calls StandOn, which refreshes lastHitLeft and lastHitRight and
				// notifies elevators. Reading it twice in one step notifies twice, and
				// BeltElevator's set absorbs the repeat.
				return StandOn(new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y), GROUND_RADIUS, mask);
			}
		}
		#endregion

		protected bool StandOn(Vector2 left, Vector2 right, float radius, int mask)
		{
			lastHitLeft = Under(left, radius, mask);
			lastHitRight = Under(right, radius, mask);
			foreach (GameObject g in new[] { lastHitLeft, lastHitRight })
			{
				IElevator elevator = g != null ? g.GetComponent<IElevator>() : null;
				if (elevator != null)
				{
					elevator.OnStepUnit(this);
				}
			}
			return lastHitLeft != null || lastHitRight != null;
		}

		GameObject Under(Vector2 point, float radius, int mask)
		{
			foreach (Collider2D c in Physics2D.OverlapCircleAll(point, radius, mask))
			{
				// The unit's own object and trigger colliders never count as ground; the first
				// other hit is taken.
				if (c.gameObject != gameObject && !c.isTrigger)
				{
					return c.gameObject;
				}
			}
			return null;
		}

		public virtual void Awake()
		{
			tme = transform;
			body = GetComponent<Rigidbody2D>();
		}

		public virtual void Start()
		{
		}

		public virtual void OnEnable()
		{
			// Refills energy each time the object turns on, so a reactivated unit comes back full.
			currentEnergy = energy;
		}

		public virtual void OnHit(HitMessage hit)
		{
			if (!IsEnergy)
			{
				return;
			}
			// Once energy is spent, later hits are ignored, so OnHit destroys the unit only once.
			// Example: with energy 1, hits of 0.4 leave 0.6, then 0.2, then -0.2, which destroys
			// it.
			currentEnergy = hit.type == HitType.Deathtouch ? 0f : currentEnergy - hit.energy;
			if (!IsEnergy)
			{
				DestroyMe();
			}
		}

		public virtual void OnInstancKill(HitMessage hit)
		{
			if (IsEnergy)
			{
				currentEnergy = 0f;
				DestroyMe();
			}
		}

		public virtual void DestroyMe()
		{
			// Listeners hear of the death while the object is still active.
			if (evtDestroyUnit != null)
			{
				evtDestroyUnit(this);
			}
			gameObject.SetActive(false);
		}

		public virtual void OnResurrection()
		{
			gameObject.SetActive(true);
			currentEnergy = energy;
		}

		public virtual void OnTeleported()
		{
		}
	}
}
