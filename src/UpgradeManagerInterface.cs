/*
 * Base component whose upgrade and sell hooks default to nothing: both prices are 0, sell does
 * nothing, and applyUpgrade returns null.
 */
using System;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
[Serializable]

public class UpgradeManagerInterface : MonoBehaviour
{
    public virtual int getSellPrice()
    {
        return 0;
    }

    public virtual int getUpgradePrice()
    {
        return 0;
    }

    public virtual void sell()
    {
    }

    public virtual StoreItem applyUpgrade()
    {
        return null;
    }

    public virtual void Awake()
    {
    }
}
