/*
 * Root of the map save: a map element holding one level element for each Level.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Calretro.Game.SaveDatas.Map.Xml
{
	[XmlRoot("map")]
	public class Mapdoc
	{
		[XmlElement("level")] public List<Level> levels = new List<Level>();
	}
}
