using UnityEngine;
using System.Collections;

[System.Serializable]
public class GunBonus : Bonus {
	public GameObject prefab;
	public ObjectPlacing placing;

	/// <summary>
	/// Yields "cancel" when nothing was placed, then null; callers can read the first value to tell
	/// a cancel from a placement.
	/// </summary>
	public override IEnumerator apply() {
		bool placed = false;
		System.Action behaviour = delegate {
			// Escape marks the event used, so the check below drops out before any raycast or
			// placement.
			if (Event.current.keyCode == KeyCode.Escape) Event.current.Use();
			if (Event.current.type == EventType.Used) return;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (!FlatTerrain.activeTerrain().collider.Raycast(ray, out hit, Mathf.Infinity)) return;
			Vector3 position = placing.place(hit.point, prefab);
			// The ghost position is updated on every event, but a gun is only created on a mouse
			// press.
			if (Event.current.type != EventType.MouseDown) return;
			Event.current.Use();
			Object.Instantiate(prefab, position, prefab.transform.rotation);
			placed = true;
		};
		// The behaviour runs on each GUI event until a gun is placed or Escape is pressed. The
		// placement cursor is reset before the result is yielded, whether or not a gun was
		// placed.
		Widget widget = Widget.Create(self => behaviour());
		while (!placed && !Input.GetKeyDown(KeyCode.Escape)) yield return null;
		Object.Destroy(widget);
		placing.stop();
		if (!placed) yield return "cancel";
		yield return null;
	}
}
