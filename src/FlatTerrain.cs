/*
 * Finds the ground object: activeTerrain returns a cached component, preferring Unity's active
 * Terrain and then any FlatTerrain. A FlatTerrain's Awake takes over the cache, and OnDestroy
 * clears it.
 */
using System;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
[Serializable]

public class FlatTerrain : MonoBehaviour
{
    [NonSerialized]
    private static Component instance;

    public static Component activeTerrain()
    {
        // Unity's bool conversion also treats a destroyed component as missing.
        if (!instance)
        {
            instance = Terrain.activeTerrain;
        }

        if (!instance)
        {
            instance = (FlatTerrain)FindObjectOfType(typeof(FlatTerrain));
        }

        return instance;
    }

    public virtual void Awake()
    {
        FlatTerrain.instance = this;
    }

    public virtual void OnDestroy()
    {
        instance = null;
    }
}
