using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Calretro.Game.Fx;
using Calretro.Game.Singleton;

namespace Calretro.Game.Gui
{
	/// <summary>
	/// The menus of a menu scene: one Menu is open; Back closes it and opens the one before,
	/// selecting again the button that led away from it.
	/// </summary>
	public class MenuManager : SingleTemp<MenuManager>
	{
		public Menu CurrentMenu;

		Stack<Menu> previous = new Stack<Menu>();
		Stack<GameObject> previousButton = new Stack<GameObject>();
		GameObject lastButton;

		public void Start()
		{
			if (CurrentMenu != null)
			{
				CurrentMenu.IsOpen = true;
			}
		}

		/// <summary>Opens menu, as the menu buttons do.</summary>
		public void ShowMenu(Menu menu)
		{
			if (CurrentMenu != null)
			{
				CurrentMenu.IsOpen = false;
				previous.Push(CurrentMenu);
				previousButton.Push(lastButton);
			}
			CurrentMenu = menu;
			CurrentMenu.IsOpen = true;
		}

		public void Back()
		{
			if (previous.Count == 0)
			{
				return;
			}
			CurrentMenu.IsOpen = false;
			CurrentMenu = previous.Pop();
			CurrentMenu.IsOpen = true;
			lastButton = previousButton.Pop();
			if (lastButton != null && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(lastButton);
			}
		}

		public void LoadScene(string name)
		{
			FxLoaderView.LoadScene(name);
		}

		public void SelectedButton(GameObject button)
		{
			lastButton = button;
		}
	}
}
