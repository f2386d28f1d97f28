using System.Collections;
using UnityEngine;

namespace Calretro.Game.Guns
{
	/// <summary>
	/// The picture of one side of a gun (its SpriteRenderer): shown or not, its muzzle flash (child "fire")
	/// and its laser beam (a LineRenderer).
	/// </summary>
	public class GunSprite : MonoBehaviour
	{
		public float fireTime = 0.05f;

		public bool Visible
		{
			get { return GetComponent<SpriteRenderer>().enabled; }
			set { GetComponent<SpriteRenderer>().enabled = value; }
		}

		GameObject fire;
		LineRenderer laser;

		public void Awake()
		{
			Transform t = transform.FindChild("fire");
			fire = t != null ? t.gameObject : null;
			laser = GetComponentInChildren<LineRenderer>(true);
		}

		public void OnSwich()
		{
			if (fire != null)
			{
				StartCoroutine(ShowFire());
			}
		}

		IEnumerator ShowFire()
		{
			fire.SetActive(true);
			yield return new WaitForSeconds(fireTime);
			fire.SetActive(false);
		}

		public void OnDrawLaser(Vector3 start, Vector3 end)
		{
			if (laser != null)
			{
				laser.enabled = true;
				laser.SetPosition(0, start);
				laser.SetPosition(1, end);
			}
		}

		public void OnHideLaser()
		{
			if (laser != null)
			{
				laser.enabled = false;
			}
		}
	}
}
