/*
 * Loads and saves the options of each match type as XML at DATA_PATH through SaveXml, starting a
 * new empty document when loading gives null. GetMode returns the options of a type, adding
 * defaults when the type has none yet: knife and grenade on, bestOff 5. An added entry stays in
 * memory until Save is called.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Calretro.Game.SaveDatas;

namespace Calretro.Game.Gui.Multiplayer.ModeOptions.XML
{
	/// <summary>The options of each match type, kept in the save data.</summary>
	[XmlRoot("modes")]
	public class Modesdoc
	{
		public const string DATA_PATH = "/Data/modes.xml";

		[XmlElement("mode")] public List<Mode> modes = new List<Mode>();

		public static Modesdoc Load()
		{
			return SaveXml.Load<Modesdoc>(DATA_PATH) ?? new Modesdoc();
		}

		public static void Save(Modesdoc doc)
		{
			SaveXml.Save(DATA_PATH, doc);
		}

		public Mode GetMode(MatchTypes type)
		{
			Mode m = modes.Find(x => x.type == type);
			if (m == null)
			{
				m = new Mode { type = type };
				modes.Add(m);
			}
			return m;
		}
	}

	public class Mode
	{
		public const string PROP_NAME_KNIFE = "knife";
		public const string PROP_NAME_BEST_OFF = "bestOff";
		public const string PROP_NAME_GRENADE = "grenade";

		[XmlAttribute("type")] public MatchTypes type;
		[XmlAttribute(PROP_NAME_KNIFE)] public bool knife = true;
		[XmlAttribute(PROP_NAME_BEST_OFF)] public int bestOff = 5;
		[XmlAttribute(PROP_NAME_GRENADE)] public bool grenade = true;
	}
}
