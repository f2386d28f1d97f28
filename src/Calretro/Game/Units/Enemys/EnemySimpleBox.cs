using UnityEngine;
using Calretro.Game.Hit;

namespace Calretro.Game.Units.Enemys
{
	/// <summary>A unit that breaks when its energy is gone, showing its explosion.</summary>
	public class EnemySimpleBox : Enemy
	{
		public GameObject destroyPrefab;
		public float destroyPrefabTime = 1f;

		public override void DestroyMe()
		{
			PoolManager.Instance.StartCoroutine(ShowDie(new HitDie(destroyPrefab, transform.position, transform.rotation, destroyPrefabTime, null)));
			base.DestroyMe();
		}
	}
}
