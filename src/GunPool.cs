/*
 * Exposes the serialized gunNames array through a count and a lookup by index. An out-of-range
 * index throws.
 */
using UnityEngine;

[System.Serializable]
public class GunPool : GunPoolInterface {
	public string[] gunNames;

	public override int getCount() {
		return gunNames.Length;
	}

	public override string getName(int index) {
		return gunNames[index];
	}
}
