/*
 * Destroys the whole root object on the first collision or trigger contact. If detachChildren is
 * set, this object's children are released first so they outlive it.
 */
using UnityEngine;

public class DestroyOnCollision : MonoBehaviour {
	public bool detachChildren;

	public void OnCollisionEnter() {
		if (detachChildren) transform.DetachChildren();
		Destroy(transform.root.gameObject);
	}

	public void OnTriggerEnter() {
		if (detachChildren) transform.DetachChildren();
		Destroy(transform.root.gameObject);
	}
}
