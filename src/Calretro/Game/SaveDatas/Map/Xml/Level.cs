using System.Xml.Serialization;

namespace Calretro.Game.SaveDatas.Map.Xml
{
	/// <summary>A completed level: the gun found in it and the blueprint parts collected.</summary>
	public class Level
	{
		[XmlAttribute("name")] public string name;
		[XmlElement("weapon")] public Weapon weapon;
		[XmlElement("blueprint")] public Blueprint blueprint;
	}

	public class Weapon
	{
		[XmlAttribute("name")] public string name;
	}

	public class Blueprint
	{
		[XmlAttribute("collected")] public int collected;
	}
}
