using UnityEngine;
using Calretro.Game.Gui;
using Calretro.Game.Units.Boxs;

namespace Calretro.Game.Units.Player
{
	/// <summary>The guy's jetpack: each jump in the air burns one point of fuel; it is gone when the fuel is.</summary>
	public class JetManager : MonoBehaviour
	{
		int _fuelCount;
		Guy guy;

		public void Awake()
		{
			guy = GetComponentInParent<Guy>();
		}

		public BoxJetPack GetJet
		{
			set
			{
				gameObject.SetActive(true);
				fuelCount = value.fuelCount;
			}
		}

		public int fuelCount
		{
			get { return _fuelCount; }
			set
			{
				_fuelCount = Mathf.Max(0, value);
				if (GUIManager.instance != null)
				{
					GUIManager.instance.SetFuelCount(guy, _fuelCount);
				}
				if (_fuelCount == 0)
				{
					gameObject.SetActive(false);
				}
			}
		}

		/// <summary>Burns a point of fuel for a jump in the air; false when there is none.</summary>
		public bool Fly()
		{
			if (!gameObject.activeSelf || _fuelCount < 1)
			{
				return false;
			}
			fuelCount--;
			return true;
		}
	}
}
