/*
 * Shop save root: coins as an attribute, and each owned gun as a gun element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Calretro.Game.SaveDatas.Shop.Xml
{
	[XmlRoot("shop")]
	public class Shopdoc
	{
		[XmlAttribute("coins")] public int coins;
		[XmlElement("gun")] public List<Gun> guns = new List<Gun>();
	}
}
