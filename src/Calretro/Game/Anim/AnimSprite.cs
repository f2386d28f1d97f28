using UnityEngine;

namespace Calretro.Game.Anim
{
	/// <summary>A named list of frames shown one after another, with the events sent on its frames.</summary>
	[System.Serializable]
	public class AnimClip
	{
		public string name;
		public Sprite[] frames = new Sprite[1];
		public float frameTime = 0.1f;
		public bool loop = true;
		public AnimEvent[] events = new AnimEvent[0];
	}

	/// <summary>A message sent to the unit when its clip shows a frame.</summary>
	[System.Serializable]
	public class AnimEvent
	{
		public int frame;
		public string function;
		public string parameter;
	}

	/// <summary>
	/// Sprite animation: the current clip's frames advance with time, and each frame's events go to the unit.
	/// </summary>
	public class AnimSprite : MonoBehaviour
	{
		public AnimClip[] clips = new AnimClip[0];
		public string firstClip = "idle";

		protected SpriteRenderer spriteRenderer;
		protected AnimClip clip;
		float time;
		int frame;

		public string CurrentClipName { get { return clip != null ? clip.name : null; } }
		public int CurrentClipIndex { get { return frame; } }
		public float CurrentClipTime { get { return time; } }
		public bool isEndAnimation { get; private set; }

		public virtual void Awake()
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
			if (clip == null)
			{
				SetAnimationClip(firstClip);
			}
		}

		public void Update()
		{
			time += Time.deltaTime;
			ShowFrame();
		}

		public void SetAnimationClip(string name, int frame = 0)
		{
			AnimClip c = FindClip(name);
			if (c != null)
			{
				clip = c;
				SetTime(frame * c.frameTime);
			}
		}

		protected virtual AnimClip FindClip(string name)
		{
			return System.Array.Find(clips, c => c.name == name);
		}

		protected void SetTime(float time)
		{
			this.time = time;
			this.frame = -1;
			isEndAnimation = false;
			ShowFrame();
		}

		void ShowFrame()
		{
			if (clip == null)
			{
				return;
			}
			int count = Mathf.Max(1, clip.frames.Length);
			int f = (int)(time / clip.frameTime);
			if (clip.loop)
			{
				f %= count;
			}
			else if (f >= count)
			{
				f = count - 1;
				isEndAnimation = true;
			}
			if (f == frame)
			{
				return;
			}
			frame = f;
			if (spriteRenderer != null && f < clip.frames.Length)
			{
				spriteRenderer.sprite = clip.frames[f];
			}
			foreach (AnimEvent e in clip.events)
			{
				if (e.frame == f)
				{
					SendMessageUpwards(e.function, e.parameter, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
