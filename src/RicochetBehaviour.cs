/*
 * Bounces a projectile from target to target. Each hit uses one of maxTargets hits. It then turns
 * toward the nearest targetLayer object within nextTargetRange, other than the last two it hit,
 * keeps its speed, and schedules a simulated hit at the travel time. With no next target or no
 * hits left, it recycles.
 */
using System;
using UnityEngine;

[System.Serializable]
[UnityEngine.RequireComponent(typeof(KineticBehaviour))]

public class RicochetBehaviour : UnityEngine.MonoBehaviour
{
	public int maxTargets;
	public double nextTargetRange;
	public UnityEngine.LayerMask targetLayer;
	public UnityEngine.AudioClip[] clips;
	public float sfxVolume;
	UnityEngine.Transform lastHit;
	KineticBehaviour kinetic;
	ProjectileBehaviour projectile;
	int hits;

	public RicochetBehaviour()
	{
		this.maxTargets = 3;
		this.nextTargetRange = 5f;
		this.sfxVolume = 1f;
	}
	public virtual void Reset()
	{
		this.targetLayer = (1 << UnityEngine.LayerMask.NameToLayer("Attackers"));
	}
	public virtual void OnHit(UnityEngine.Transform other)
	{
		// Hitting the same target twice ends the ricochet at once, because hits drops below zero.
		if (lastHit == other)
			this.hits = 0;
		// With maxTargets 3, the first two hits leave 2 and 1, and the third reaches 0 and
		// recycles.
		if ((--this.hits) <= 0)
			gameObject.GetComponent<Recycling>().Destroy();
		else
		{
			// lastHit still holds the previous target here, so the search skips both it and the
			// one just hit.
			this.findNextTarget(other);
			this.lastHit = other;
		}
	}
	public virtual float estimate(UnityEngine.Vector3 target)
	{
		return UnityEngine.Vector3.SqrMagnitude(target - this.transform.position);
	}
	public virtual void findNextTarget(UnityEngine.Transform exclude)
	{
		System.Collections.Generic.IEnumerable<UnityEngine.GameObject> inRange = Geometry.OverlapSphere(this.transform.position, (float)this.nextTargetRange, this.targetLayer);
		UnityEngine.Transform nextTarget = null;
		foreach (UnityEngine.GameObject a in inRange)
		{
			if (a.transform == exclude || a.transform == this.lastHit)
				continue;
			float e = this.estimate(a.transform.position);
			// Squared distance is enough for comparing; only a strictly nearer object replaces the
			// current pick, so ties keep the first found.
			if (!nextTarget || !(e >= this.estimate(nextTarget.position)))
			{
				nextTarget = a.transform;
			}
		}
		if (!nextTarget)
		{
			gameObject.GetComponent<Recycling>().Destroy();
			return;
		}
		if (this.clips != null && this.clips.Length > 0)
		{
			UnityEngine.AudioClip clip = this.clips[UnityEngine.Random.Range(0, this.clips.Length)];
			AudioManager.PlayClipAtPoint(clip, this.transform.position, this.sfxVolume);
		}
		UnityEngine.Vector3 center = Geometry.GetCenter(nextTarget.gameObject);
		this.transform.root.LookAt(center);
		// Start fetches the components if needed and resets the spin to 20 and 15 radians per
		// second about the right and forward axes.
		this.Start();
		this.kinetic.velocity = this.transform.forward * this.kinetic.velocity.magnitude;
		// The delay is distance over speed: 6 units at speed 30 gives a simulated hit after 0.2
		// seconds.
		projectile.StartCoroutine(projectile.simulateCollision(UnityEngine.Vector3.Distance(transform.position,center)/this.kinetic.velocity.magnitude, nextTarget));
	}
	public virtual void Start()
	{
		if (!this.kinetic)
			this.kinetic = (KineticBehaviour)GetComponent(typeof(KineticBehaviour));
		if (!this.projectile)
			this.projectile = (ProjectileBehaviour)GetComponent(typeof(ProjectileBehaviour));
		this.kinetic.angularVelocity = this.transform.right * 20 + this.transform.forward * 15;
	}
	public virtual void OnDrawGizmosSelected()
	{
		UnityEngine.Gizmos.DrawWireSphere(this.transform.position, (float)this.nextTargetRange);
	}
	public virtual void OnEnable()
	{
		// The hit budget and the last target are restored on every enable, so recycled projectiles start fresh.
		hits = maxTargets;
		lastHit = null;
	}
}
