/*
 * Charge-based trap. Targeting reports attackers in range, which enables the component for one
 * Update. Once reloadTime has passed, it blows: it damages everything in explosionRange and uses
 * one charge, and the last charge destroys the object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FlameThrower : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform fire;
	public float explosionRange;
	public float currentWaveFactor;
	public UnityEngine.LayerMask targetLayer;
	
	Properties props;
	System.Collections.Generic.ICollection<UnityEngine.Transform> targets;

	
	public UnityEngine.Transform[] charges;
	[UnityEngine.SerializeField]
	[UnityEngine.HideInInspector]
	int count;
	float lastBlow;
	public FlameThrower()
	{
		this.explosionRange = 3;
		this.currentWaveFactor = 1.5f;
	}
	
	public virtual void Awake()
	{
		props = (Properties)GetComponent(typeof(Properties));
		GetComponent<Targeting>().AddRangeListener(this.OnTargetsInRange);
	}
	public virtual void OnTargetsInRange(System.Collections.Generic.ICollection<UnityEngine.Transform> inRange)
	{
		this.targets = inRange;
		this.enabled = true;
	}
	public virtual void Update()
	{		
		// Disabling first means Update runs only after a range notification; one that arrives
		// during reload is dropped until the next.
		this.enabled = false;
		if ((this.targets == null || this.targets.Count == 0) || !(Time.time - lastBlow >= props.reloadTime))
			return;
		this.blow();
	}
	public virtual void blow()
	{
		if (this.audio)
		{
			this.SendMessage("OnPlaySound");
			this.audio.Play();
		}
		System.Collections.Generic.List<UnityEngine.GameObject> targets = new System.Collections.Generic.List<UnityEngine.GameObject>(Geometry.OverlapSphere(this.transform.position, this.explosionRange, this.targetLayer.value));
		// With nobody in explosionRange, it returns before reload time or charges are touched.
		if (targets.Count == 0)
			return;
		if (this.fire)
		{
			Recycling.Instantiate(this.fire, this.transform.position, UnityEngine.Quaternion.identity);
		}
		float myDamage = props.getDamage();
		// With several targets, each takes half damage and the closest, kept in slot 0, takes
		// another half. At damage 40 with three targets, the others take 20 and the closest 40.
		if (targets.Count > 1)
		{
			myDamage *= 0.5f;
			float closestDistance = 0;
			bool initialized = false;
			for (int i = 0; i < targets.Count; i++)
			{
				UnityEngine.GameObject a = targets[i];
				a.SendMessage("applyPierce", new DamageInfo(myDamage, this.transform.position), UnityEngine.SendMessageOptions.DontRequireReceiver);
				float distance = UnityEngine.Vector3.SqrMagnitude(a.transform.position
								 - this.transform.position);
				if (!initialized || distance < closestDistance)
				{
					targets[0] = a;
					closestDistance = distance;
					initialized = true;
				}
			}
		}
		targets[0].SendMessage("applyPierce", new DamageInfo(myDamage, this.transform.position), UnityEngine.SendMessageOptions.DontRequireReceiver);
		this.lastBlow = Time.time;
		// Three charges give three blows: charges[0] and charges[1] are destroyed, then the
		// object. An empty array destroys it on the first blow.
		if (charges.Length - 1 > count)
		{
			UnityEngine.Object.Destroy(charges[count++].gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
	public virtual void Dispose()
	{
		this.blow();
		UnityEngine.Object.Destroy(gameObject);
	}
	
}
