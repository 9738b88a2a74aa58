/*
 * Base component for buyable, placeable items whose members return defaults for subclasses to
 * override. By default an item is enabled, unlocked, sellable and costs 1. It is named "<noname>"
 * and placed normally. Image, GUI content, buy sequence, placed result, next level and damage info
 * all come back null. Boost, selection, placing and lifecycle hooks do nothing.
 */
using System;
using UnityEngine;
using System.Collections;

#pragma warning disable 168
#pragma warning disable 219

[Serializable]
public class StoreItem : MonoBehaviour
{
    [NonSerialized]
    public Renderer[] renderers;
    public bool CountTowardLimit = true;
    public bool CountTowardTrapsLimit = true;
    public string hint = string.Empty;

    /// <summary>
    /// Declared with new, this method hides Behaviour.enabled on StoreItem references; the
    /// component's on/off flag must be reached through a Behaviour reference.
    /// </summary>
    public new virtual bool enabled()
    {
        return true;
    }

    public virtual Texture getImage()
    {
        return null;
    }

    public virtual GUIContent buyGui()
    {
        return null;
    }

    /// <summary>
    /// Returns null here, not an empty sequence.
    /// </summary>
    public virtual IEnumerable buy()
    {
        return null;
    }

    public virtual bool locked()
    {
        return false;
    }

    public virtual int getUnlockLevel()
    {
        return 0;
    }

    public virtual float getRange()
    {
        return 0.0f;
    }

    public virtual float getDamage()
    {
        return 0.0f;
    }

    public virtual string getName()
    {
        return "<noname>";
    }

    public virtual int getPrice()
    {
        // The default price is 1, not 0.
        return 1;
    }

    public virtual void BeginPlacing()
    {
    }

    public virtual void CancelPlacing()
    {
    }

    public virtual StoreItem buyAndPlace(Vector3 position, int x, int z)
    {
        return null;
    }

    public virtual PlacementType getPlacementType()
    {
        return PlacementType.Normal;
    }

    /// <summary>
    /// Returns this component's own transform unless overridden.
    /// </summary>
    public virtual Transform getTransform()
    {
        return transform;
    }

    public virtual string getDragIcon()
    {
        return string.Empty;
    }

    public virtual void setDamageBoost(float amount)
    {
    }

    public virtual void setSpeedBoost(float amount)
    {
    }

    public virtual bool canSell()
    {
        return true;
    }

    public virtual void setSelected(bool value)
    {
    }

    public virtual int getLevel()
    {
        return 0;
    }

    public virtual void OnDestroy()
    {
    }

    public virtual string valueName
    {
        get
        {
            return null;
        }
    }

    public virtual Properties nextLevel
    {
        get
        {
            return null;
        }
    }

    public virtual void apply()
    {
    }

    public virtual void OnDrawGizmosSelected()
    {
    }

    public virtual DamageInfo getDamageInfo(Component target)
    {
        return null;
    }

    public virtual float getReloadTime()
    {
        return 0;
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }
}
