/*
 * Runs the player's grenade throwing as a coroutine state machine that Update steps each frame.
 * StStart reads the unlock state, StLoadThrows waits out death, StWait waits until the throw input
 * is released, and StIdle waits for a valid throw. StThrow spawns one pooled grenade at animation
 * frame cageThrow and then returns to StWait. Every change to the count is pushed to GUIManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Calretro.Game.State;
using Calretro.Game.Bullets;
using Calretro.Game.Singleton;
using Calretro.Game.Units.Player.Guns;
using Calretro.Game.Gui;
using Calretro.Game.Units.Boxs;

namespace Calretro.Game.Units.Player.Grenades
{
	public class Grenade : MonoBehaviour {

		public int cageThrow = 2;
		public float throwSpeed = 2;
		public float throwSpeedY = 0.5f;
		public int throwCount = 3;
		public GameObject bullet;

		States state;
		Transform pointLeft;
		Transform pointRight;
		Guy guy;

		int _currentThrowCount;
		/// <summary>
		/// Each assignment also sends the value to GUIManager for this guy, if a GUIManager
		/// instance exists.
		/// </summary>
		public int currentThrowCount
		{
			get { return _currentThrowCount; }
			private set { 
				_currentThrowCount = value;
				uiGrenadeCount = value;
			}
		}
		int uiGrenadeCount
		{
			set {
				if(SingleTemp<GUIManager>.instance != null)
				{
					SingleTemp<GUIManager>.instance.SetGrenadeCount(guy, value);
				}
			}
		}

		public bool isThrow { get { return state == StThrow; }}

		public bool isActive {get;set;}

		public void OnTakeGreanades()
		{
			OnTakeGrenades(throwCount);
		}
		
		public void OnTakeGrenades(int val)
		{
			isActive = true;
			currentThrowCount = val;
		}

		public bool isThrowCount{get{return (currentThrowCount > 0)? true : false;}}

		public void Awake()
		{
			pointLeft = transform.FindChild ("left");
			pointRight = transform.FindChild ("right");
			isActive = false;
		}

		public void Start()
		{
			guy = transform.parent.GetComponent<Guy> ();
			state = new States (StStart, true);
			currentThrowCount = 0;
		}

		public void Update()
		{
			if (state) state.Update();
		}

		///<summary>
		///Wyrzucenie granatu 
		///</summary>
		void ThrowGrenade( )
		{
			// A direction x of exactly 0 counts as facing right.
			bool left = guy.Direction.x < 0;
			Vector2 pos = left ? pointLeft.position : pointRight.position;
			GameObject grenadeObj = PoolManager.Instance.Pull(bullet , pos, Quaternion.identity);
			if(grenadeObj != null)
			{
				Rigidbody2D grenadeBody = grenadeObj.GetComponent<Rigidbody2D>();
				BulletBase bulletBase = grenadeObj.GetComponent<BulletBase>();
				// Wakes the pooled body so that it moves right away. With throwSpeed 2,
				// throwSpeedY 0.5 and the guy facing left, velocity is (-2,0.5) and spin is +1000.
				grenadeBody.WakeUp();
				grenadeBody.velocity = ((left ? Vector3.left : Vector3.right) * throwSpeed + Vector3.up * throwSpeedY);
				grenadeBody.angularVelocity = guy.Direction.x * -1000;
				bulletBase.WhoShoot = guy.gameObject;
			}
		}

		void ResetWhenGuyDie()
		{
			// On death, grenades refill to throwCount if they are unlocked; otherwise they are
			// turned off and emptied.
			if(SingleTemp<UnlockKnifeAndGrenade>.instance != null && SingleTemp<UnlockKnifeAndGrenade>.instance.isGrenade)
			{
				currentThrowCount = throwCount;
			}else
			{
				isActive = false;
				currentThrowCount = 0;
			}
		}

		IEnumerator<bool> StStart()
		{

			if(SingleTemp<UnlockKnifeAndGrenade>.instance != null)
			{
				isActive = SingleTemp<UnlockKnifeAndGrenade>.instance.isGrenade;
				currentThrowCount = (isActive) ? throwCount : 0;
			}
			yield return true;
			state.SetState(StLoadThrows);
		}

		IEnumerator<bool> StIdle()
		{
			TwoManager gunsManager = guy.mgGuns;
			
			while(true)
			{
				// A throw needs grenades, isActive, no active gun count, throw input and no
				// climbing; if the guns manager is throwing right now, the state goes to StWait
				// instead.
				if(currentThrowCount > 0 && isActive && gunsManager.anyActiveCount < 1 && guy.IsControlThrow && guy.IsClimb == false){
					if(gunsManager.isThrowNow)
					{
						state.SetState(StWait);
					}else
					{
						state.SetState(StThrow);
					}
					break;
				}else if(guy.isDie)
				{
					ResetWhenGuyDie();
					state.SetState(StLoadThrows);
					break;
				}
				yield return true;
			}
		}

		IEnumerator<bool> StThrow()
		{
			// oneHit makes the grenade spawn once per animation even if frame cageThrow lasts
			// several updates.
			bool oneHit = false;
			while(true)
			{
				if(	guy.mgAnims.CurrentClipName == "guy_granade" 
				   && guy.mgAnims.isEndAnimation)
				{
					state.SetState(StWait);
					break;
				}
				int currentAnimationCage = guy.mgAnims.CurrentClipIndex;
				if(!oneHit 
				   && guy.mgAnims.CurrentClipName == "guy_granade" 
				   && currentAnimationCage == cageThrow
				   )
				{
					oneHit = true;
					currentThrowCount --;
					//Wyrzcenie granatu jeżeli zostanie do tego odpowiedni czas...
					ThrowGrenade();
				}
				yield return true;
			}
		}

		IEnumerator<bool> StWait()
		{
			// Holding here until the input is released makes one press give one throw.
			while(guy.isDie || guy.IsControlThrow)
			{
				yield return true;
			}
			state.SetState(StIdle);
		}

		///<summary>
		///Oczekiwanie na to aż granat pojawi się ponownie (gracz za umrze)
		///</summary>
		IEnumerator<bool> StLoadThrows(){
			// The do-while always yields at least one frame before checking for death.
			do{
				yield return true;
			}while(guy.isDie);
			state.SetState(StWait);
		}
	}
}
