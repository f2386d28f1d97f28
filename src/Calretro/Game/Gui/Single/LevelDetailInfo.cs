/*
 * Fills a level's detail panel from MapManager data. Awake finds the "completed" marker and the
 * optional gun and blueprint children. If a level named levelName exists, Start shows the
 * completed marker, the collected-gun state and the blueprint count, and enables nextLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using Calretro.Game.Singleton;
using Calretro.Game.SaveDatas.Map;
using Calretro.Game.SaveDatas.Map.Xml;

namespace Calretro.Game.Gui.Single
{
	public class LevelDetailInfo : MonoBehaviour 
	{
		public int allBluepirntsCount = 5;
		public string levelName = null;
		public Button nextLevel;
		GameObject completed;
		Text blueprintCount;
		GameObject collectedGun, collectedGunOff, collectedGunOn;

		public void Awake()
		{
			completed = this.transform.FindChild ("completed").gameObject;
			
			Transform check = this.transform.FindChild ("coll_gun");
			if (check != null) {
				collectedGun = check.gameObject;
				collectedGunOff = check.FindChild ("gun_off").gameObject;
				collectedGunOn = check.FindChild ("gun_on").gameObject;
			}
			check = this.transform.FindChild ("coll_prints");
			if (check != null) {
				blueprintCount = check.FindChild("print_count").GetComponent<Text>();
			}
		}

		public void Start()
		{
			Level level = MapManager.instance.GetLevel (this.levelName);
			// With no level found nothing is changed, so the panel keeps its scene defaults.
			if (level != null) {
				completed.SetActive (true);
				if (collectedGun != null) {
					collectedGun.SetActive(true);
					if (level.weapon!=null) {
						collectedGunOn.SetActive(true);
						collectedGunOff.SetActive(false);
					} else {
						collectedGunOn.SetActive(false);
						collectedGunOff.SetActive(true);
					}
				}
				if (level.blueprint!=null && blueprintCount != null) {
					blueprintCount.transform.parent.gameObject.SetActive(true);
					// Shows collected against the fixed total, for example "3 / 5" with the
					// default allBluepirntsCount.
					blueprintCount.text = string.Format("{0} / {1}",level.blueprint.collected,this.allBluepirntsCount);
				}

				if (nextLevel!=null) {
					nextLevel.interactable = true;
				}
			}
		}
	}
}
