/*
 * Destroys the projectile's root on entering a non-trigger collider outside the Defenders layer.
 */
using UnityEngine;

public class PierceAndDestroy : MonoBehaviour {
	public int pierceCount = 2;

	public void OnTriggerEnter(Collider other) {
		if (other.isTrigger || other.gameObject.layer == LayerMask.NameToLayer("Defenders")) return;
		if (other.gameObject.tag == "Attacker") {
			// Attackers use up pierceCount: with 2, the first attacker leaves 1 and passes, and
			// the second destroys it.
			if (--pierceCount != 0) return;
		}
		Destroy(transform.root.gameObject);
	}
}
