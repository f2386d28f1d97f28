/*
 * Resurrection item held by a player. OnTakeResurrect sets a "take" marker that StIdle reads to
 * enter StLoaded, which shows the GUI cloner icon. In StLoaded, holding down while idle or
 * resurrecting, with someone dead or no GUI manager, counts down timeUsed and shows the used view.
 * StUsed pulls the cloner unit from the pool and, after timeShowClonerUnit, asks the GUI to
 * resurrect someone at the drop spot. It then returns to StIdle, spending the charge.
 */
namespace Calretro.Game.Units.Player.Resurrect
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

	public class Resurrector : MonoBehaviour
	{

		public GameObject clonerUnit;

		[ TooltipAttribute("czas ile trzeba przytrzymać w dół - żeby pojawił się cloner") ] 
		public float timeUsed = 2f;


		public float timeShowGet = 1f;
		[ TooltipAttribute("czas w którym pojawia sie Kapsuła od momentu zrzucenia clonera") ] 
		public float timeShowClonerUnit = 1f;



		GameObject viewLoaded, viewUsed;


		States state;

		/// <summary>
		/// True in StLoaded and StUsed.
		/// </summary>
		public bool isActive {get{return state != StIdle;}}

		public bool isLoaded {get{return state == StLoaded;}}


		public void OnTakeResurrect()
		{
			// The marker is read only by StIdle.
			state.SetMarkerBool("take", true);
		}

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
			yield return new WaitForSeconds(timeShowGet);
			viewLoaded.SetActive(false);
		}

		IEnumerator ShowClonerUser()
		{
			// The position is captured before the wait, so the resurrection uses the drop spot
			// even if the player moves.
			var pos = transform.position;


			var currentCloneUnit = PoolManager.Instance.Pull(clonerUnit, transform.position, Quaternion.identity);

			yield return new WaitForSeconds(timeShowClonerUnit);

			// Skipped when the pool gave no unit or no GUI manager exists.
			if(currentCloneUnit != null && GUIManager.instance) GUIManager.instance.GuyFindToResurrect(pos);
		}

		#endregion


		#region States

		IEnumerator<bool> StIdle()
		{
			if(GUIManager.instance) GUIManager.instance.SetClonerActive(guy, false);

			while(true) 
			{
				if(state.GetMarkerBoolAndClean("take")) 
				{
					state.SetState(StLoaded);
					break;
				}

				
				
				yield return true;
			}
		}

		IEnumerator<bool> StLoaded()
		{
			views = Views.loaded;

			if(GUIManager.instance) GUIManager.instance.SetClonerActive(guy, true);

			var time = timeUsed;


			while(true) 
			{

				// With no GUI manager the death check is skipped and only input and idle state
				// count.
				if(guy.IsControlDown && guy.isStIdleOrRes && (!GUIManager.instance || GUIManager.instance.isSomeoneDies)) 
				{

					
					// With timeUsed 2, down must be held a little over 2 seconds without a break.
					// Any failing frame resets to the full 2.
					time -= Time.deltaTime;

					// Set on each frame of a valid hold and cleared on release or use.
					guy.isTryResurrectSomeone = true;

					views = Views.used;


					if(time < 0) 
					{
						state.SetState(StUsed);
						break;
					}
								}
				else 
				{
					time = timeUsed;
					guy.isTryResurrectSomeone = false;
					views = Views.none;
				}

				
				
				yield return true;
			}
		}

		IEnumerator<bool> StUsed()
		{

			// The coroutine runs on this component and finishes independently of the state change.
			StartCoroutine(ShowClonerUser());






			guy.isTryResurrectSomeone = false;

			views = Views.none;

			// One frame passes before the state returns to idle.
			yield return true;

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
