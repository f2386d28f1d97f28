/*
 * Melee knife for the player, on a child of the Guy object. Awake caches left and right hit points
 * and a layer mask, and Start finds the parent Guy and starts a state machine at StStart. StStart
 * reads whether the match mode unlocks the knife, then idles. StIdle stabs when the knife is
 * active, no gun is active, fire is pressed and the guy is not climbing. StStab plays a sound and
 * hits once within a frame window of the "attack" clip. StStabEnd waits for fire release before
 * returning to idle.
 */
namespace Calretro.Game.Units.Player
{
	using UnityEngine;
	using System.Collections.Generic;
	using Game;
	using Game.Inputs;
	using Game.Inputs.MusicSound;
	using Game.State;
	using Game.Unit;
	using Game.Hit;
	using Game.Gui;
	using Game.Singleton;
	using Game.Units.Player.Guns;

	public class Knife : MonoBehaviour
	{
		/// <summary>
		/// True while the state machine's current state is StStab.
		/// </summary>
		public bool isAttack {get {return states == StStab;}}
		/// <summary>
		/// Inclusive frame window of the "attack" clip in which a hit is tried, e.g. start 2 and
		/// end 4 try frames 2, 3 and 4.
		/// </summary>
		public AnimationHit animHit;

		public int powerHit = 1;
		public float energyHit = 2f;

		public float hitRaidus = 0.25f; 
		public string[] layersHit;

		public AudioClip hitSound;

		States states;
		Guy guy;
		Transform hitPointLeft;
		Transform hitPointRight;

		int layers;

		AudioSource source;

		#region Unity
		public void OnDrawGizmos()
		{
			// Children are looked up on every call because gizmos are also drawn in the editor,
			// where Awake has not cached them.
			Transform hitLeft = transform.FindChild("left");
			Transform hitRight = transform.FindChild("right");



			Gizmos.color = Color.red;
			if(hitLeft != null) 
				Gizmos.DrawWireSphere(hitLeft.position, hitRaidus);

			if(hitRight != null) 
				Gizmos.DrawWireSphere(hitRight.position, hitRaidus);
		}

		public void Awake()
		{
			hitPointLeft = transform.FindChild("left");
			hitPointRight = transform.FindChild("right");

			layers = LayersManager.GetLayerMask(layersHit);

			// The knife stays unusable until StStart reads the unlock mode.
			isActive = false;
			source = GetComponent<AudioSource>();
		}

		public void Start()
		{
			// The Guy must sit on the direct parent, and Update must not run before this
			// assignment.
			guy = transform.parent.GetComponent<Guy>();
			states = new States(StStart, true);
		}

		public void Update()
		{
			states.Update();
		}

		public bool isActive{get;set;}

		#endregion

		#region Logic
		bool TryHit()
		{
			var guyGameObject = guy.gameObject;
			// A negative x direction uses the left point, and zero or positive uses the right one.
			var point = (guy.Direction.x < 0) ? hitPointLeft : hitPointRight;
		
			var hits = Physics2D.OverlapCircleAll(point.position, hitRaidus, layers );
			var isHit = false;
			for(int i = 0, max = hits.Length; i < max; i++) 
			{
				var currentHit = hits[i];
				// Skips the wielder's own collider.
				if(currentHit == null || currentHit.gameObject == guyGameObject) continue;
				isHit = true;
			
				// Every other overlapping collider gets its own message, so a unit with two
				// colliders in the circle is hit twice, and objects without an OnHit handler
				// ignore it.
				currentHit.SendMessage("OnHit", new HitMessage(guy.Direction.normalized, point.position,
			                                              powerHit, guy.gameObject, energyHit, HitType.Deathtouch).SetParentSender(guy.gameObject),SendMessageOptions.DontRequireReceiver);
				
			}

			// True as soon as any foreign collider overlapped, even if it had no handler.
			return isHit;
		}
		#endregion

		#region States
		IEnumerator<bool> StStart()
		{
			// Without the unlock singleton, isActive keeps the false set in Awake.
			if(UnlockKnifeAndGrenade.instance != null) 
			{
				isActive = UnlockKnifeAndGrenade.instance.isKnife;
			}
			yield return true;

			states.SetState(StIdle);
		}

		IEnumerator<bool> StIdle()
		{
			TwoManager gunsManager = guy.mgGuns;
			while(true) 
			{
				if(guy.isDie) 
				{
					states.SetState(StStabEnd);

					break;
				}


				if(isActive 
				   && gunsManager.anyActiveCount < 1 
				   && guy.IsControlFire 
				   && !guy.IsClimb) 
				{
					states.SetState(StStab);
					break;
				}
				yield return true;
			}
		}


		IEnumerator<bool> StStab()
		{
			if(hitSound != null) 
			{
				source.PlayOneShot(hitSound, SingleDontDestroy<Preferency>.instance.volumeFX);
			}

			// Once TryHit succeeds, later frames of the window no longer check for hits. A miss
			// keeps trying on later frames in the window.
			bool oneHit = false;
			while(true) 
			{	
				// Picking up a held item mid-stab cancels it.
				if(!guy.Properties.IsNothing)
				{
					states.SetState(StStabEnd);
					break;
				}

				if(guy.mgAnims.CurrentClipName == "attack" && guy.mgAnims.isEndAnimation) 
				{
					states.SetState(StStabEnd);
					break;
				}


				var currentAnimationCage = guy.mgAnims.CurrentClipIndex;
				// TryHit is last in the condition, so the overlap query runs only inside the frame
				// window.
				if(!oneHit && guy.mgAnims.CurrentClipName == "attack" && currentAnimationCage >= animHit.start && currentAnimationCage <= animHit.end && TryHit()) 
				{
					oneHit = true;
				}

				yield return true;
			}
		}

		IEnumerator<bool> StStabEnd()
		{	
			while(guy.isDie || guy.IsControlFire) yield return true;
			
			states.SetState(StIdle);
		}

		#endregion

		#region 

		[System.Serializable]
		public class AnimationHit
		{
			public int start;
			public int end;
		}

		#endregion
	}


	

}
