/*
 * Runs the boss's two rotating turrets as a coroutine state machine stepped by Update: StIdle
 * waits for OnActiveGun, and StOpenGuns shows both turrets and watches their IsEnergy. Once the
 * second turret has also lost energy, one fallOutGun copy is spawned beside it. The machine then
 * stays in StDestroy, which is what isDestroy reports.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Calretro.Game.Units.Enemys;
using Calretro.Game.Unit;

namespace Calretro.Game.Units.Bosses.L7.Guns
{
	public class BossL7Turrents : MonoBehaviour
	{
		EnemyShootRotate gunTurrentLeft;
		EnemyShootRotate gunTurrentRight;

		Calretro.Game.State.States states;
		bool msgActiveGun;

		public GameObject fallOutGun;
		/// <summary>
		/// Offsets added to each turret's position to place the dropped gun; OnDrawGizmos marks the
		/// same points with red spheres in the editor.
		/// </summary>
		public Vector2 fallOutLeft;
		public Vector2 fallOutRight;

		public bool isDestroy
		{
			get
			{
				return states == StDestroy;
			}
		}

		public void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere((Vector2)transform.FindChild("turrLeft/turretL").position + fallOutLeft, 0.1f);
			Gizmos.DrawSphere((Vector2)transform.FindChild("turrRight/turretR").position + fallOutRight, 0.1f);
		}

		public void OnActiveGun()
		{
			msgActiveGun = true;
		}

		public void Start()
		{
			gunTurrentLeft = transform.FindChild("turrLeft/turretL").GetComponent<EnemyShootRotate>();
			gunTurrentRight = transform.FindChild("turrRight/turretR").GetComponent<EnemyShootRotate>();

			states = new Calretro.Game.State.States(StIdle);
		}
		public void Update()
		{
			if (states)
				states.Update();
		}
		
		
		IEnumerator<bool> StIdle()
		{
			while (true)
			{
				if (msgActiveGun)
				{
					states.SetState(StOpenGuns);
					msgActiveGun = false;
					break;
				}
				yield return true;
			}
		}
		IEnumerator<bool> StOpenGuns()
		{
			gunTurrentLeft.transform.parent.gameObject.SetActive(true);
			gunTurrentRight.transform.parent.gameObject.SetActive(true);
			while (true)
			{
				// If the left turret runs out first, the right-hand throw state waits for the
				// right one as well; if both run out in the same frame, the left check wins and
				// the drop appears at the right turret.
				if (!gunTurrentLeft.IsEnergy)
				{
					states.SetState(StThrowTurrentRight);
					break;
				}
				else if (!gunTurrentRight.IsEnergy)
				{
					states.SetState(StThrowTurrentLeft);
					break;
				}
				yield return true;
			}
		}
		IEnumerator<bool> StThrowTurrentLeft()
		{
			do
			{
				yield return true;
			} while (gunTurrentLeft.IsEnergy);
			Vector3 positionFallOut = fallOutLeft + (Vector2)gunTurrentLeft.transform.position;
			Instantiate(fallOutGun, positionFallOut, Quaternion.identity);

			states.SetState(StDestroy);
		}
		IEnumerator<bool> StThrowTurrentRight()
		{
			do
			{
				yield return true;
			} while (gunTurrentRight.IsEnergy);
			Vector3 positionFallOut = fallOutRight + (Vector2)gunTurrentRight.transform.position;
			Instantiate(fallOutGun, positionFallOut, Quaternion.identity);
			
			states.SetState(StDestroy);
		}
		IEnumerator<bool> StDestroy()
		{
			while (true)
				yield return true;
		}
	}
}
