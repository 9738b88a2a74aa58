/*
 * Base component for damageable objects, with virtual hooks for pierce, raw, frost and death
 * damage, kill listeners, material swaps and health. ForceTarget.SetForcedTarget calls
 * SetAsForceTarget on this type to clear the old target's flag and set the new one. Every default
 * here does nothing or returns zero or null.
 */
using System;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
/// <summary>
/// Base for damageable objects. By default it ignores the forced-target flag and puts the health
/// bar at zero offset.
/// </summary>
[Serializable]

public class DamageReceiverInterface : MonoBehaviour
{
    public virtual void SetAsForceTarget(bool val)
    {
    }

    public virtual Vector3 getHealthBarOffset()
    {
        return Vector3.zero;
    }

    public virtual void applyRawPierce(float dmg)
    {
    }

    public virtual void applyFrost(bool freeze)
    {
    }

    public virtual void applyPierce(DamageInfo dmg)
    {
    }

    public virtual void Die(DamageInfo dmg)
    {
    }

    public virtual void AddKillListener(CompilerGenerated.KillListener @delegate)
    {
    }

    public virtual void RemoveKillListener(CompilerGenerated.KillListener @delegate)
    {
    }

    public virtual void updateMaterials()
    {
    }

    public virtual System.Collections.IEnumerator blinkMaterial()
    {
        // This returns null rather than an empty enumerator, unlike the blink coroutines in
        // BuyTurretInterface.
        return null;
    }

    public virtual void ApplyDefaultMaterial()
    {
    }

    public virtual void SetDefaultMaterial(Material m)
    {
    }

    public virtual void ApplyHitMaterial()
    {
    }

    public virtual void ApplyMaterial(Material mat)
    {
    }

    public virtual void ApplyFrozenMaterial()
    {
    }

    public virtual void Start()
    {
    }

    public virtual double normalizedHP()
    {
        // Health is reported as a double, and the default is 0.
        return 0;
    }

    public virtual Renderer[] Renderers
    {
        get
        {
            // The default returns null, not an empty array.
            return null;
        }
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void Awake()
    {
    }
}
