using UnityEngine;

namespace Calretro.Game.Hit
{
	public enum HitType
	{
		Normal,
		/// <summary>kills whatever energy is left</summary>
		Deathtouch,
	}

	/// <summary>A hit sent to a unit's OnHit: how hard, from where and from whom.</summary>
	public class HitMessage
	{
		public Vector2 Speed;
		public Vector2 position;
		public int power;
		public GameObject sender;
		public float energy;
		public HitType type;
		public MonoBehaviour unitObject;

		GameObject parentSender;

		/// <summary>Who is behind the hit: the shooter of a bullet, or the sender itself.</summary>
		public GameObject ParentSender { get { return parentSender != null ? parentSender : sender; } }

		public HitMessage()
		{
		}

		public HitMessage(Vector2 speed, Vector2 pos, int power, GameObject sender, float energy, HitType type)
		{
			Speed = speed;
			position = pos;
			this.power = power;
			this.sender = sender;
			this.energy = energy;
			this.type = type;
		}

		public HitMessage SetHit(HitType type)
		{
			this.type = type;
			return this;
		}

		public HitMessage SetSpeed(Vector2 speed)
		{
			Speed = speed;
			return this;
		}

		public HitMessage SetParentSender(GameObject parent)
		{
			parentSender = parent;
			return this;
		}
	}

	/// <summary>How a unit is shown dying: the explosion pulled at a place for a time.</summary>
	public class HitDie
	{
		public GameObject exploObject;
		public Vector3 position;
		public Quaternion rotation;
		public float time;
		public HitMessage hit;

		public HitDie(GameObject exploObject, Vector3 position, Quaternion rotation, float time, HitMessage hit)
		{
			this.exploObject = exploObject;
			this.position = position;
			this.rotation = rotation;
			this.time = time;
			this.hit = hit;
		}
	}
}
