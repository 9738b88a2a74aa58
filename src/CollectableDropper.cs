using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rolls for pickups when its enemy dies.
/// </summary>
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
		// No drop for the final enemy of the last wave: when spawning is over and no other
		// attacker is left, it returns early.
		if (AttackerSpawner.instance.RemainingWaves() <= 0 && !AttackerSpawner.instance.IsSpawning())
		{
			array = GameObject.FindGameObjectsWithTag("Attacker");
			if (array.Length == 0 || (array.Length == 1 && array[0] == gameObject))
			{
				return;
			}
		}
		// Chance is scaled by the killer's luck, and each drop subtracts 1, so a value of 2.5
		// gives two certain drops and a 50% third. Each item drops at most once per kill because
		// it is removed from the pool.
		float num = probability * dmg.powerUpLuck;
		UnityScript.Lang.Array array2 = new UnityScript.Lang.Array((System.Collections.IEnumerable)items);
		UnityScript.Lang.Array array3 = new UnityScript.Lang.Array();
		Collectable collectable = null;
		Collectable collectable2;
		Vector3 b;
		Component component;
		System.Collections.IEnumerator enumerator;
		System.Collections.IEnumerator enumerator2 = items.GetEnumerator();
		while (enumerator2.MoveNext())
		{
			object current = enumerator2.Current;
			if (!(current is Collectable))
			{
				current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Collectable));
			}
			collectable = (Collectable)current;
			// Counts are reset before the roll so pickup sounds only stack for items dropped by
			// this kill.
			collectable.soundStackCount = 0;
		}
		while (!(UnityEngine.Random.value > num) && array2.length > 0)
		{
			collectable2 = array2[UnityEngine.Random.Range(0, array2.length)] as Collectable;
			// Drops appear at the top centre of the collider.
			b = transform.collider.bounds.center + transform.collider.bounds.extents.y * Vector3.up;
			if (!collectable2)
			{
				return;
			}
			component = Recycling.Instantiate(collectable2, b, collectable2.transform.rotation);
			component.name = collectable2.name;
			array2.Remove(collectable2);
			array3.Add(collectable2);
			collectable2.soundStackCount = collectable2.soundStackCount + 1;
			num--;
		}
		enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator((object)array3);
		while (enumerator.MoveNext())
		{
			object iteratorResult = enumerator.Current;
			collectable = iteratorResult as Collectable;
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, iteratorResult);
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
