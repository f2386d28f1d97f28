/*
 * Wraps the Text found at "UI_Cash/_count" under a root so callers can set the shown value. Build
 * returns null when any link in that path is missing, so callers must check the result.
 */
using UnityEngine;

namespace Calretro.Game.Gui
{
	public class UICach
	{
		UnityEngine.UI.Text txt;

		private static readonly string NAME = "UI_Cash";
		private static readonly string COUNT = "_count";
		public string Text
		{
			get { return txt.text; }
			set { txt.text = value; }
		}

		/// <summary>
		/// Создаёт управляющий элемент
		/// </summary>
		public static UICach Build(Transform root)
		{
			var target = root.FindChild(NAME);
			if (!target)
				return null;
			var found = target.FindChild(COUNT);
			if (!found)
				return null;
			var txt = found.GetComponent<UnityEngine.UI.Text>();
			if (null == txt)
				return null;
			return new UICach() { txt = txt };
		}
	}
}
