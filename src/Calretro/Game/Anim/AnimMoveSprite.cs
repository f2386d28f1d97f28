using UnityEngine;

namespace Calretro.Game.Anim
{
	/// <summary>
	/// Animation that follows another one, as the guns follow the guy: same clip, same time.
	/// </summary>
	public class AnimMoveSprite : AnimSprite
	{
		[Tooltip("a clip it does not have is shown as idle")]
		public bool isDefoultIdle;

		public Material currentMaterial
		{
			get { return spriteRenderer != null ? spriteRenderer.material : null; }
			set
			{
				if (spriteRenderer != null)
				{
					spriteRenderer.material = value;
				}
			}
		}

		protected override AnimClip FindClip(string name)
		{
			AnimClip c = base.FindClip(name);
			return c == null && isDefoultIdle ? base.FindClip("idle") : c;
		}

		public void SetAnimationClipAndTime(string name, float time, int frame)
		{
			AnimClip c = FindClip(name);
			if (c != null)
			{
				clip = c;
				SetTime(time);
			}
		}
	}
}
