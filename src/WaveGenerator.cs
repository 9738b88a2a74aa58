/*
 * Enumerating a generator runs execute, which here only yields a single null frame. spawn forwards
 * to spawner, which is not serialized and must be assigned at runtime before spawn is called; a
 * prefab that is not a Movement reaches the spawner as null. The other virtual members are empty
 * hooks that return null, zero or Vector2.zero until a subclass overrides them.
 */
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
	
	public virtual IEnumerator execute() {
		yield return null;
	}
	
	public virtual GameObject spawn(object prefab, WayPoint pathStart) {
		return spawner.spawn(prefab as Movement, pathStart);
	}

    public virtual void setupCarrier(Carrier carrier, int number, float avgHP)
    {
    }

    public virtual GameObject selectStart(int num, GameObject[] choice)
    {
        return null;
    }

    public virtual IEnumerable filterOut(object collection, object objOut)
    {
        return null;
    }

    public virtual Movement selectPrefab(int wave, int number)
    {
        return null;
    }

    public virtual Movement selectPrefab(UnityScript.Lang.Array choice, int wave, int number)
    {
        return null;
    }

    public virtual int rnd()
    {
        return 0;
    }

    public virtual UnityEngine.Vector2 rndCircle()
    {
        return Vector2.zero;
    }

    public virtual object randomSelect(UnityScript.Lang.Array choice)
    {
        return null;
    }

    public virtual void spawnCarrier(int number)
    {
    }

    public virtual IEnumerator spawnBatch(int count, float hpBoost, Movement[] prefabChoice, WayPoint[] startChoice)
    {
        return null;
    }
}
