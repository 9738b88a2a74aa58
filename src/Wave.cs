/*
 * Enumerating a wave as a coroutine waits (delay + spawner gap)/0.8 seconds per item and spawns
 * it, stopping at the first failed spawn. After each spawn it waits radius/maxSpeed/0.8 seconds,
 * the time the unit needs to travel its own radius.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class WaveItem
{
	public float delay=0;
	public Movement attacker;
}

[Serializable]
public class Wave : IEnumerable
{
	public float additionalWaveDelay = 0;
	public WaveItem[] items;
	
	public virtual IEnumerator GetEnumerator ()
	{
		for(int x=0;x<items.Length;x++)
		{
			yield return new WaitForSeconds((items[x].delay+AttackerSpawner.instance.gap)/0.8f);
			if(!AttackerSpawner.instance.spawn(items[x].attacker))
				break;
			yield return new WaitForSeconds((float)(items[x].attacker.GetComponent<Geometry>().radius/items[x].attacker.maxSpeed/0.8f));
		}
	}
}
