/*
 * Enables the Continue button only when a SaveDatasManager exists and reports a save point; a
 * click asks that manager to load the continue.
 */
using UnityEngine;

using Calretro.Game.Singleton;
using Calretro.Game.SaveDatas;

public class UIContinueSavePoint : MonoBehaviour {
	public void Start()
	{
		if (null != SingleDontDestroy<SaveDatasManager>.instance && SingleDontDestroy<SaveDatasManager>.instance.isSavePoint)
		{
			// The button is only ever enabled here, never disabled, so otherwise it keeps its
			// scene setting.
			GetComponent<UnityEngine.UI.Button>().interactable = true;
		}
	}

	public void OnContinue()
	{
		if (null != SingleDontDestroy<SaveDatasManager>.instance)
		{
			SingleDontDestroy<SaveDatasManager>.instance.OnLoadContinue();
		}
	}
}
