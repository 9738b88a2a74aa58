/*
 * Finds the StarsInfo panel in Awake; each tap brings it in, activates it and places it at z -20.
 */
using UnityEngine;

public class StarsInfoControl : MonoBehaviour {
	UIPanel panel;	
	
	public virtual void Awake() {
		panel = GameObject.Find("StarsInfo").transform.GetComponent<UIPanel>();
	}

	public virtual void OnTap () {
		panel.BringIn();
		panel.gameObject.SetActiveRecursively(true);
		panel.transform.position = new Vector3(0, 0, -20);
	}
}
