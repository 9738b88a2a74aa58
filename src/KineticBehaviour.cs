/*
 * Moves and spins the object in world space each frame from its velocity and acceleration fields.
 * Other components, such as RicochetBehaviour, rewrite these fields while it runs.
 */
using System;
using UnityEngine;

[System.Serializable]

public class KineticBehaviour : UnityEngine.MonoBehaviour
{
	public UnityEngine.Vector3 velocity;
	public UnityEngine.Vector3 acceleration;
	public UnityEngine.Vector3 angularVelocity;
	public UnityEngine.Vector3 angularAcceleration;
	UnityEngine.Transform myTransform;
	float accCoef;

	public KineticBehaviour()
	{
		this.accCoef = 1 / 2f;
	}
	public virtual void Update()
	{
		float deltaTime = Time.deltaTime;
		if (acceleration != UnityEngine.Vector3.zero)
		{
			// The first frame with acceleration adds only half of it, after which accCoef stays at
			// 1. With acceleration 10 and deltaTime 0.02, velocity gains 0.1 once, then 0.2 per
			// frame.
			this.velocity += acceleration * deltaTime * accCoef;
			this.accCoef = 1f;
		}
		if (velocity != UnityEngine.Vector3.zero)
		{
			this.myTransform.Translate(velocity * deltaTime, UnityEngine.Space.World);
		}
		if (angularVelocity != UnityEngine.Vector3.zero)
		{
			// Angular velocity is in radians per second and Rotate takes degrees.
			this.myTransform.Rotate((angularVelocity * deltaTime) * Mathf.Rad2Deg, UnityEngine.Space.World);
		}
		if (angularAcceleration != UnityEngine.Vector3.zero)
		{
			this.angularVelocity += angularAcceleration * deltaTime;
		}
	}
	public virtual void Awake()
	{
		this.myTransform = this.transform;
	}
}
