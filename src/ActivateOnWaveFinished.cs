/*
 * Toggles the active state of each child once per threshold in waves that the finished wave number
 * has reached, and then has every Defender's Targeting mark the path in range; Start runs it for
 * wave 0 before subscribing.
 */
using UnityEngine;

using System;

[Serializable]
public class ActivateOnWaveFinished : MonoBehaviour
{
	public int[] waves;
	private int iterator=0;
	
	public void Start()
	{
		OnWaveFinished(0);
		AttackerSpawner.instance.AddWaveFinishedListener(OnWaveFinished);
	}
	
	public void OnWaveFinished(int wave)
	{
		var triggered = false;
		// The index persists across calls, so each threshold fires exactly once, in array order.
		while(iterator<waves.Length && wave>=waves[iterator])
		{
			triggered = true;
			foreach(Transform ch in transform)
				ch.gameObject.active=!ch.gameObject.active;
			iterator++;
		}
		
		if (!triggered)
			return;
		
		// Mark path as in-range
		foreach(GameObject tgo in GameObject.FindGameObjectsWithTag("Defender"))
		{
			var targeting=tgo.GetComponent<Targeting>();
			if(!targeting) {
				continue;
			}
			targeting.MarkPathInRange();
		}
	}
}
