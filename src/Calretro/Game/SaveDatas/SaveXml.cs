using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Calretro.Game.SaveDatas
{
	/// <summary>
	/// Save data as XML text kept in PlayerPrefs, the way Points keeps the match points.
	/// </summary>
	public static class SaveXml
	{
		public static void Save<T>(string path, T doc)
		{
			XmlSerializer sv = new XmlSerializer(typeof(T));
			MemoryStream sr = new MemoryStream();
			sv.Serialize(sr, doc);
			PlayerPrefs.SetString(path, Utils.GetStringFromBytes(sr.ToArray()));
		}

		/// <summary>The saved document, or null when nothing is saved under path.</summary>
		public static T Load<T>(string path) where T : class
		{
			string s = PlayerPrefs.GetString(path, string.Empty);
			if (string.IsNullOrEmpty(s))
			{
				return null;
			}
			XmlSerializer sv = new XmlSerializer(typeof(T));
			return sv.Deserialize(new MemoryStream(Utils.GetBytesArray(s))) as T;
		}
	}
}
