/*
 * Empty virtual hooks that powerups override for their activation lifecycle.
 */
using UnityEngine;

[System.Serializable]
public class PowerupBase {
	public virtual void Reapply() { }

	public virtual void Activate() { }

	public virtual void Update() { }

	public virtual void Deactivate() { }
}
