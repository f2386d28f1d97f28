/*
 * Lets an idle player kill themself by holding down, not counting the virtual pad. The states run
 * Idle, WaitForLoaded, Loaded and Used. A hold of waitForLoaded seconds flashes the loaded view,
 * and a further timeUsed seconds shows the used view and then kills. Used spawns the optional
 * unitToShow and instantly kills the guy, then waits until the guy is no longer dead. Releasing
 * down or leaving idle before the kill returns to Idle.
 */
namespace Calretro.Game.Units.Player
{
	using UnityEngine;
	using Game;
	using Game.Inputs;
	using Game.State;
	using Game.Unit;
	using Game.Hit;
	using Game.Gui;
	using Game.Singleton;
	using System.Collections;
	using System.Collections.Generic;

	public class NiceSuicide : MonoBehaviour
	{

		public GameObject unitToShow;

		[ TooltipAttribute("czas ile trzeba przytrzymać w dół - żeby pojawiła się ta śmierć") ] 
		public float timeUsed = 2f;
		[ TooltipAttribute("poczekaj z paskiem loaded") ] 
		public float waitForLoaded = 0.35f;


		/// <summary>
		/// Seconds the loaded view stays visible after the hold starts.
		/// </summary>
		public float showTimeGet = 1f;


		GameObject viewLoaded, viewUsed;


		States state;



		/// <summary>
		/// Write-only. Loaded runs a timed coroutine that shows the loaded view and hides it again,
		/// used shows the used view, and none hides only the used view.
		/// </summary>
		Views views {set{
				switch(value)
				{
				case Views.loaded: 
					StartCoroutine(ShowLodaded());
					break;
				case Views.used: 
					viewUsed.SetActive(true);
					break;
				default:
					viewUsed.SetActive(false);
					break;

				}
			}}
		
		#region Unity
		public void Awake()
		{
			viewLoaded = transform.FindChild("views/loaded").gameObject;
			viewUsed = transform.FindChild("views/used").gameObject;
		}
		Guy guy;
		public void Start()
		{
			guy = transform.parent.GetComponent<Guy>();
			state = new States(StIdle, true);
		}
		
		public void Update()
		{
			if(state) state.Update();
		}
		#endregion



		#region Logic
		IEnumerator ShowLodaded()
		{
			viewUsed.SetActive(false);
			viewLoaded.SetActive(true);
			yield return new WaitForSeconds(showTimeGet);
			viewLoaded.SetActive(false);
		}

		#endregion


		#region States


		IEnumerator<bool> StIdle()
		{
			views = Views.none;

			while(true) 
			{
				if(guy.IsControlDownBesideVPad && guy.isIdle) 
				{
					state.SetState(StWaitForLoaded);
					break;
				}

				
				yield return true;
			}


			// Runs in the same step as the break, so the loaded view appears as the hold begins.
			views = Views.loaded;
		}

		IEnumerator<bool> StWaitForLoaded()
		{
			
			var time = waitForLoaded;
			while(true) 
			{
				// Strictly below zero. With the defaults, down must be held a little over 0.35 + 2
				// = 2.35 seconds in total.
				if(time < 0) 
				{
					state.SetState(StLoaded);
					break;
				}

				if(!guy.IsControlDownBesideVPad || !guy.isIdle) 
				{
					state.SetState(StIdle);
					break;
				}

				time -= Time.deltaTime;
				yield return true;
			}
		}


		IEnumerator<bool> StLoaded()
		{


			var time = timeUsed;

			views = Views.used;

			while(true) 
			{
				

				if(time < 0) 
				{
					state.SetState(StUsed);
					break;
				}
				

				if(!guy.IsControlDownBesideVPad || !guy.isIdle) 
				{
					state.SetState(StIdle);
					break;
				}

				time -= Time.deltaTime;

				yield return true;
			}
		}

		IEnumerator<bool> StUsed()
		{
			if(unitToShow != null) 
			{
				Instantiate(unitToShow, transform.position, Quaternion.identity);
			}

			// The speed is the facing direction reversed, pushing the body backwards.
			guy.OnInstancKill(
				new HitMessage().
				SetHit(HitType.Deathtouch).
				SetSpeed(guy.Direction * -1f)
			);





			// Waiting until the guy is no longer dead keeps a still-held button from re-arming the
			// kill at once.
			while(guy.isDie) 
			{
				yield return true;
			}
			state.SetState(StIdle);


		}



		#endregion

		enum Views
		{
			none,
			loaded,
			used,
		}
	}


	

}
