/*
 * Turret entry button. Start points its UIBtnChangePanel's tap at OnTap and caches the TowerInfo
 * panel in a static shared by all such buttons. Tapping an unlocked entry opens that panel and
 * fills it from this object's name; a locked entry opens the UpgradeLocked panel, looked up the
 * first time it is needed.
 */
using UnityEngine;
using System;

public class TurretDetailsButton : MonoBehaviour {
	public bool unlocked;
	[NonSerialized]
	private static UIPanel panel;
	[NonSerialized]
	private static UIPanel dialogPanel;
	public TurretDetailsButton()
	{
		this.unlocked = true;
	}
	
	public virtual void Start () {
		UIBtnChangePanel btn = transform.GetComponent(typeof(UIBtnChangePanel)) as UIBtnChangePanel;
		btn.scriptWithMethodToInvoke = this;
		btn.methodToInvoke = "OnTap";
		if (dialogPanel == null)
			dialogPanel = GameObject.Find("TowerInfo").GetComponent(typeof(UIPanel)) as UIPanel;
	}
		
	public virtual void OnDestroy() {
		// Destroying any one button clears both shared panels, so the next Start or locked tap
		// searches the scene again.
		panel = null;
		dialogPanel = null;
	}

	public virtual void OnTap() {
		// This object's name must be a turret id known to TurretDetailsDialog, or DisplayData
		// throws.
		if (unlocked) {
			dialogPanel.BringIn();
			dialogPanel.gameObject.SetActiveRecursively(true);
			dialogPanel.transform.position = new Vector3(0, 0, -20);
			(dialogPanel.transform.GetComponent(typeof(TurretDetailsDialog)) as TurretDetailsDialog).DisplayData(this.name);
		} else {
			if (panel == null)
				panel = GameObject.Find("UpgradeLocked").GetComponent(typeof(UIPanel)) as UIPanel;
			panel.BringIn();
			panel.gameObject.SetActiveRecursively(true);	
			panel.transform.position = new Vector3(0, 0, -20);
		}
	}
}
