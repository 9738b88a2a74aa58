/*
 * Base placing strategy: place returns the hit point unchanged and stop does nothing. Subclasses
 * override both.
 */
using UnityEngine;

public class ObjectPlacing : ScriptableObject {
	public virtual Vector3 place(Vector3 point, GameObject prefab) {
		return point;
	}

	public virtual void stop() {
	}
}
