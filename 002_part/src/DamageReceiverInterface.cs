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
}
