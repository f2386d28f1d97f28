using UnityEngine;
using Calretro.Game.ContainerMulti;
using Calretro.Game.Gui.MultiScene.Winner;
using Calretro.Game.Singleton;
using Calretro.Game.Units.Player;

namespace Calretro.Game.Gui.MultiScene
{
	/// <summary>
	/// The HUD of a match, and its referee: one GUIMPlayer a player slot, by playerId; it counts the deaths and kills
	/// of the match's guys, and at the mode's kills to win shows the winner screen.
	/// </summary>
	public class GUIMPManager : SingleTemp<GUIMPManager>
	{
		GUIMPlayer[] mPlayers;

		public override void Awake()
		{
			base.Awake();
			mPlayers = GetComponentsInChildren<GUIMPlayer>(true);
			System.Array.Sort(mPlayers, (a, b) => a.playerId.CompareTo(b.playerId));
		}

		public void Start()
		{
			foreach (GUIMPlayer mp in mPlayers)
			{
				mp.gameObject.SetActive(ContainerMulitPlayer.instance != null && ContainerMulitPlayer.instance.IsPlayer(mp.playerId));
			}
		}

		public Animator FideStart(string name)
		{
			return transform.FindChild(name).GetComponent<Animator>();
		}

		/// <summary>A guy of the match died: his death, and a kill for the guy who killed him.</summary>
		public void OnGuyDie(Guy guy)
		{
			mPlayers[guy.mgMultiContainer.playerNumber].deathCounter++;
			if (guy.lastAttacker == null || guy.lastAttacker.mgMultiContainer == null)
			{
				return;
			}
			GUIMPlayer killer = mPlayers[guy.lastAttacker.mgMultiContainer.playerNumber];
			killer.killsCounter++;
			if (killer.killsCounter == UnlockKnifeAndGrenade.instance.killToWin)
			{
				FindObjectOfType<GUIMPWinner>().OnShow(mPlayers);
			}
		}
	}
}
