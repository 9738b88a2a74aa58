/*
 * A drop source that picks a random Collection, draws a weighted item from it and instantiates
 * that item at the given position. Initialize loads the stock of every collection.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CollectionSet : ScriptableObject, IDroppable
{
	    public Collection[] items;

    public virtual GameObject drop(Vector3 pos) {
		// Random.Range over integers excludes its maximum, so any index from 0 to Length - 1 can
		// be picked.
		Collection collection = items[UnityEngine.Random.Range(0, items.Length)];
		CollectionItem itemPrefab = collection.drawItem();
		CollectionItem item = (CollectionItem)UnityEngine.Object.Instantiate(itemPrefab, pos, itemPrefab.transform.rotation);

		// The instance takes the prefab's name instead of Unity's "(Clone)" name.
		item.name = itemPrefab.name;
		return item.gameObject;
	}

	public virtual void Initialize() {
		foreach(Collection collection in items )
			collection.Initialize();
	}
}
