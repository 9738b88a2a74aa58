/*
 * Slows the first Movement it hits, then zeroes its strength and recycles itself. OnEnable
 * restores the strength saved in Awake, so recycled copies work again.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GlueBehaviour : UnityEngine.MonoBehaviour
{
	public double strength;
	public double timeout;
	double originalStrength;

	public GlueBehaviour()
	{
	}
	public virtual void Awake()
	{
		originalStrength = this.strength;
	}
	

	public virtual void OnHit(UnityEngine.Transform other)
	{
		Movement movement = other.GetComponent<Movement>();
		if (!movement)
			return;
		// Zero strength means the glue is spent or unset, so later hits are ignored.
		if (strength == 0)
			return;
		movement.startSlowdownEffect((float)this.timeout, (float)this.strength);
		this.strength = 0f;
		gameObject.GetComponent<Recycling>().Destroy();
	}
	public virtual void OnEnable()
	{
		strength = originalStrength;
	}
}
