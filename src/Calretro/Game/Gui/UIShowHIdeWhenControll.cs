using UnityEngine;
using UnityEngine.UI;
using Calretro.Game.SaveDatas.Map.Xml;
using Calretro.Game.Singleton;
using Calretro.Game.Inputs.MusicSound;
using Calretro.Game.ControlPad;

namespace Calretro.Game.Gui
{
	public class UIShowHIdeWhenControll : MonoBehaviour 
	{
		Image img;
		GameObject ico;
		Button button;
		float time = 0;

		public void Start()
		{
			img = GetComponent<Image> ();
			button = GetComponent<Button> ();
			ico = this.transform.FindChild ("ico").gameObject;
		}

		public void Update()
		{
			// Rechecked once a second. Time.time is scaled, so the check does not rerun while
			// timeScale is 0.
			if (Time.time > time) {
				time = Time.time + 1f;
				// Shown when the preference forces it or controllsCount is below 1.
				// ControlPadManager.instance must exist.
				if ((Preferency.instance != null && Preferency.instance.vcontrolAlwayShow) || ControlPadManager.instance.controllsCount<1) {
					img.enabled = true;
					ico.SetActive(true);
					button.enabled = true;
				} else {
					img.enabled = false;
					ico.SetActive(false);
					button.enabled = false;
				}
			}
		}
	}
}
