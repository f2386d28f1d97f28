using System.Collections.Generic;
using UnityEngine;

namespace Calretro.Game
{
	/// <summary>
	/// Pool of the clones of prefabs: Pull takes an idle clone (or makes one), Push puts it back.
	/// It also hosts coroutines that must outlive their objects.
	/// </summary>
	public class PoolManager : MonoBehaviour
	{
		public static PoolManager Instance { get; private set; }

		[Tooltip("prefabs pulled by their tag")]
		public GameObject[] prefabs;

		Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

		public void Awake()
		{
			Instance = this;
		}

		public GameObject Pull(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			if (prefab == null)
			{
				return null;
			}
			List<GameObject> pool;
			if (!pools.TryGetValue(prefab, out pool))
			{
				pool = new List<GameObject>();
				pools.Add(prefab, pool);
			}
			pool.RemoveAll(g => g == null);
			GameObject go = pool.Find(g => !g.activeSelf);
			if (go == null)
			{
				go = Instantiate(prefab, position, rotation);
				pool.Add(go);
			}
			go.transform.position = position;
			go.transform.rotation = rotation;
			go.SetActive(true);
			return go;
		}

		public GameObject Pull(string tag, Vector3 position, Quaternion rotation)
		{
			if (prefabs != null)
			{
				foreach (GameObject prefab in prefabs)
				{
					if (prefab != null && prefab.tag == tag)
					{
						return Pull(prefab, position, rotation);
					}
				}
			}
			return null;
		}

		public void Push(GameObject go)
		{
			if (go != null)
			{
				go.SetActive(false);
			}
		}
	}
}
