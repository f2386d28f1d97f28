using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Calretro.Game
{
	public static class Utils
	{
		/// <summary>Random int from min to max, max included.</summary>
		public static int RandomRange(int min, int max)
		{
			return Random.Range(min, max + 1);
		}

		public static float RandomRange(float min, float max)
		{
			return Random.Range(min, max);
		}

		/// <summary>Text of the save data (XML kept in PlayerPrefs) as bytes.</summary>
		public static byte[] GetBytesArray(string s)
		{
			return Encoding.UTF8.GetBytes(s);
		}

		public static string GetStringFromBytes(byte[] bytes)
		{
			return Encoding.UTF8.GetString(bytes);
		}

		/// <summary>Children of the transform, in order.</summary>
		public static List<GameObject> ToList(this Transform t)
		{
			var list = new List<GameObject>();
			foreach (Transform child in t)
			{
				list.Add(child.gameObject);
			}
			return list;
		}

		/// <summary>The T component of each child that has one, in order.</summary>
		public static List<T> ToList<T>(Transform t)
		{
			var list = new List<T>();
			foreach (Transform child in t)
			{
				T c = child.GetComponent<T>();
				if (c != null)
				{
					list.Add(c);
				}
			}
			return list;
		}
	}
}
