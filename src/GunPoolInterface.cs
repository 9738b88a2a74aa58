/*
 * A base gun pool that reports no entries: count zero and empty names.
 */
using System;
using UnityEngine;

[Serializable]
public class GunPoolInterface : ScriptableObject
{
    public virtual int getCount()
    {
        return 0;
    }

    public virtual string getName(int index)
    {
        return string.Empty;
    }
}
