/*
 * Adds jumping to a chainsaw enemy. isCanJump asks the "jump_eye" child's JumpEye, which picks the
 * left or right JumpEyeZone on the guy's side and allows a jump only when that zone's box overlaps
 * no collider on jumpLayers. Any assignment to ActiveSawSide goes to an empty setter, so the saw
 * is shown only through the OnShowSaw animation event, which calls the base setter.
 * isAttackContinues becomes true in SetAnimationAttack and false again in OnHideSaw.
 */
using UnityEngine;

namespace Calretro.Game.Units.Enemys.Thug
{
	/// <summary>
	/// Thug - napierdalak
	/// </summary>
	public class EnemyThug : EnemyWalkChainsaw
	{
		public static readonly float JUMP_X = 0.3f;

		public virtual bool isAttackContinues { get; private set; }
		public JumpEye mgJumpEye { get; private set; }
		private EnemySoundFX soundFx;

		public override bool isCanJump {
			get { return mgJumpEye.isCanJump; } 
		}

		public float jumpVerticalSpeed = 5f;

		protected override Vector2 ActiveSawSide {
			set { }
		}

		//***********************************
		// EVENT ANIMATION
		//***********************************
		public void OnShowSaw ()
		{
			base.ActiveSawSide = Direction;
			if (soundFx != null) {
				soundFx.PlayFx (EnemySoundFX.SoundType.attack);
			}
		}

		public void OnHideSaw ()
		{
			SawInactive ();
			isAttackContinues = false;
		}

		//******************************************************************
		// IMPLEMETATION MONOBEHAVIOUR
		//******************************************************************
		public override void Awake ()
		{
			base.Awake ();
			
			soundFx = GetComponent<EnemySoundFX> ();

			isAttackContinues = false;
		}
		
		public override void Start ()
		{
			base.Start ();

			Transform jE = transform.FindChild ("jump_eye");
			if (jE != null) {
				mgJumpEye = jE.GetComponent<JumpEye> ();
			}
		}

		public System.Nullable<Vector2> DirGuyOnDetection {
			get {
				// Uses the guy in the detection area first, then the one in the area above. A guy
				// strictly to the left gives left, any other position gives right, and no guy
				// gives null.
				var guy = guyOnDetectionArea ?? currentGuyInAboveArea;
				if (guy != null) {
					return (guy.position - tme.position).x < 0 ? Vector2.left : Vector2.right;
				}
				return null;
			}
		}

		public override void JumpOverObstacle ()
		{
			if (IsGrounded) {
				// The jump is purely vertical and is set only while grounded.
				jumpVelocity = new Vector2 (0, 1) * jumpVerticalSpeed;
			}
		}
		//******************************************************************
		// SET ANIMATIONS
		//******************************************************************
		public override void SetAnimationAttack ()
		{
			base.SetAnimationAttack ();
			isAttackContinues = true;
		}

		public virtual void SetAnimationWaitLittle ()
		{
			if (anim) {
				anim.SetAnimationClip ("wait_little", 0);
				lastState = EnemyAnimStates.waitLittle;
			}

			speedMove = 0;
		}

		public virtual void SetAnimationJump ()
		{
			if (anim) {
				anim.SetAnimationClip ("jump", 0);
				lastState = EnemyAnimStates.jump;
			}
		}

		public override void SetAnimationFall ()
		{
			// Below 0.1 vertical speed the normal fall clip plays. While rising, the jump clip
			// plays, the enemy faces the detected guy and moves sideways at JUMP_X ×
			// jumpVerticalSpeed, which is 0.3 × 5 = 1.5 with the defaults.
			if (body.velocity.y < 0.1f) {
				base.SetAnimationFall ();
			} else {
				SetAnimationJump ();
				if (guyOnDetectionArea != null) {
					// jump over the eye 
					Direction = new Vector3 (guyOnDetectionArea.position.x - tme.position.x < 0 ? -1 : 1, 0, 0);
				}
				speedMove = JUMP_X * jumpVerticalSpeed;
			}
		}
	}
	//**************************
	// Class helaping jump 
	//**************************
	public class JumpEye : MonoBehaviour
	{
		public string[] jumpLayers;
		
		private JumpEyeZone jumpZoneLeft;
		private JumpEyeZone jumpZoneRight;
		private EnemyThug thug;
		private int layers;
		
		public bool isCanJump {
			get {
				var dirGuy = thug.DirGuyOnDetection;
				// An x of zero or less uses the left zone, and with no guy a jump is never
				// allowed.
				return dirGuy != null 
					? (dirGuy.Value.x <= 0 ? jumpZoneLeft.isCanJump : jumpZoneRight.isCanJump) 
					: false;
			}
		}
		
		public void Start ()
		{
			jumpZoneLeft = transform.FindChild ("left").GetComponent<JumpEyeZone> ();
			jumpZoneRight = transform.FindChild ("right").GetComponent<JumpEyeZone> ();
			thug = transform.parent.GetComponent<EnemyThug> ();
			// One mask is built from jumpLayers and shared by both zones.
			layers = LayersManager.GetLayerMask(jumpLayers);
			jumpZoneLeft.layers = layers;
			jumpZoneRight.layers = layers;
		}
	}
	
	public class JumpEyeZone : MonoBehaviour
	{
		public JumpArea area;
		public int layers { get; set; }
		
		public bool isCanJump {
			get { return CheckGround () == null;}
		}
		
		public void OnDrawGizmos ()
		{
			Gizmos.color = Color.yellow;
			if (area != null) {
				Gizmos.DrawWireCube ((Vector2)transform.position + area.center, area.size);
			}
		}
		
		public Collider2D CheckGround ()
		{
			// The box is centred at the zone's position plus area.center and spans half the size
			// each way. For example, a size of (1, 2) reaches 0.5 sideways and 1 vertically from
			// that centre.
			Vector2 offset = (Vector2)transform.position + area.center;
			Vector2 offsetSize = area.size * 0.5f;
			var arCol = Physics2D.OverlapAreaAll (offset - offsetSize, offset + offsetSize, layers);
			// Returns the first overlapping collider, or null when the box is free.
			return (arCol != null && arCol.Length > 0) ? arCol [0] : null;
		}
		
		[System.Serializable]
		public class JumpArea
		{
			public Vector2 center;
			public Vector2 size;	
		}
	}
}
