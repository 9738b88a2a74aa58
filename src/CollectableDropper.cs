/*
 * On its object's death, rolls for collectables: each success spawns a random item that has not
 * yet dropped above the collider and lowers the odds by one. Each prefab that dropped then plays
 * its pickup sound.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(DamageReceiver))]
public class CollectableDropper : MonoBehaviour
{
	public float probability;

	public Collectable[] items;
	public CollectableDropper()
	{
		probability = 0.001f;
	}

	public virtual void OnKilled(DamageReceiver dr, DamageInfo dmg)
	{
		GameObject[] array;
		// Once all waves are done and spawning has stopped, the last remaining attacker drops
		// nothing.
		if (AttackerSpawner.instance.RemainingWaves() <= 0 && !AttackerSpawner.instance.IsSpawning())
		{
			array = GameObject.FindGameObjectsWithTag("Attacker");
			if (array.Length == 0 || (array.Length == 1 && array[0] == gameObject))
			{
				return;
			}
		}
		float chance = probability * dmg.powerUpLuck;
		UnityScript.Lang.Array pool = new UnityScript.Lang.Array((System.Collections.IEnumerable)items);
		UnityScript.Lang.Array dropped = new UnityScript.Lang.Array();
		Collectable collectable = null;
		Collectable drop;
		Vector3 dropPoint;
		Component instance;
		System.Collections.IEnumerator enumerator;
		System.Collections.IEnumerator itemEnumerator = items.GetEnumerator();
		while (itemEnumerator.MoveNext())
		{
			object current = itemEnumerator.Current;
			if (!(current is Collectable))
			{
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Collectable));
			}
			collectable = (Collectable)current;
			// The counts on the prefabs are reset so they count only this kill's drops.
			collectable.soundStackCount = 0;
		}
		// Random.value lies in 0..1, so a chance of 2.5 drops twice for certain and a third time
		// at 50%; once chance falls below zero the loop stops.
		while (!(UnityEngine.Random.value > chance) && pool.length > 0)
		{
			drop = pool[UnityEngine.Random.Range(0, pool.length)] as Collectable;
			// The drop point is the top centre of the collider's bounds.
			dropPoint = transform.collider.bounds.center + transform.collider.bounds.extents.y * Vector3.up;
			if (!drop)
			{
				return;
			}
			instance = Recycling.Instantiate(drop, dropPoint, drop.transform.rotation);
			instance.name = drop.name;
			// Removing the entry keeps it from being chosen again during this kill.
			pool.Remove(drop);
			dropped.Add(drop);
			drop.soundStackCount = drop.soundStackCount + 1;
			chance--;
		}
		enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(dropped);
		while (enumerator.MoveNext())
		{
			object iteratorResult = enumerator.Current;
			collectable = iteratorResult as Collectable;
			collectable.playProperPickupSound();
		}
	}

	public virtual void Awake()
	{
		GetComponent<DamageReceiver>().AddKillListener(OnKilled);
	}

	public virtual void Main()
	{
	}
}
