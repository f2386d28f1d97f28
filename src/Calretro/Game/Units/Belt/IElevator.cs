using Calretro.Game.Unit;

namespace Calretro.Game.Units.Belt
{
	/// <summary>What carries the units standing on it.</summary>
	public interface IElevator
	{
		void OnStepUnit(UnitBase unit);
	}
}
