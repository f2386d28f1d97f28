namespace Calretro.Game.Units.Player.Guns
{
	/// <summary>The guns by their index in the save data; 0 is no gun.</summary>
	public enum GunsList
	{
		heavy = 1,
		uzi,
		shoot,
		rocket,
		mini,
		blaster,
		assaultrifle,
		threeway,
		plasma,
		SH_hotrifle,
		SH_flamethrower,
		SH_impulse,
		SH_laser,
		SH_vacuum,
		SH_banner,
		mortar,
		saw,
		repeater,
		GB_mini,
		GB_turret,
	}
}
