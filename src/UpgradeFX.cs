/*
 * Plays an upgrade effect. Emit turns each emitter on for one frame after its matching delay, then
 * hands the object to Recycling after killTime seconds.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UpgradeFX : UnityEngine.MonoBehaviour
{
	public UnityEngine.ParticleEmitter[] emiters;
	public float[] delays;
	public Recycling rec;
	public float killTime;

	public UpgradeFX()
	{
		this.killTime = 2;
	}
	public virtual void Awake()
	{
		this.rec = GetComponent("Recycling") as Recycling;
	}
	public virtual void Emit()
	{
		int i = 0;
		for (; i < this.emiters.Length; i++)
		{
			// delays is read by the same index, so it needs at least as many entries as emiters.
			StartCoroutine(DelayedEmit(emiters[i],delays[i]));
		}
		StartCoroutine(KillMe());
	}

	public virtual System.Collections.IEnumerator KillMe()
	{
		yield return new UnityEngine.WaitForSeconds(this.killTime);
		this.rec.Destroy();
	}
	public virtual System.Collections.IEnumerator DelayedEmit(UnityEngine.ParticleEmitter e, float delay)
	{
		yield return new UnityEngine.WaitForSeconds(delay);
		e.emit = true;
		yield return new UnityEngine.WaitForEndOfFrame();
		e.emit = false;
	}
}
