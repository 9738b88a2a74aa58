/*
 * When enabled, keeps the object active only if the named preference equals 1.
 */
using UnityEngine;

public class EnableWithPrefs : MonoBehaviour {
	
	public string propertyName;
	
	void OnEnable() {
		gameObject.SetActiveRecursively((PlayerPrefs.GetInt(propertyName) == 1));
	}
}
