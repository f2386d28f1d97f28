/*
 * Singleton that loads the mode document in Start and exposes the knife, grenade and kill-to-win
 * settings for its match type. The getters need Start to have run first.
 */
namespace Calretro.Game.Units.Player
{
	using UnityEngine;
	using Game;
	using Game.Inputs;
	using Game.Unit;
	using Game.Gui;
	using Game.Singleton;
	using Game.Gui.Multiplayer.ModeOptions;
	using Game.Gui.Multiplayer.ModeOptions.XML;

	public class UnlockKnifeAndGrenade : SingleTemp<UnlockKnifeAndGrenade>
	{
		public MatchTypes type;

		Modesdoc doc;
		Mode mode;

		public int killToWin {get{return mode.bestOff;}}

		public bool isKnife {get{return mode.knife;}}
		public bool isGrenade {get{return mode.grenade;}}

		public void Start()
		{
			doc = Modesdoc.Load();
			mode = doc.GetMode(type);
		}
	}
}
