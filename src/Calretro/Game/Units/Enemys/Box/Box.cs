/*
 * Drives a crate that either stays put or falls under gravity, crushing units it lands on and
 * carrying units that stand on it. Each frame Update advances the state machine held in state,
 * whose states are the IEnumerator<bool> methods. StFall runs MethodFall, which probes below with
 * CheckGround and switches to StGround, StBelt, StIdle or StDestroy. StIdle hands over to
 * StReportFall once its support moves, and StReportFall shakes the box before it falls again.
 * FixedUpdate separately moves registered riders by the box's last displacement, and OnHit keeps
 * the hit message so DestroyMe can aim the pooled explosion.
 */
using Calretro.Game.Hit;
using Calretro.Game.Units.Player;
using Calretro.Game.State;
using Calretro.Game.Unit;
using Calretro.Game.Units.Belt;
using System.Collections.Generic;
using UnityEngine;

namespace Calretro.Game.Units.Enemys.Box
{
    public class Box : Enemy , IElevator
    {
        /// <summary>
        /// This structure is a inner info about NotAffect Box
        /// </summary>
        [System.Serializable]
        public struct NotAffect {
            public bool shoes;
            public bool helmet;

        };
		/// <summary>
		/// this structure is a inner info about stand Box
		/// </summary>
		protected class Stand {
			/// <summary>
			/// Records what the box landed on and where that object stood at landing, so StIdle can
			/// tell when it moves away.
			/// </summary>
			public Stand(GameObject t, Vector2 p) {
				this.Target   = t; 
				this.Position = p;
			}
			public GameObject Target   { get; private set; }
			public Vector2    Position { get; private set; }
		}
		#region consts
		public static readonly float    SPEED_MAX           = 17f;
		/// <summary>
		/// Fraction of the collider width covered by the five ground rays.
		/// </summary>
		public static readonly float	SHRINK_SIZE_X       = 0.8f;
		/// <summary>
		/// Shake settings for StReportFall: five jolts, each after at least 0.02 s, each offsetting
		/// the body by up to 0.1 on each axis.
		/// </summary>
		public static readonly float    SHAKE_ONE_VIBRATION = 0.02f;
		public static readonly int      SHAKE_COUNT_REPEAT  = 5;
		public static readonly float    SHAKE_POSITION_CHANGE = 0.1f;
		public static readonly float    SHAKE_ROTATION_ANGLE;
		/// <summary>
		/// Radians per second added to the fall angle. The sine of the clamped angle scales the
		/// speed, so full speed is reached after about (π/2) / 1.9 ≈ 0.83 s.
		/// </summary>
		public static readonly float    ANGLE_CONST         = 1.9f;
		/// <summary>
		/// Largest distance the supporting object may move from its landing position before the box
		/// shakes and falls again.
		/// </summary>
		public static readonly float    STAN_CONST_MAGNITUDE= 0.02f;
		/// <summary>
		/// Names of child objects used as stand and landing effects. SpriteRandomTurnOn never hides
		/// or shows them.
		/// </summary>
		public static readonly string   FX_BOX_STAND        = "fx_ground_stand";
		public static readonly string   FX_BOX_FELL         = "fx_ground_fell";

        #endregion
		#region public veriables
        /// <summary>
		/// prefab for destroing box
		/// </summary>
        [Tooltip ("prefab for destroing box")]
		public GameObject destroyPrefab;
		/// <summary>
		/// we show destroy prefab which seconds
		/// </summary>
        [Tooltip ("we show destroy prefab which seconds")]
		public float      destroyPrefabTime;
        /// <summary>
		/// is direction for destroing prefab - direciton of bullet hit
		/// </summary>
        [Tooltip ("is direction for destroing prefab - direciton of bullet hit")]
		public bool       exploHitDirection;

		/// <summary>
		/// OnEnable starts in StFall when this is set, and otherwise in StNoGravity, which never
		/// moves the box.
		/// </summary>
		public bool       usedGravity;
        /// <summary>
        /// OnStepUnit accepts riders, and ElevatorUpdate measures motion, only when this is set.
        /// </summary>
        public bool       isElevator;
		public NotAffect  notAffect;

        /// <summary>
        /// czas wyswietlenia game objectu 'fx_ground_fell'
        /// </summary>
        [Tooltip ("czas wyswietlenia game objectu 'fx_ground_fell'")]
        public float timeGroundFell = 2f;
        /// <summary>
        /// boxcrush nie moze go zniszczyc
        /// </summary>
        [Tooltip ("boxcrush nie moze go zniszczyc")]
        public bool       isNoCrush;
        /// <summary>
        /// obrot explozji do rotacji boxa
        /// </summary>
        [Tooltip ("obrot explozji do rotacji boxa")]
        public bool       isRotateExploZ;     	
		#endregion
        #region structures
		#endregion
		#region private veriables
		/// <summary>
		/// Last hit received; DestroyMe reads its Speed to aim the explosion.
		/// </summary>
		protected HitMessage            hitMsg = null;
		protected State.States          state;
		/// <summary>
		/// Support the box rests on while in StIdle; it is cleared before the shake.
		/// </summary>
		protected Stand                 stand = null;
		/// <summary>
		/// Visible child that StReportFall jolts. It is picked in OnEnable only when usedGravity is
		/// set.
		/// </summary>
		protected Transform             shakeBody;
		protected BoxCollider2D         myCollider = null;
        /// <summary>
        /// Mask of the ground, player, enemy, units and ground-no-edge layers for the ground rays,
        /// built in Awake.
        /// </summary>
        protected int                   layersGround;
        protected GameObject            fxStand = null, fxFell = null;
        #endregion
        #region local veriables
		/// <summary>
		/// Reused buffer for RaycastNonAlloc, so each ray reports at most five hits.
		/// </summary>
		protected RaycastHit2D[]  hits   = new RaycastHit2D[5];
        /// <summary>
        /// Position at the previous fixed step, used to compute elevatorVelocity.
        /// </summary>
        protected Vector2         backupPosition = Vector2   .zero;
        /// <summary>
        /// Units that asked to ride during this step. The list is cleared after every
        /// ElevatorUpdate, so riders must register again each step.
        /// </summary>
        protected LinkedList<UnitBase> liftUnits = new LinkedList<UnitBase>();
        #endregion
        #region get/set
        /// <summary>
        /// Displacement of the box over the last fixed step with any upward part removed. It is a
        /// per-step distance, not a per-second speed.
        /// </summary>
        public Vector2 elevatorVelocity { get; private set; }
        #endregion
        #region override public methods
        /// <summary>
		/// hit messenge
		/// </summary>
		/// <param name="hitMsg">messange</param>
		public override void OnHit(HitMessage hitMsg) {
			// The message is stored before base.OnHit so it is in place for DestroyMe whenever
			// that runs.
			this.hitMsg = hitMsg;
			base.OnHit(hitMsg);
		}
        /// <summary>
        /// Draws in red, only for gravity boxes, the same five downward rays that CheckGround
        /// casts, at unit length.
        /// </summary>
        public virtual void OnDrawGizmos () {
            if ( usedGravity ) {
                Vector2 cSize   = ((BoxCollider2D)GetComponent<Collider2D>()).size   ;
                Vector2 cOffset = GetComponent<Collider2D>().offset ;

                float sizeX = cSize.x * SHRINK_SIZE_X;
				
                Vector2 position = transform.position;
                Vector2 start = position + cOffset + new Vector2(-sizeX * 0.5f, - cSize.y * 0.5f);
                
                Vector2 space = new Vector2(sizeX / 4, 0f);
                
                Gizmos.color = Color.red;
				
                for (float i = 0; i < 5; i ++) {
                    Gizmos.DrawRay(start, Vector3.down);
                    start += space;
                }
            }
        }
	    /// <summary>
	    /// Raises the enable event.
	    /// </summary>
        public override void OnEnable ()
        {
            base.OnEnable();
        	
            // Hides every sprite child except one random one before GetShakeBody runs, so the
            // shake picks the sprite that is shown.
            SpriteRandomTurnOn();
            if ( usedGravity ) {
                shakeBody = GetShakeBody();
				state = new State.States (StFall, true);
			}
			else {
				state = new State.States (StNoGravity, true);
			}
			// Seeds backupPosition so the first ElevatorUpdate measures motion from the current
			// spot.
			if (body != null) {
				backupPosition = body.position;
			}
            elevatorVelocity = Vector2.zero;
        }
        /// <summary>
        /// Rigidbodies without a UnitBase that touch the box get elevatorVelocity times
        /// UnitBase.FORCE_PROPORTIAL added to their velocity on every contact step. Objects with a
        /// UnitBase are skipped here.
        /// </summary>
        public void OnCollisionStay2D(Collision2D units) {
            var g = units.gameObject;
            var unitBase = g.GetComponent<UnitBase>();
            if (unitBase == null) {
                var rb = g.GetComponent<Rigidbody2D>();
                if (rb != null) {
                    var speed = rb.velocity;
                    speed += (elevatorVelocity * UnitBase.FORCE_PROPORTIAL);
                    rb.velocity = speed;
                }

            }
        }
        /// <summary>
        /// we send to the box under me, than I step on him
        /// </summary>
        /// <param name="box">box under</param>
        public virtual void OnStepBox (Box box) {
        }

        /// <summary>
        /// Registers a rider for the next ElevatorUpdate. Duplicates are ignored, and nothing is
        /// registered unless isElevator is set.
        /// </summary>
        public virtual void OnStepUnit(UnitBase ub) {
            if (isElevator && liftUnits.Find(ub) == null) {
                liftUnits.AddLast(ub);
            }
        }
        public virtual void OnUnstepUnit(UnitBase ub) {
        }
        public virtual void OnRenderObject()
        {
        }
        #endregion
        #region MonoBehaviour methods
        public override void Awake()
        {
            base.Awake();
            
			// This is null when the collider is not a BoxCollider2D, in which case CheckGround
			// always returns null.
			myCollider = GetComponent<Collider2D>() as BoxCollider2D;
            layersGround    = LayersManager.LAYER_MASK_GROUND |
                LayersManager.LAYER_MASK_PLAYER |
                LayersManager.LAYER_MASK_ENEMY |
				LayersManager.LAYER_MASK_UNITS |
                LayersManager.LAYER_MASK_GROUND_NO_EDGE;
            // The effect children are optional; a missing one stays null, and every use of it is
            // guarded.
            var trans = transform.FindChild(FX_BOX_STAND);
            if (trans != null) {
                fxStand = trans.gameObject;
            }
            trans = transform.FindChild(FX_BOX_FELL);
            if (trans != null) {
                fxFell = trans.gameObject;
            }
	    }		
        public virtual void Update () {
            if (state) {
				state.Update();
			}
	    }
        public virtual void FixedUpdate () {
            ElevatorUpdate();
        }
        public virtual void LateUpdate()
        {
        }
        #endregion
        #region inner methods
        public override void DestroyMe()
        {
            // The death effect runs on PoolManager rather than on this box, so it does not stop
            // when this box is deactivated. With exploHitDirection the effect's up axis points
            // along the hit speed; otherwise it uses the identity rotation.
            PoolManager.Instance
                       .StartCoroutine (ShowDie (new HitDie (destroyPrefab,
                                                            transform.position,
                                                            (exploHitDirection) ? Quaternion.FromToRotation(Vector3.up, (hitMsg != null) ? hitMsg.Speed : Vector2.zero) : Quaternion.identity,
                                                            destroyPrefabTime,
                                                            hitMsg)));
            base.DestroyMe ();
        }
        #endregion
        #region inner methode
        protected override System.Collections.IEnumerator ShowDie (HitDie hit) {
            // isRotateExploZ makes the effect copy tme's rotation instead of the rotation carried
            // in hit.
            GameObject currentDie = PoolManager.Instance
                                               .Pull (hit.exploObject,
                                                      hit.position,
                                                      (isRotateExploZ) ? tme.rotation : hit.rotation);
            if (currentDie != null) {
                CheckThrowSite (currentDie.transform, hit);
            }
            // The pooled effect is returned after hit.time seconds.
            yield return new WaitForSeconds (hit.time);
            if ( currentDie != null ) {
                PoolManager.Instance.Push ( currentDie );
            }
        }

        /// <summary>
        /// Example: moving from (0, 0) to (0.1, 0.05) since the last step gives (0.1, 0), while a
        /// drop to (0.1, -0.05) is kept whole. When body is null, the previous value stays.
        /// </summary>
        protected virtual void ElevatorUpdate() {
            if (body != null) {
                if (isElevator) {
                    elevatorVelocity = (Vector2)tme.position - backupPosition;
                    if (elevatorVelocity.y > 0f) {
                        elevatorVelocity = new Vector2(elevatorVelocity.x, 0f);
                    }
                }
                else {
                    elevatorVelocity = Vector2.zero;
                }
            }
            var me = gameObject;
            // Only riders whose last left or right contact is this box are carried; the list is
            // then emptied.
            foreach (var ub in liftUnits) {
                if ( ub.lastHitLeft == me || ub.lastHitRight == me ) {
                    ub.transform.Translate(elevatorVelocity);
                }
            }
            liftUnits.Clear();
            backupPosition = tme.position;
        }

        /// <summary>
        /// Casts five rays down from the bottom edge of the shrunk collider, each 0.1 plus the
        /// current fall step long, so the next move cannot pass through a surface. Hits on the
        /// box's own collider are ignored. The first hit on a layer other than enemy or player wins
        /// at once: when isTranslate is set, tme is moved by the gap from the ray start to the hit
        /// point, and that object is returned. Enemy or player hits are only remembered and are
        /// returned when no ray reaches anything else; null means nothing was hit.
        /// </summary>
        protected virtual GameObject CheckGround (Vector2 speed, bool isTranslate = true) {
            if (myCollider == null)
                return null;
            
            Vector2 cSize   = myCollider.size   ;
            Vector2 cOffset = myCollider.offset ;
        
            float sizeX = cSize.x * SHRINK_SIZE_X;
            
            Vector2 position= transform.position;
            // Example: with size.x 1, sizeX is 0.8 and the spacing is 0.2, so the rays start at
            // -0.4, -0.2, 0, 0.2 and 0.4 from the collider's centre.
            Vector2 space   = new Vector2 (sizeX / 4, 0f);
            Vector2 start   = position + cOffset + new Vector2(-sizeX * 0.5f, - cSize.y * 0.5f);

            int        count = 0;
            GameObject unitUnder = null;
			RaycastHit2D h;
            
            Transform t;
            int       layer;
            
            for (float i = 0; i < 5; i ++) {
                count = Physics2D.RaycastNonAlloc (start, Vector3.down, hits, 0.1f + Mathf.Abs (speed.y), layersGround);
                for (int j = 0; j < count; j ++) {
					h = hits[j];
                    if (h.collider != myCollider) {
                        t = h.transform;
                        layer   = t.gameObject.layer;
                        if (layer == LayersManager.LAYER_INDEX_ENEMY ||
                            layer == LayersManager.LAYER_INDEX_PLAYER) {
                            unitUnder = t.gameObject;
                        }
                        else {
                            if (isTranslate) {
                                tme.Translate (h.point - start);
                            }
                            return t.gameObject;
                        }
                    }
                }
                start +=  space;   
            }
            return unitUnder;
        }
        
        /// <summary>
        /// Disables the SpriteRenderer of every child except the effect children, then enables one
        /// picked with Utils.RandomRange, so each enable shows a randomly chosen look.
        /// </summary>
        protected void SpriteRandomTurnOn () {
            SpriteRenderer   sprite     = null;   
            List<SpriteRenderer> _hides = new List<SpriteRenderer> ();
            foreach (Transform t in transform) {
                if (t.name == FX_BOX || t.name == FX_BOX_FELL || t.name == FX_BOX_STAND)
                    continue;
                sprite = t.GetComponent <SpriteRenderer>();
                if (sprite != null) {
                    sprite.enabled = false;
                    _hides.Add ( sprite );
                }
            }
            if ( _hides.Count > 0 ) {
                sprite = _hides [ Utils.RandomRange (0, _hides.Count - 1) ];
                if ( sprite != null ) {
                    sprite.enabled = true;
                }
            }
        }
        
        /// <summary>
        /// Picks, with Utils.RandomRange, one of the children other than FX_BOX whose sprite is
        /// enabled; after SpriteRandomTurnOn that is normally the single shown sprite. Returns null
        /// when no such child exists.
        /// </summary>
        protected Transform GetShakeBody () {
            List<Transform> _shown = new List<Transform> ();
            foreach (Transform t in transform) {
                if (t.name == FX_BOX || !t.GetComponent <SpriteRenderer>().enabled)
                    continue;
                _shown.Add ( t );
            }
            if ( _shown.Count < 1 )
                return null;
            return _shown [ Utils.RandomRange (0, _shown.Count - 1) ];
        }
        /// <summary>
        /// Gives the distance for this frame. Example: half a second into a fall the angle is about
        /// 0.95, and sin(0.95) ≈ 0.81, so the box moves at about 81 percent of maxSpeed.
        /// </summary>
        protected Vector3 currentSpeed (float angle, float maxSpeed) {
            return Vector3.down * (Time.deltaTime * maxSpeed * Mathf.Sin (Mathf.Clamp (angle, 0f, Mathf.PI / 2)));
        }
        /// <summary>
        /// Shows the stand effect and waits while the support still exists, is active and has moved
        /// less than STAN_CONST_MAGNITUDE from its landing position. When any of these fails, it
        /// clears the support and switches to StReportFall.
        /// </summary>
        protected virtual IEnumerator<bool> StIdle () {
            if (fxStand != null) {
                fxStand.SetActive(true);
            }
            while((stand != null &&
                  stand.Target != null &&
                  stand.Target.activeSelf &&
                  (stand.Position - (Vector2)stand.Target.transform.position).magnitude < STAN_CONST_MAGNITUDE)) {
                yield return true;
            }   
            
            stand = null;
            state.SetState (StReportFall);
        }
        protected virtual IEnumerator<bool> StFall () {
            return MethodFall();
        }
        protected System.Collections.Generic.IEnumerator<bool> MethodFall() {
            // The angle starts at zero, so the first frame moves nothing; the speed then ramps up
            // to UnitBase.MAX_SPEED per second.
            float   angle       = 0f;
            Vector3 speed       = Vector3.zero;
            GameObject g = null;
            if (fxStand != null) {
                fxStand.SetActive(false);
            }
            while (true) {
                speed  = currentSpeed (angle, Calretro.Game.Unit.UnitBase.MAX_SPEED);
                // Besides finding what lies below, CheckGround moves the box onto any object it
                // returns that is not an enemy or player.
                g      = CheckGround (speed);
                if (g != null) {
                    // The belt tag is checked before the layer, so a belt on the ground layer
                    // still leads to StBelt.
                    if (g.tag == Tags.TAG_BELT) {
                        state.SetState(StBelt);
                    }
                    else if (g.layer == LayersManager.LAYER_INDEX_GROUND) {
                        SendMsgStepBox(g);
                        state.SetState (StGround);
                    }
                    else if (g.layer == LayersManager.LAYER_INDEX_ENEMY ||
                        g.layer == LayersManager.LAYER_INDEX_PLAYER) {
                        if (g.layer == LayersManager.LAYER_INDEX_PLAYER) {
                            g.GetComponent<Guy>().OnBoxHitMe();
                        }
                        else {
                            var ub      = g.GetComponent<UnitBase>();
                            if (ub != null) {
                                ub.OnInstancKill(new Hit.HitMessage().SetHit(Hit.HitType.Deathtouch).SetSpeed(ub.Direction));
                            }
                        }
                        state.SetState(StDestroy);
                    }
                    else {
                        SendMsgStepBox(g);
                        stand = new Stand (g, g.transform.position);
                        state.SetState (StIdle);
                    }
                    // Leaving the loop ends this coroutine once the next state is set.
                    break;
                }
                // The box moves only when nothing was found below.
                tme.Translate (speed);
                angle += ANGLE_CONST * Time.deltaTime;
                yield return true;
            }
        }
        protected System.Collections.IEnumerator ShowGroundFell () {
            if (fxFell != null) {
                fxFell.SetActive(true);
            }
            yield return new WaitForSeconds (timeGroundFell);
            if (fxFell != null) {
                fxFell.SetActive(false);
            }
        }
        /// <summary>
        /// Tells a box underneath that this one landed on it; objects without a Box component are
        /// ignored.
        /// </summary>
        protected void SendMsgStepBox (GameObject g) {
            Box b = g.GetComponent<Box>();
            if (b != null) { // not call VALIDATE METHOD is important
                b.OnStepBox (this);
            }
        }

        /// <summary>
        /// Resting state: shows the landing effect for timeGroundFell seconds and turns the stand
        /// effect on. Unlike StIdle, it never checks the support again.
        /// </summary>
        protected virtual IEnumerator<bool> StGround () {
            StartCoroutine(ShowGroundFell());
            if ( fxStand != null ) {
                fxStand.SetActive (true);
            }
            while (true) {
                yield return true;
            }
        }
        /// <summary>
        /// Shakes shakeBody five times, each jolt coming after at least SHAKE_ONE_VIBRATION seconds
        /// and at least one frame. It then resets the pose and returns to StFall.
        /// </summary>
        protected virtual IEnumerator<bool> StReportFall () {
			float wait = SHAKE_ONE_VIBRATION;
            int i = 0;
            for (; i < SHAKE_COUNT_REPEAT; i ++) {
                do {
                    wait -= Time.deltaTime;
                    yield return true;
                }
                while (wait > 0f) ;
                shakeBody.localPosition = new Vector2 (Utils.RandomRange (-SHAKE_POSITION_CHANGE, SHAKE_POSITION_CHANGE),
                                                       Utils.RandomRange (-SHAKE_POSITION_CHANGE, SHAKE_POSITION_CHANGE));
                shakeBody.rotation      = Quaternion.Euler (0f, 0f, Utils.RandomRange (-SHAKE_ROTATION_ANGLE, SHAKE_ROTATION_ANGLE));
                wait = SHAKE_ONE_VIBRATION;
                // Each jolt is held for at least one frame before the next wait.
                yield return true;
            }
            shakeBody.localPosition = Vector2.zero;
            shakeBody.rotation      = Quaternion.identity;
            state.SetState (StFall);
        }        
        /// <summary>
		/// destroy box 
		/// </summary>
		/// <returns></returns>
		protected virtual IEnumerator<bool> StDestroy () {
            // HitDestroy runs once, then the state idles so the machine never moves on.
            HitDestroy ();
            while (true) {
                yield return true;
            }
        }
        /// <summary>
		/// dont affect gravity to box 
		/// </summary>
		/// <returns></returns>
		protected virtual IEnumerator<bool> StNoGravity () {
            // Static box: the state machine stays here, and the box never falls.
            while (true) {
                yield return true;
            }
        }
        /// <summary>
        /// Each frame checks just below the box without moving it. Leaving the belt, or standing on
        /// one that is inactive or has lost the belt tag, sends the box back to StFall. While on
        /// the belt, the box registers itself with the BeltElevator every frame.
        /// </summary>
        protected virtual IEnumerator<bool> StBelt () {
            
            GameObject      g       = null;
            BeltElevator    belt    = null;
            
            while (true) {
                g = CheckGround(Vector2.down * 0.2f, false);
                if (g == null || !g.activeSelf || g.tag != Tags.TAG_BELT) {
                    state.SetState (StFall);
                    break;
                }
                belt = g.GetComponent<BeltElevator> ();
                if (belt != null) {
                    belt.OnStepUnit(this);
                }
                else {
                    state.SetState (StFall);
                }
                yield return true;
            }
        }
        #endregion
    }   
}
