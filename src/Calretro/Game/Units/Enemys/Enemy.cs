using System.Collections;
using UnityEngine;
using Calretro.Game.Hit;
using Calretro.Game.Unit;
using Calretro.Game.Units.Player;

namespace Calretro.Game.Units.Enemys
{
	/// <summary>An enemy unit: how it shows its death.</summary>
	public class Enemy : UnitBase
	{
		/// <summary>name of the child that holds the hit effect, not one of the unit's sprites</summary>
		public static readonly string FX_BOX = "fx_box";

		/// <summary>The explosion pulled from the pool where the unit died, for the hit's time.</summary>
		protected virtual IEnumerator ShowDie(HitDie hit)
		{
			GameObject currentDie = PoolManager.Instance.Pull(hit.exploObject, hit.position, hit.rotation);
			if (currentDie != null)
			{
				CheckThrowSite(currentDie.transform, hit);
			}
			yield return new WaitForSeconds(hit.time);
			if (currentDie != null)
			{
				PoolManager.Instance.Push(currentDie);
			}
		}

		/// <summary>Turns the explosion to throw its pieces the way the hit went.</summary>
		protected void CheckThrowSite(Transform explo, HitDie hit)
		{
			Vector3 scale = explo.localScale;
			scale.x = Mathf.Abs(scale.x) * (hit.hit != null && hit.hit.Speed.x < 0 ? -1 : 1);
			explo.localScale = scale;
		}

		/// <summary>A living guy inside the area (offset from the unit, of size), or null.</summary>
		protected Transform GuyInArea(Vector2 offset, Vector2 size)
		{
			Vector2 center = (Vector2)transform.position + offset;
			foreach (Collider2D c in Physics2D.OverlapAreaAll(center - size * 0.5f, center + size * 0.5f, LayersManager.LAYER_MASK_PLAYER))
			{
				Guy guy = c.GetComponent<Guy>();
				if (guy != null && !guy.isDie)
				{
					return guy.transform;
				}
			}
			return null;
		}

		/// <summary>Dies at once, as when something falls on it.</summary>
		protected void HitDestroy()
		{
			OnInstancKill(new HitMessage().SetHit(HitType.Deathtouch));
		}
	}
}
