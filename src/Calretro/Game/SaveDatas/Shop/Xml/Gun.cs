using System;
using System.Xml.Serialization;
using Calretro.Game.Units.Player.Guns;

namespace Calretro.Game.SaveDatas.Shop.Xml
{
	/// <summary>A gun the player owns, by its GunsList name.</summary>
	public class Gun
	{
		/// <summary>Names of the gun objects under the guy's gun managers, in GunsList order.</summary>
		static readonly string[] OBJECT_NAMES =
		{
			"heavy_gun", "uzi_gun", "shoot_gun", "rocket_gun", "minigun_gun", "blaster_gun", "assaultrifle_gun", "3way_gun", "plasma_gun",
			"SH_hotrifle_gun", "SH_flamethrower_gun", "SH_impulse_gun", "SH_laser_gun", "SH_vacuum_gun", "SH_banner_gun",
			"mortar_gun", "saw_gun", "repeater_gun", "G_BIG_mini", "G_BIG_turret",
		};

		[XmlAttribute("name")] public string name;

		/// <summary>The GunsList index of a gun object, 0 when no gun has that name.</summary>
		public static int GunIndedByName(string objectName)
		{
			return Array.IndexOf(OBJECT_NAMES, objectName) + 1;
		}

		/// <summary>The gun a tag names: by its GunsList name or its object name.</summary>
		public static GunsList GunFromTagName(string tag)
		{
			GunsList gun;
			return Enum.TryParse(tag, out gun) ? gun : (GunsList)GunIndedByName(tag);
		}
	}
}
