/*
 * Keeps one indicator object at the centre of the forced target plus its offset. It is created on
 * demand and destroyed when there is no target or the target is on layer 0.
 */
using UnityEngine;

public class ObstackleIndicator : MonoBehaviour {
	public GameObject indicator;
	private GameObject indicatorInstance;

	public void Update() {
		if (!ForceTarget.forcedTarget || ForceTarget.forcedTarget.gameObject.layer == 0) {
			if (indicatorInstance) Destroy(indicatorInstance);
		} else {
			Vector3 position = Geometry.GetCenter(ForceTarget.forcedTarget.gameObject) + ForceTarget.indicatorOffset;
			if (!indicatorInstance) indicatorInstance = (GameObject)Instantiate(indicator, position, Quaternion.identity);
			else if (indicatorInstance.transform.position == position) return;
			indicatorInstance.transform.position = position;
		}
	}
}
