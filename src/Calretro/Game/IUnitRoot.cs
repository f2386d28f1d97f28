using UnityEngine;

namespace Calretro.Game
{
	/// <summary>What holds a gun or takes part in the level: its side, what it does and its object.</summary>
	public interface IUnitRoot
	{
		bool IsActive { get; }
		Vector3 Direction { get; set; }
		bool isJumped { get; }
		bool isShoots { get; }
		bool IsMoved { get; }
		bool IsGrounded { get; }
		GameObject gObject { get; }
	}
}
