using System.Collections.Generic;
using UnityEngine;
using Calretro.Game.Hit;
using Calretro.Game.State;

namespace Calretro.Game.Units.Enemys
{
	public enum EnemyAnimStates
	{
		idle,
		walk,
		attack,
		fall,
		waitLittle,
		jump,
	}

	/// <summary>
	/// An enemy with a saw: it walks about, chases the guy it finds, saws him when he is near,
	/// and jumps over what stands between them when it can. Its saw (children "saw_left", "saw_right") hurts while shown.
	/// </summary>
	public class EnemyWalkChainsaw : EnemyWalkAndAbove
	{
		public float chaseSpeed = 3f;
		public float attackDistance = 1f;
		public float sawRadius = 0.4f;

		protected EnemyAnimStates lastState;
		protected States states;
		GameObject sawLeft;
		GameObject sawRight;

		/// <summary>Makes the body jump: the physics engine takes it up.</summary>
		protected Vector2 jumpVelocity
		{
			set { body.velocity = new Vector2(body.velocity.x, value.y); }
		}

		protected virtual Vector2 ActiveSawSide
		{
			set
			{
				sawLeft.SetActive(value.x < 0);
				sawRight.SetActive(value.x >= 0);
			}
		}

		protected void SawInactive()
		{
			sawLeft.SetActive(false);
			sawRight.SetActive(false);
		}

		public virtual bool isCanJump { get { return false; } }

		public virtual void JumpOverObstacle()
		{
		}

		public override void Awake()
		{
			base.Awake();
			sawLeft = tme.FindChild("saw_left").gameObject;
			sawRight = tme.FindChild("saw_right").gameObject;
		}

		public override void Start()
		{
			base.Start();
			SawInactive();
			states = new States(StIdle, true);
		}

		public void Update()
		{
			if (states)
			{
				states.Update();
			}
			foreach (GameObject saw in new[] { sawLeft, sawRight })
			{
				if (saw.activeSelf)
				{
					foreach (Collider2D c in Physics2D.OverlapCircleAll(saw.transform.position, sawRadius, LayersManager.LAYER_MASK_PLAYER))
					{
						c.SendMessage("OnHit", new HitMessage(Direction, saw.transform.position, 1, gameObject, 1f, HitType.Deathtouch), SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}

		void Play(string clip, EnemyAnimStates state)
		{
			if (anim)
			{
				anim.SetAnimationClip(clip, 0);
			}
			lastState = state;
		}

		public virtual void SetAnimationAttack()
		{
			Play("attack", EnemyAnimStates.attack);
		}

		public virtual void SetAnimationFall()
		{
			Play("fall", EnemyAnimStates.fall);
		}

		/// <summary>The state to leave for: dying, falling, or none.</summary>
		States.StateMethod Interrupt()
		{
			if (!IsEnergy)
			{
				return StDestroy;
			}
			if (!IsGrounded)
			{
				return StFall;
			}
			return null;
		}

		IEnumerator<bool> StIdle()
		{
			Play("idle", EnemyAnimStates.idle);
			speedMove = 0;
			float time = Time.time + Utils.RandomRange(1f, 3f);
			while (true)
			{
				States.StateMethod next = Interrupt() ?? (guyOnDetectionArea != null ? StChase : Time.time > time ? (States.StateMethod)StWalk : null);
				if (next != null)
				{
					states.SetState(next);
					break;
				}
				yield return true;
			}
		}

		IEnumerator<bool> StWalk()
		{
			Play("walk", EnemyAnimStates.walk);
			speedMove = randomMoveSpeed;
			float time = Time.time + Utils.RandomRange(2f, 5f);
			while (true)
			{
				States.StateMethod next = Interrupt() ?? (guyOnDetectionArea != null ? StChase : Time.time > time ? (States.StateMethod)StIdle : null);
				if (next != null)
				{
					states.SetState(next);
					break;
				}
				GameObject obstacle = groundOrUnitsInObstacleZone;
				if (obstacle != null)
				{
					TurnAroundToDirection(obstacle.transform.position);
				}
				yield return true;
			}
		}

		IEnumerator<bool> StChase()
		{
			Play("walk", EnemyAnimStates.walk);
			float lost = Time.time + waitForTargetTime;
			while (true)
			{
				States.StateMethod next = Interrupt();
				Transform guy = guyOnDetectionArea ?? currentGuyInAboveArea;
				if (guy != null)
				{
					lost = Time.time + waitForTargetTime;
					DirectToGuy();
					if (Mathf.Abs(guy.position.x - tme.position.x) < attackDistance)
					{
						next = next ?? StAttack;
					}
				}
				else if (Time.time > lost)
				{
					next = next ?? StIdle;
				}
				if (next != null)
				{
					states.SetState(next);
					break;
				}
				speedMove = chaseSpeed;
				if (groundOrUnitsInObstacleZone != null)
				{
					speedMove = 0;
					if (isCanJump)
					{
						JumpOverObstacle();
					}
				}
				yield return true;
			}
		}

		IEnumerator<bool> StAttack()
		{
			speedMove = 0;
			SetAnimationAttack();
			ActiveSawSide = Direction;
			while (IsEnergy && !(anim && anim.isEndAnimation))
			{
				yield return true;
			}
			SawInactive();
			states.SetState(IsEnergy ? (States.StateMethod)StChase : StDestroy);
		}

		IEnumerator<bool> StFall()
		{
			SetAnimationFall();
			while (IsEnergy && !IsGrounded)
			{
				yield return true;
			}
			speedMove = 0;
			states.SetState(IsEnergy ? (States.StateMethod)StIdle : StDestroy);
		}

		IEnumerator<bool> StDestroy()
		{
			SawInactive();
			speedMove = 0;
			DestroyMe();
			while (true)
			{
				yield return true;
			}
		}
	}
}
