/*
 * Moves a pooled bullet straight each frame, tests a circle around it against its layer mask,
 * sends OnHit to the first real collider and pushes the bullet back to the pool; a bullet that
 * meets nothing goes back once liveTime has passed.
 */
using UnityEngine;
using Calretro.Game.Hit;
using Calretro.Game.Units.Player;

namespace Calretro.Game.Bullets
{
	/// <summary>
	/// A bullet that flies straight, hits the first thing of its layers and goes back to the pool.
	/// </summary>
	public class NormalBullet : BulletBase
	{
		public string[] layers;
		public float radius = 0.1f;
		public int power = 1;
		public float energy = 1f;
		public float liveTime = 2f;

		float endTime;

		public void OnEnable()
		{
			// Reset on every enable, so a bullet that is enabled again lives a full liveTime.
			endTime = Time.time + liveTime;
		}

		public void Update()
		{
			transform.position += Direction * (speed * Time.deltaTime);
			int mask = LayersManager.GetLayerMask(layers) & (isPlayersFriendly ? LayersManager.LAYER_MASK_PLAYER_FRIENDLY : LayersManager.LAYER_MASK_NO_PLAYER_FRIENDLY);
			foreach (Collider2D hit in Physics2D.OverlapCircleAll(transform.position, radius, mask))
			{
				// The shooter's own collider and trigger colliders are skipped.
				if (hit.gameObject == WhoShoot || hit.isTrigger)
				{
					continue;
				}
				Guy shooter = WhoShoot != null ? WhoShoot.GetComponent<Guy>() : null;
				Guy guyHit = hit.GetComponent<Guy>();
				if (shooter != null && guyHit != null)
				{
					shooter.OnBulletHItSomething(guyHit);
				}
				hit.SendMessage("OnHit", new HitMessage(Direction * speed, transform.position, power, gameObject, energy, HitType.Normal).SetParentSender(WhoShoot), SendMessageOptions.DontRequireReceiver);
				PoolManager.Instance.Push(gameObject);
				// Only the first hit counts, even when several colliders overlap.
				return;
			}
			if (Time.time > endTime)
			{
				PoolManager.Instance.Push(gameObject);
			}
		}
	}
}
