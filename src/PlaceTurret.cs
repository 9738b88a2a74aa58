/*
 * Holds the turret prefab to place. While alive, it registers itself as both the static and the
 * interface singleton, and clears both when destroyed.
 */
using UnityEngine;

public class PlaceTurret : PlaceTurretInterface {
	public AudioClip placeSfx;
	private Vector3 ghostOffset;
	[System.NonSerialized]
	public Transform prefab;
	public static PlaceTurret instance;

	public override void setPrefab(Transform p) {
		prefab = p;
	}

	public void Awake() {
		instance = this;
		PlaceTurretInterface.Instance = this;
	}

	public void OnDestroy() {
		instance = null;
		PlaceTurretInterface.Instance = null;
	}
}
