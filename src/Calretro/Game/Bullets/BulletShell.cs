using UnityEngine;

namespace Calretro.Game.Bullets
{
	/// <summary>An empty shell thrown out of a gun.</summary>
	public class BulletShell : MonoBehaviour
	{
		public float speed = 3f;

		public void Throw(Vector3 position, Vector3 direction)
		{
			transform.position = position;
			Rigidbody2D body = GetComponent<Rigidbody2D>();
			if (body != null)
			{
				body.velocity = direction.normalized * speed;
			}
		}
	}
}
