/*
 * Toggles between two states: idle, with the "hit" child hidden, until a guy is detected, then the
 * attack clip plays and the hit child stays active until the guy leaves, when the idle clip
 * returns. Start looks up the "anim" and "hit" children that both states use.
 */
using UnityEngine;
using System.Collections.Generic;
using Calretro.Game.Anim;
using Calretro.Game.State;

namespace Calretro.Game.Units.Enemys
{
	/// <summary>
	/// Machine Filming
	/// </summary>
	public class EnemyWatcher : EnemyTargets
	{
		public static readonly string OBJ_NAME_ANIM = "anim";
		public static readonly string OBJ_NAME_HIT = "hit";
		
		public static readonly string ANIM_CLIP_IDLE = "idle";
		public static readonly string ANIM_CLIP_ATTACK = "attack";
		
		protected AnimSprite anim;
		protected GameObject hUnit;
		
		protected States states;

		public override void Start ()
		{
			base.Start ();
			
			Transform obj = tme.FindChild (OBJ_NAME_ANIM);
			if (obj != null) {
				anim = obj.GetComponent<AnimSprite> ();
			}
			
			obj = tme.FindChild (OBJ_NAME_HIT);
			if (obj != null) {
				hUnit = obj.gameObject;
			}
			
			states = new States (StIdle, true);
		}
		
		public void Update ()
		{
			if (states) {
				states.Update ();
			}
		}
		
		protected IEnumerator<bool> StIdle ()
		{
			hUnit.SetActive (false);
			
			while (true) {
				if (isGuyOnDetectionArea) {
					// Clips are set only on a transition, so each one starts once per switch
					// rather than every frame.
					anim.SetAnimationClip (ANIM_CLIP_ATTACK, 0);
					states.SetState (StAction);
					break;
				}
				
				yield return true;
			}
		}
		
		protected IEnumerator<bool> StAction ()
		{
			hUnit.SetActive (true);
			
			while (true) {
				if (!isGuyOnDetectionArea) {
					anim.SetAnimationClip (ANIM_CLIP_IDLE, 0);
					states.SetState (StIdle);
					break;
				}
				
				yield return true;
			}
		}
	}
}
