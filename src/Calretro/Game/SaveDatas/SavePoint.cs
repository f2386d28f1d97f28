using System.Xml.Serialization;

namespace Calretro.Game.SaveDatas
{
	/// <summary>The level to continue from.</summary>
	[XmlRoot("savepoint")]
	public class SavePoint
	{
		[XmlAttribute("level")] public string level;
	}
}
