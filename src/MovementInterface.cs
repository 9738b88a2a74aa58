/*
 * A base for moving units whose queries return neutral values: null waypoints, and zero distance,
 * health, speed and velocity. Its setters do nothing. Only isFrozen and isTeleporting read state,
 * from protected flags that only subclasses can change.
 */
using System;
using UnityEngine;

[Serializable]
public class MovementInterface : MonoBehaviour
{
    [NonSerialized]
    public static float speedScale = 1f;
    protected bool m_isFrozen;
    /// <summary>
    /// Has no getter here; setShocked leaves it unchanged.
    /// </summary>
    protected bool m_isShocked;
    protected bool m_isTeleporting;

    public virtual void CallOnRotate()
    {
    }

    public virtual WayPoint getCurrentWaypoint()
    {
        return null;
    }

    public virtual WayPoint getFirstWaypoint()
    {
        return null;
    }

    public virtual float getDistanceToFinish()
    {
        return 0f;
    }

    public virtual UnityEngine.Vector3 getHealthbarOffset()
    {
        return UnityEngine.Vector3.zero;
    }

    public virtual float getHealth()
    {
        return 0f;
    }

    public virtual float getOriginalSpeed()
    {
        return 0f;
    }

    /// <summary>
    /// Returns double, unlike the float getOriginalSpeed.
    /// </summary>
    public virtual double getSpeed()
    {
        return 0.0;
    }

    public virtual float getSlowdownStrength()
    {
        return 0f;
    }

    public virtual UnityEngine.Vector3 getVelocity()
    {
        return UnityEngine.Vector3.zero;
    }

    public virtual bool isFrozen()
    {
        return this.m_isFrozen;
    }

    public virtual bool isTeleporting()
    {
        return this.m_isTeleporting;
    }

    public virtual void setCurrentWaypoint(WayPoint wp)
    {
    }

    public virtual void setFrozen(bool s)
    {
    }

    public virtual void setShocked(bool s)
    {
    }

    public virtual void setTeleporting(bool s)
    {
    }

    public virtual void startSlowdownEffect(float duration, float strength)
    {
    }
}
