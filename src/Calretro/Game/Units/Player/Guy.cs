using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Calretro.Game.Anim;
using Calretro.Game.ContainerMulti;
using Calretro.Game.Gui.MultiScene;
using Calretro.Game.Hit;
using Calretro.Game.Inputs;
using Calretro.Game.Singleton;
using Calretro.Game.State;
using Calretro.Game.Unit;
using Calretro.Game.Units.Player.Climb;
using Calretro.Game.Units.Player.Grenades;
using Calretro.Game.Units.Player.Guns;
using Calretro.Game.Units.Player.Property;
using Calretro.Game.Units.Player.Resurrect;
using Calretro.Game.Units.Player.Shoes;

namespace Calretro.Game.Units.Player
{
	/// <summary>
	/// The player's guy, driven by his player's controls: he walks, jumps, falls, hangs on ledges,
	/// and uses what he carries (the managers under him). The physics engine moves his body by the velocity he sets.
	/// </summary>
	public class Guy : UnitBase
	{
		public Feet feet = new Feet(new Vector2(-0.25f, -0.5f), new Vector2(0.25f, -0.5f), 0.1f);
		[Tooltip("seconds before a dead guy comes back at a respawn point, when no partner can bring him back")]
		public float respawnTime = 2f;
		[Tooltip("seconds a guy who came back blinks, and nothing hurts him")]
		public float blinkTime = 2f;

		States states;
		Knife knife;
		Grenade grenade;
		Shoe shoe;
		ClimbHold climbLeft;
		ClimbHold climbRight;
		ClimbHold climb;

		public PlayerProperty Properties { get; private set; }
		public AnimMoveSprite mgAnims { get; private set; }
		public TwoManager mgGuns { get; private set; }
		public Helmet mgHelmet { get; private set; }
		public JetManager mgJet { get; private set; }
		public Resurrector mgResurrect { get; private set; }
		public Container mgMultiContainer { get; set; }

		public bool isDie { get; private set; }
		public bool isBlinking { get; private set; }
		public bool isTryResurrectSomeone { get; set; }
		/// <summary>the guy who hit him last, null when the last hit was no guy's: who killed him</summary>
		public Guy lastAttacker { get; private set; }

		public bool IsClimb { get { return climb != null && climb.IsClimb; } }
		public bool isIdle { get { return states == StIdle && ControlHorizontal.x == 0f && !isTryResurrectSomeone; } }
		public bool isStIdleOrRes { get { return states == StIdle && ControlHorizontal.x == 0f || isTryResurrectSomeone; } }

		public bool isStuffBoots { get { return shoe != null && shoe.IsActive; } }
		public bool isStuffGrenade { get { return grenade != null && grenade.isActive && grenade.isThrowCount; } }
		public bool isStuffHelmet { get { return mgHelmet != null && mgHelmet.IsActive; } }

		#region controls
		/// <summary>His player's controls: the match player's, or in single play the joypad and the first keyboard.</summary>
		IEnumerable<PropertyControl> controls
		{
			get
			{
				if (mgMultiContainer != null)
				{
					yield return mgMultiContainer.control.propertyControl;
				}
				else if (SingleDontDestroy<InputControl>.instance != null)
				{
					yield return SingleDontDestroy<InputControl>.instance.joypad;
					yield return SingleDontDestroy<InputControl>.instance.keyboardFirst;
				}
			}
		}

		bool AnyControl(System.Func<PropertyControl, bool> pressed)
		{
			foreach (PropertyControl c in controls)
			{
				if (c != null && pressed(c))
				{
					return true;
				}
			}
			return false;
		}

		public Vector3 ControlHorizontal
		{
			get
			{
				foreach (PropertyControl c in controls)
				{
					if (c != null && c.HorizontalDirection.x != 0f)
					{
						return c.HorizontalDirection;
					}
				}
				return Vector3.zero;
			}
		}

		public bool IsControlUp { get { return AnyControl(c => c.IsUp); } }
		public bool IsControlDown { get { return AnyControl(c => c.IsDown); } }
		/// <summary>down held on the player's own controls, not on the on-screen pad</summary>
		public bool IsControlDownBesideVPad { get { return AnyControl(c => c.IsDown); } }
		public bool IsControlFire { get { return AnyControl(c => c.IsShoot); } }
		public bool IsControlJump { get { return AnyControl(c => c.IsJump); } }
		public bool IsControlThrow { get { return AnyControl(c => c.IsThrow); } }
		bool IsControlJumpPressDown { get { return AnyControl(c => c.IsJumpPressDown); } }
		#endregion

		public override bool isShoots { get { return IsControlFire && !isDie && !IsClimb; } }

		public override bool IsGrounded
		{
			get
			{
				int mask = LayersManager.LAYER_MASK_GROUND | LayersManager.LAYER_MASK_GROUND_NO_EDGE | LayersManager.LAYER_MASK_UNITS;
				return StandOn((Vector2)tme.position + feet.leftPosition, (Vector2)tme.position + feet.rightPosition, feet.radius, mask);
			}
		}

		float speedMove { get { return Properties.CurrentProperty.speedMove; } }
		PropertyJump jump { get { return Properties.CurrentProperty.jump; } }

		#region Unity
		public override void Awake()
		{
			base.Awake();
			TextAsset xml = Resources.Load<TextAsset>("player");
			Properties = new XmlSerializer(typeof(PlayerProperty)).Deserialize(new System.IO.StringReader(xml.text)) as PlayerProperty;
			Properties.SelectProperty = PlayerProperty.HOLD_NAME_NOTHING;

			mgAnims = GetComponent<AnimMoveSprite>();
			mgGuns = GetComponentInChildren<TwoManager>(true);
			mgHelmet = GetComponentInChildren<Helmet>(true);
			mgJet = GetComponentInChildren<JetManager>(true);
			mgResurrect = GetComponentInChildren<Resurrector>(true);
			knife = GetComponentInChildren<Knife>(true);
			grenade = GetComponentInChildren<Grenade>(true);
			shoe = GetComponentInChildren<Shoe>(true);
			Transform climbHold = tme.FindChild("climb");
			if (climbHold != null)
			{
				climbLeft = ClimbHold.BuildLeft(climbHold, this);
				climbRight = ClimbHold.BuildRight(climbHold, this);
			}
		}

		public override void Start()
		{
			base.Start();
			states = new States(StIdle, true);
		}

		public void Update()
		{
			if (states)
			{
				states.Update();
			}
		}

		public void LateUpdate()
		{
			if (mgGuns != null && mgAnims != null)
			{
				mgGuns.SetAnim(this);
			}
		}
		#endregion

		#region messages
		public override void OnHit(HitMessage hit)
		{
			if (isDie || isBlinking)
			{
				return;
			}
			if (isStuffHelmet)
			{
				mgHelmet.IsActive = false;
				return;
			}
			Guy attacker = hit.ParentSender != null ? hit.ParentSender.transform.GetComponentInParent<Guy>() : null;
			lastAttacker = attacker != this ? attacker : null;
			base.OnHit(hit);
		}

		public override void OnInstancKill(HitMessage hit)
		{
			if (!isDie && !isBlinking)
			{
				lastAttacker = null;
				base.OnInstancKill(hit);
			}
		}

		/// <summary>A box fell on him: the helmet takes it, or he dies.</summary>
		public void OnBoxHitMe()
		{
			OnHit(new HitMessage().SetHit(HitType.Deathtouch));
		}

		/// <summary>He hit another guy, with a shot or a stomp.</summary>
		public void OnBulletHItSomething(Guy guyHit)
		{
			guyHit.lastAttacker = this;
		}

		public bool OnTakeGrenades()
		{
			if (isDie || grenade == null)
			{
				return false;
			}
			grenade.OnTakeGreanades();
			return true;
		}

		public bool OnTakeShoes()
		{
			if (isDie || shoe == null)
			{
				return false;
			}
			shoe.IsActive = true;
			return true;
		}

		public void OnShopIn()
		{
			states.SetMarkerBool("shop", true);
		}

		public void OnShopButtonExit()
		{
			states.SetMarkerBool("shop exit", true);
		}

		/// <summary>He dies where he is: he stays, dead, until he comes back. In a match, the referee counts it.</summary>
		public override void DestroyMe()
		{
			isDie = true;
			if (mgMultiContainer != null && GUIMPManager.instance != null)
			{
				GUIMPManager.instance.OnGuyDie(this);
			}
		}

		public override void OnResurrection()
		{
			base.OnResurrection();
			isDie = false;
			lastAttacker = null;
			StartCoroutine(Blink());
		}
		#endregion

		#region Logic
		IEnumerator Blink()
		{
			isBlinking = true;
			yield return new WaitForSeconds(blinkTime);
			isBlinking = false;
		}

		void Play(string clip)
		{
			if (mgAnims != null && mgAnims.CurrentClipName != clip)
			{
				mgAnims.SetAnimationClip(clip);
			}
		}

		/// <summary>Walks by the controls, facing the way he goes.</summary>
		void Walk()
		{
			float x = ControlHorizontal.x;
			if (x != 0f)
			{
				Direction = x < 0 ? Vector3.left : Vector3.right;
			}
			body.velocity = new Vector2(x * speedMove, body.velocity.y);
		}

		void Jump(float force)
		{
			body.velocity = new Vector2(body.velocity.x, force);
		}
		#endregion

		#region States
		IEnumerator<bool> StIdle()
		{
			while (true)
			{
				if (isDie)
				{
					states.SetState(StDie);
					break;
				}
				if (states.GetMarkerBoolAndClean("shop"))
				{
					states.SetState(StShop);
					break;
				}
				if (!IsGrounded)
				{
					states.SetState(StFall);
					break;
				}
				Walk();
				if (IsControlJumpPressDown)
				{
					Jump(jump.force);
					states.SetState(StFall);
					break;
				}
				Play(knife != null && knife.isAttack ? "attack" : grenade != null && grenade.isThrow ? "guy_granade" : body.velocity.x != 0f ? "walk" : "idle");
				yield return true;
			}
		}

		IEnumerator<bool> StFall()
		{
			while (true)
			{
				if (isDie)
				{
					states.SetState(StDie);
					break;
				}
				Walk();
				climb = Direction.x < 0 ? climbLeft : climbRight;
				if (body.velocity.y <= 0f && climb != null && climb.IsHold(tme.position))
				{
					states.SetState(StClimb);
					break;
				}
				if (body.velocity.y < 0f && isStuffBoots && shoe.IsHitSomething())
				{
					Jump(shoe.isJumpMore ? jump.force * 1.5f : jump.force);
				}
				else if (IsControlJumpPressDown && mgJet != null && mgJet.Fly())
				{
					Jump(jump.jetJump);
				}
				else if (body.velocity.y <= 0f && IsGrounded)
				{
					states.SetState(StIdle);
					break;
				}
				Play(body.velocity.y > 0f ? "jump" : "fall");
				yield return true;
			}
		}

		IEnumerator<bool> StClimb()
		{
			Vector3 hold = climb.GetHoldPosition(tme.position);
			tme.position = new Vector3(hold.x, hold.y, tme.position.z);
			body.velocity = Vector2.zero;
			Play("climb");
			while (true)
			{
				yield return true;
				if (isDie)
				{
					climb.Throw(this);
					states.SetState(StDie);
					break;
				}
				if (IsControlJumpPressDown)
				{
					climb.Jump(this);
					if (climb.IsJump)
					{
						Jump(jump.edgeGrip);
					}
					states.SetState(StFall);
					break;
				}
				if (IsControlDown)
				{
					climb.Throw(this);
					states.SetState(StFall);
					break;
				}
				body.velocity = Vector2.zero;
			}
		}

		IEnumerator<bool> StShop()
		{
			body.velocity = Vector2.zero;
			Play("idle");
			states.CleanUnitMarker("shop exit");
			while (!isDie && !states.GetMarkerBoolAndClean("shop exit"))
			{
				yield return true;
			}
			states.SetState(StIdle);
		}

		IEnumerator<bool> StDie()
		{
			body.velocity = Vector2.zero;
			Play("die");
			float respawn = Time.time + respawnTime;
			while (isDie)
			{
				Respawn.Respawn res = Respawn.Respawn.instance;
				if (res != null && !res.isCoOp && Time.time > respawn)
				{
					Respawn.RespawnPoint point = res.RandomPoint(null);
					if (point != null)
					{
						tme.position = point.position;
						Direction = point.direction;
						OnResurrection();
					}
				}
				yield return true;
			}
			states.SetState(StIdle);
		}
		#endregion
	}
}
