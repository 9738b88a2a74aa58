/*
 * Placing strategy that shows placeCursor on the main camera's CustomCursor while placing. It
 * lifts the point by the prefab's own y position, and stop sets a new default CursorInfo.
 */
using UnityEngine;

public class PointerPlacing : ObjectPlacing {
	public CursorInfo placeCursor;

	public override Vector3 place(Vector3 point, GameObject prefab) {
		CustomCursor customCursor = (CustomCursor)Camera.main.GetComponent(typeof(CustomCursor));
		customCursor.cursor = placeCursor;
		// A prefab authored at y 0.5 is placed 0.5 above the hit point.
		point.y = point.y + prefab.transform.position.y;
		return point;
	}

	public override void stop() {
		CustomCursor customCursor = (CustomCursor)Camera.main.GetComponent(typeof(CustomCursor));
		customCursor.cursor = new CursorInfo();
	}
}
