/*
 * Holds the projectile's damage and applies it on OnHit to targets in targetLayer.
 * simulateCollision fakes a hit after a delay, or recycles the projectile if the target is gone.
 */
using System;
using UnityEngine;

[System.Serializable]

public class ProjectileBehaviour : UnityEngine.MonoBehaviour
{
	public UnityEngine.LayerMask targetLayer;
	DamageInfo damage;

	public ProjectileBehaviour()
	{
	}
	public virtual void setDamage(DamageInfo dmg)
	{
		this.damage = dmg;
	}
	public virtual System.Collections.IEnumerator simulateCollision(float delay, UnityEngine.Transform other)
	{
		yield return new UnityEngine.WaitForSeconds(delay);
		if (other)
		{
			this.SendMessage("OnHit", other);
		}
		else
		{
			GetComponent<Recycling>().Destroy();
		}
	}

	public virtual void OnHit(UnityEngine.Transform t)
	{
		// Layer test: a target on layer 8 has bit 256, which must be set in the mask.
		if ((1 << (t.gameObject.layer) & this.targetLayer.value) != 0)
		{
			this.damage.point = this.transform.position;
			t.SendMessage("applyPierce", this.damage, UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}
}
