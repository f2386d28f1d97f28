using System.Collections.Generic;
using UnityEngine;
using Calretro.Game.ContainerMulti;
using Calretro.Game.Inputs;
using Calretro.Game.Singleton;

namespace Calretro.Game.Gui.Multiplayer
{
	/// <summary>
	/// The players' choosers (its UIPlayerChoose children): a control that presses jump takes a free chooser,
	/// a character one player takes the others cannot, and when every active player is done the countdown
	/// hands the choices to ContainerMulitPlayer.
	/// </summary>
	public class UIPlayersManager : MonoBehaviour
	{
		public int minPlayers = 2;
		public Countdown countdown;

		LinkedList<UIPlayerChoose> choosers;
		List<PropertyControl> taken = new List<PropertyControl>();

		public void Awake()
		{
			choosers = new LinkedList<UIPlayerChoose>(Utils.ToList<UIPlayerChoose>(transform));
		}

		public void Update()
		{
			InputControl input = SingleDontDestroy<InputControl>.instance;
			List<PropertyControl> controls = new List<PropertyControl>(input.keyboardAll);
			controls.Insert(0, input.joypad);
			foreach (PropertyControl control in controls)
			{
				if (!taken.Contains(control) && control.IsJumpPressDown)
				{
					UIPlayerChoose free = FirstFree();
					if (free != null)
					{
						taken.Add(control);
						free.SetActive(new MultiPlayerControl(control));
					}
				}
			}

			int active = 0;
			bool done = true;
			foreach (UIPlayerChoose c in choosers)
			{
				if (c.isActive)
				{
					active++;
					done &= c.isDone;
				}
			}
			if (active >= minPlayers && done)
			{
				if (countdown == null)
				{
					OnChoosingDone();
				}
				else if (!countdown.isActive)
				{
					countdown.StartCountdown(OnChoosingDone);
				}
			}
			else if (countdown != null && countdown.isActive)
			{
				countdown.StopCountdown();
			}
		}

		UIPlayerChoose FirstFree()
		{
			foreach (UIPlayerChoose c in choosers)
			{
				if (c.multiControl == null)
				{
					return c;
				}
			}
			return null;
		}

		void OnChoosingDone()
		{
			enabled = false;
			SingleDontDestroy<ContainerMulitPlayer>.instance.Add(choosers);
		}

		public void OnPlayerSelected(ChoosePlayerUnit unit)
		{
			foreach (UIPlayerChoose c in choosers)
			{
				c.OnAnotherPlayerChoose(unit);
			}
		}

		public void OnPlayerUnSelected(ChoosePlayerUnit unit)
		{
			foreach (UIPlayerChoose c in choosers)
			{
				c.OnPlayerUnChoose(unit);
			}
		}

		/// <summary>The chooser gave its control back: the controls still taken are those of the others.</summary>
		public void OnPlayerDeactivate(UIPlayerChoose chooser)
		{
			taken.Clear();
			foreach (UIPlayerChoose c in choosers)
			{
				if (c.multiControl != null)
				{
					taken.Add(c.multiControl.propertyControl);
				}
			}
		}
	}
}
