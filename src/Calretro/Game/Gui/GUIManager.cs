/*
 * Keeps one Hud record for each "HUD n" child found at Awake, and sends each player's HUD changes
 * to the record matching the guy's player number. Every frame it writes the map's collected coins
 * into each panel's cash text. It also searches the Player-tagged objects for a dead guy, both to
 * report whether someone died and to bring him back at a given place.
 */
using System.Collections.Generic;
using UnityEngine;
using Calretro.Game.Gui.GameGUI.Grenades;
using Calretro.Game.SaveDatas.Map;
using Calretro.Game.Singleton;
using Calretro.Game.Units.Player;

namespace Calretro.Game.Gui
{
	/// <summary>
	/// The level's HUD: one panel a player (children "HUD 1", "HUD 2"...), each with its grenades, fuel, boots,
	/// cash and cloner; the fades; and the partner waiting to be brought back.
	/// </summary>
	public class GUIManager : SingleTemp<GUIManager>
	{
		/// <summary>
		/// Every setter checks a field for null before using it.
		/// </summary>
		class Hud
		{
			public UIGrenade grenade;
			public UIFuelPoints fuel;
			public UIShoes shoes;
			public UICach cash;
			public Transform cloner;
		}

		List<Hud> huds = new List<Hud>();

		public override void Awake()
		{
			base.Awake();
			Transform root;
			// Numbering starts at 1 and stops at the first missing child, so with "HUD 1", "HUD 2"
			// and "HUD 4" only two panels are kept.
			for (int i = 1; (root = transform.FindChild("HUD " + i)) != null; i++)
			{
				huds.Add(new Hud
				{
					grenade = UIGrenade.Build(root),
					fuel = UIFuelPoints.Build(root),
					shoes = UIShoes.Build(root),
					cash = UICach.Build(root),
					cloner = root.FindChild("UI_Cloner"),
				});
			}
		}

		public void Update()
		{
			foreach (Hud hud in huds)
			{
				if (hud.cash != null && MapManager.instance != null)
				{
					// Every panel shows the same count: the map's shared coins.
					hud.cash.Text = MapManager.instance.coinsCollect.ToString();
				}
			}
		}

		Hud HudOf(Guy guy)
		{
			// Player number n picks huds[n], so number 0 is "HUD 1". A null guy, or one without a
			// container, gets the first panel. A number past the last panel gives null, and the
			// setter then does nothing.
			int index = guy != null && guy.mgMultiContainer != null ? guy.mgMultiContainer.playerNumber : 0;
			return index < huds.Count ? huds[index] : null;
		}

		public Animator FideStart(string name)
		{
			return transform.FindChild(name).GetComponent<Animator>();
		}

		public void SetGrenadeCount(Guy guy, int count)
		{
			Hud hud = HudOf(guy);
			if (hud != null && hud.grenade != null)
			{
				hud.grenade.SetCount(count);
			}
		}

		public void SetFuelCount(Guy guy, int count)
		{
			Hud hud = HudOf(guy);
			if (hud != null && hud.fuel != null)
			{
				hud.fuel.FuelCount = count;
			}
		}

		public void SetShoes(Guy guy, bool show, int jumpCount)
		{
			// Both parts go through HudOf, so a guy with no panel changes nothing.
			SetShoesShow(guy, show);
			SetShoesJumpCount(guy, jumpCount);
		}

		public void SetShoesShow(Guy guy, bool show)
		{
			Hud hud = HudOf(guy);
			if (hud != null && hud.shoes != null)
			{
				hud.shoes.show = show;
			}
		}

		public void SetShoesJumpCount(Guy guy, int jumpCount)
		{
			Hud hud = HudOf(guy);
			if (hud != null && hud.shoes != null)
			{
				hud.shoes.jumpCount = jumpCount;
			}
		}

		public void SetClonerActive(Guy guy, bool active)
		{
			Hud hud = HudOf(guy);
			if (hud != null && hud.cloner != null)
			{
				hud.cloner.gameObject.SetActive(active);
			}
		}

		public bool isSomeoneDies { get { return DeadGuy() != null; } }

		/// <summary>Brings a dead guy back at position.</summary>
		public void GuyFindToResurrect(Vector3 position)
		{
			Guy dead = DeadGuy();
			if (dead != null)
			{
				dead.transform.position = position;
				dead.OnResurrection();
			}
		}

		/// <summary>
		/// Returns the first dead guy found; when several are dead, the order
		/// FindGameObjectsWithTag returns decides which.
		/// </summary>
		static Guy DeadGuy()
		{
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player"))
			{
				Guy g = go.GetComponent<Guy>();
				if (g != null && g.isDie)
				{
					return g;
				}
			}
			return null;
		}
	}
}
