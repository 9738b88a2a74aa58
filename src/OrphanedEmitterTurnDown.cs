/*
 * Once the emitter loses its parent, it stops emitting and is destroyed after maxEnergy seconds,
 * letting particles already out finish.
 */
using System;
using UnityEngine;

[System.Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.ParticleEmitter))]

public class OrphanedEmitterTurnDown : UnityEngine.MonoBehaviour
{
	public OrphanedEmitterTurnDown()
	{
	}
	public virtual void Update()
	{
		if (transform.parent == null && particleEmitter.emit)
		{
			particleEmitter.emit = false;
			UnityEngine.Object.Destroy(this.gameObject, particleEmitter.maxEnergy);
		}
	}
}
