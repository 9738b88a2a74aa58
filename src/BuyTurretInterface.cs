/*
 * Base component whose virtual members answer turret and snare limit queries, track placements,
 * refresh counters and receive Unity lifecycle calls. Each body here returns a fixed value or does
 * nothing, so all real behaviour comes from subclasses that override these members.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219

/// <summary>
/// Store limit hooks with permissive defaults: a limit of 15, every turret allowed, no gun
/// unlocked, and zero counts.
/// </summary>
[Serializable]
public class BuyTurretInterface : MonoBehaviour
{
    /// <summary>
    /// Shared static reference, marked NonSerialized so it is not saved with the component.
    /// </summary>
    [NonSerialized] public static BuyTurretInterface Instance;
    public Recycling floatingText;

    public virtual int getMaxTurretsOnLevel()
    {
        return 15;
    }

    public virtual bool canAddTurret(StoreItem item)
    {
        return true;
    }

    public virtual bool isGunUnlocked(string gunName)
    {
        return false;
    }

    public virtual void addTurret()
    {
    }

    public virtual void removeTurret()
    {
    }

    public virtual void addSnare()
    {
    }

    public virtual void removeSnare()
    {
    }

    /// <summary>
    /// Default blink coroutines finish immediately.
    /// </summary>
    public virtual IEnumerator blinkMouseCounter()
    {
        // MoveNext on an empty enumerator returns false on its first call, so a coroutine started
        // from this ends without yielding.
        return Enumerable.Empty<object>().GetEnumerator();
    }

    public virtual IEnumerator blinkSnareCounter()
    {
        return Enumerable.Empty<object>().GetEnumerator();
    }

    public virtual string GetTurretCounter()
    {
        // The counter text is an empty string, not "0".
        return string.Empty;
    }

    public virtual string GetSnareCounter()
    {
        return string.Empty;
    }

    public virtual int GetTurretCount()
    {
        return 0;
    }

    public virtual int GetSnareCount()
    {
        return 0;
    }

    public virtual void UpdateGunpool()
    {
    }

    public virtual void updateTurretsCounter()
    {
    }

    public virtual void updateSnareCounter()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Awake()
    {
    }

    public virtual void OnDestroy()
    {
    }

    public virtual int getMaxSnareOnLevel()
    {
        // The snare limit defaults to 0, while the turret limit is 15, so with the default count
        // of 0 the snare count already equals this limit.
        return 0;
    }
}
