/*
 * Tracks one forced target shared through static fields. SetForcedTarget unmarks the old target's
 * DamageReceiverInterface, marks the new one, stores it and calls any listeners. setAsTarget makes
 * this object the target and shows its arrow offset. Objects tagged "Obstackle" wait for the Grid.
 * If they stand outside its rectangle, they turn off their DamageReceiver, become untagged on the
 * Default layer, and disable this component.
 */
using System;
using UnityEngine;
using System.Collections;

#pragma warning disable 168
#pragma warning disable 219
[Serializable]

public class ForceTarget : MonoBehaviour
{
    public GameObject hint;
    public Vector3 arrowOffset;
    [NonSerialized]
    public static Vector3 indicatorOffset;
    [NonSerialized]
    public static Transform forcedTarget;

    [NonSerialized]
    private static Action<Transform> OnForceTarget;

    public static void AddForceTargetListener(Action<Transform> @delegate)
    {
        OnForceTarget = (Action<Transform>)Delegate.Combine(OnForceTarget, @delegate);
    }

    public static void RemoveForceTargetListener(Action<Transform> @delegate)
    {
        OnForceTarget = (Action<Transform>)Delegate.Remove(OnForceTarget, @delegate);
    }

    public static void SetForcedTarget(Transform target)
    {
        // Setting the current target again does nothing and calls no listeners; null clears the
        // target.
        if (target != forcedTarget)
        {
            // Resets the offset, so callers must set it again afterwards.
            indicatorOffset = Vector3.zero;

            if (forcedTarget != null)
            {
                var sd = forcedTarget.GetComponent<DamageReceiverInterface>();

                if (sd != null)
                {
                    sd.SetAsForceTarget(false);
                }
            }

            if (target != null)
            {
                var sd = target.GetComponent<DamageReceiverInterface>();
                if (sd != null)
                {
                    sd.SetAsForceTarget(true);
                }
            }

            forcedTarget = target;

            if (OnForceTarget != null)
            {
                OnForceTarget(target);
            }
        }
    }

    public virtual void setAsTarget()
    {
        SetForcedTarget(transform);
        // Must follow SetForcedTarget, which has just zeroed it.
        indicatorOffset = arrowOffset;
        enabled = true;
        if (hint)
        {
            Destroy(hint);
        }
    }

    public virtual void Awake()
    {

        if (gameObject.tag == "Obstackle")
        {
            StartCoroutine(DisableIfOutsideGrid());
        }
    }

    public virtual void Main()
    {
    }

    internal IEnumerator DisableIfOutsideGrid()
    {
        // Checks once per frame end until a Grid exists.
        while (!Grid.instance)
        {
            yield return new WaitForEndOfFrame();
        }

        Grid g = Grid.instance;

        Rect bounds = g.getBoundingRect();
        var dr = GetComponent("DamageReceiver") as MonoBehaviour;
        // The rectangle is tested against world X and Z.
        if ((!bounds.Contains(new Vector2(transform.position.x, transform.position.z))))
        {
            dr.enabled = false;
        }

        // Also untags an object whose DamageReceiver was already disabled before this check.
        if (!dr.enabled)
        {
            gameObject.tag = "Untagged";
            gameObject.layer = LayerMask.NameToLayer("Default");
            enabled = false;
        }
    }
}
