/*
 * Turns the body toward the centre of the target collider's bounds each frame and redirects its
 * velocity there at the same speed. A missing or disabled collider stops the steering.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ProjectileGuidanceSystem : UnityEngine.MonoBehaviour
{
	[UnityEngine.HideInInspector]
	public UnityEngine.Collider target;

	public ProjectileGuidanceSystem()
	{
	}

	public virtual void Update()
	{
		if ((this.target == null
					 || this.target.enabled == false))
			return;
		this.transform.LookAt(target.bounds.center);
		this.rigidbody.velocity = this.transform.forward * rigidbody.velocity.magnitude;
	}
}
