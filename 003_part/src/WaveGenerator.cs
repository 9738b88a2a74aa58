using System;
using System.Collections;
using UnityEngine;

// A base class for any wave generator
[Serializable]
public class WaveGenerator : ScriptableObject, IEnumerable
{
	[NonSerialized]
	public AttackerSpawner spawner;
	
	public virtual IEnumerator GetEnumerator () {
		return execute();
	}
	
	/// <summary>
	/// Subclasses override this. The base version yields once and ends.
	/// </summary>
	public virtual IEnumerator execute() {
		yield return null;
	}
	
	public virtual GameObject spawn(object prefab, WayPoint pathStart) {
		// A prefab that is not a Movement reaches the spawner as null.
		return spawner.spawn(prefab as Movement, pathStart);
	}
}
