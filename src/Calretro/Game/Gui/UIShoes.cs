/*
 * Manages a jump-count display. JumpsCount collects the children of "_jumps" named "1", "2" and so
 * on, and activates the first count of them. UIShoes pairs that display with an Animator whose
 * "show" bool toggles visibility. Build returns null when the root has no child with the given
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calretro.Game.Gui
{
	class JumpsCount
	{
		GameObject[] points;
		int _count;

		public JumpsCount(Transform root)
		{
			var parent = root.FindChild("_jumps");
			var list = new List<GameObject>();
			Transform p = null;
			// Looks up the names "1" through childCount in numeric order, skipping any that are
			// missing: children "1", "2", "x" give two points, since "3" is not found.
			for (int i = 0, max = parent.childCount; i < max; i++)
			{
				p = parent.FindChild((i + 1).ToString());
				if (null != p)
					list.Add(p.gameObject);
			}
			points = list.ToArray();
		}

		public int count
		{
			get { return _count; }
			set
			{
				// Clamped to the points found: 5 with three points turns all three on and stores
				// 3, and -1 stores 0.
				value = Mathf.Clamp(value, 0, points.Length);
				for (int i = 0, max = value; i < max; i++)
				{
					points[i].SetActive(true);
				}
				for (int i = value, max = points.Length; i < max; i++)
				{
					points[i].SetActive(false);
				}
				_count = value;
			}
		}
	}

	/// <summary>
	/// Кнопки прыжка
	/// </summary>
	public class UIShoes
	{
		const string UI_SHOES_NAME = "UI_Boots";

		JumpsCount countValues;
		Animator anim;

		/// <summary>
		/// Показывает или прячет UI кнопку
		/// </summary>
		public bool show
		{
			get
			{
				// Reports the animator's current state rather than the requested bool, so it lags
				// behind the setter during a transition.
				return anim.GetCurrentAnimatorStateInfo(0).IsName("Boots_visible");
			}
			set
			{
				anim.SetBool("show", value);
			}
		}
		/// <summary>
		/// Число в UI кнопки прыожож
		/// </summary>
		public int jumpCount
		{
			get { return countValues.count; }
			set { countValues.count = value; }
		}

		/// <summary>
		/// Создаёт менеджер UI кнопки наскока
		/// </summary>
		public static UIShoes Build(Transform root, string name = null)
		{
			UIShoes result = null;
			var parent = root.FindChild(null == name ? UI_SHOES_NAME : name);
			if (null != parent)
			{
				result = new UIShoes();
				result.countValues = new JumpsCount(parent);
				result.anim = parent.GetComponent<Animator>();
			}
			return result;
		}
	}
}
