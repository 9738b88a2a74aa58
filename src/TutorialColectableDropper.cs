/*
 * Drops a fixed list of collectables one after another around a point, pausing between drops.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class TutorialColectableDropper : TutorialDropperInterface
{
	public Collectable[] items = (Collectable[])null;

	public Vector3 posToDrop = default(Vector3);

	public float spread = 0f;

	public override void Drop()
	{
		StartCoroutine(DropCoroutine());
	}

	public virtual IEnumerator DropCoroutine()
	{
		for (int i = 0, count = items.Length; i < count; ++i)
		{
			// Random horizontal offset within spread; y is zeroed so every item starts at
			// posToDrop's height.
			Vector3 rnd = UnityEngine.Random.insideUnitSphere * spread;
			rnd.y = 0;
			Vector3 pos = posToDrop + rnd;
			Collectable instance = (Collectable)Instantiate(items[i], pos, items[i].transform.rotation);
			// Keeps the prefab's name instead of Unity's "(Clone)" suffix.
			instance.name = items[i].name;
			instance.OnDroppedFromZombie();
			// Waits 0.3 seconds of real time between drops.
			yield return StartCoroutine(SmartCoroutine.WaitForRealSeconds(0.3f));
		}
	}
}
