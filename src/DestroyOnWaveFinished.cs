/*
 * Destroys its object after waveCount more waves have finished. It counts through the spawner's
 * wave-finished listener and unregisters when destroyed.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DestroyOnWaveFinished : UnityEngine.MonoBehaviour
{
	public int waveCount;
	
	public DestroyOnWaveFinished()
	{
		this.waveCount = 1;
	}
	public virtual void Start()
	{
		AttackerSpawner.instance.AddWaveFinishedListener(waveFinished);
	}
	public virtual void waveFinished(int number )
	{
		// Only reaching exactly zero destroys, so a count that starts at zero or below never does.
		if ((--this.waveCount) == 0)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
	public virtual void OnDestroy()
	{		
		if (AttackerSpawner.instance)
			AttackerSpawner.instance.RemoveWaveFinishedListener(waveFinished);
	}
}
