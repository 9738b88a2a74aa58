/*
 * Gives the toggle button a pressed look: a press moves Locked, Available or Bought to its Active
 * variant, and a tap, release or release-off moves it back. Any other state name is left
 * unchanged.
 */
using UnityEngine;

public class UpgradeStateButton : MonoBehaviour {
	private UIStateToggleBtn btn;
	
	private void Awake() {
		btn = transform.GetComponent<UIStateToggleBtn>();
			
		btn.AddInputDelegate(OnInput);
	}
	
	private void OnInput(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			var sn = btn.StateName;
			
			if (sn == "Locked") {
				btn.SetToggleState("LockedActive");
			} else if (sn == "Available") {
				btn.SetToggleState("AvailableActive");
			} else if (sn == "Bought") {
				btn.SetToggleState("BoughtActive");
			}
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) {
			var sn = btn.StateName;
			
			if (sn == "LockedActive") {
				btn.SetToggleState("Locked");
			} else if (sn == "AvailableActive") {
				btn.SetToggleState("Available");
			} else if (sn == "BoughtActive") {
				btn.SetToggleState("Bought");
			}
		}
	}
}
