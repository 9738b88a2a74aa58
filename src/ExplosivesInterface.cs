/*
 * Explosive base holding a damage value and a hidden flag, with blast, damage-setting and gizmo
 * hooks that subclasses override.
 */
using System;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
/// <summary>
/// Shared fields for explosives. ignoreNextDisable is hidden from the inspector.
/// </summary>
[Serializable]

public class ExplosivesInterface : MonoBehaviour
{
    [HideInInspector] public bool ignoreNextDisable;
    public float damage;

    public virtual void Reset()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual System.Collections.IEnumerator blast(UnityEngine.Transform t)
    {
        // The default coroutine is null.
        return null;
    }

    public virtual void setDamage(DamageInfo dmg)
    {
    }

    public virtual void OnDrawGizmosSelected()
    {
    }
}
