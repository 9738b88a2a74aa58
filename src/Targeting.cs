using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the attackers inside its turret's range each frame and tells its range listeners; the
/// target that a listener picks with SelectTarget goes on to the target listeners.
/// </summary>
[Serializable]
[RequireComponent(typeof(Properties))]
public class Targeting : MonoBehaviour
{
    private Properties props;
    private Action<ICollection<Transform>> OnRange;
    private Action<Transform> OnTarget;
    private List<Transform> inRange = new List<Transform>();
    /// <summary>
    /// The path nodes whose segment passes through the range; attackers walk only there.
    /// </summary>
    private List<WayPoint> pathInRange = new List<WayPoint>();

    public virtual void Awake()
    {
        props = GetComponent<Properties>();
    }

    public virtual void Start()
    {
        MarkPathInRange();
    }

    public virtual void AddRangeListener(Action<ICollection<Transform>> listener)
    {
        OnRange += listener;
    }

    public virtual void RemoveRangeListener(Action<ICollection<Transform>> listener)
    {
        OnRange -= listener;
    }

    public virtual void AddTargetListener(Action<Transform> listener)
    {
        OnTarget += listener;
    }

    public virtual void SelectTarget(Transform target)
    {
        if (OnTarget != null)
        {
            OnTarget(target);
        }
    }

    /// <summary>
    /// Collects the active path segments that pass within range; called again when the path changes.
    /// </summary>
    public virtual void MarkPathInRange()
    {
        pathInRange.Clear();
        Vector3 center = transform.position;
        center.y = 0;
        foreach (WayPoint wp in (WayPoint[])UnityEngine.Object.FindObjectsOfType(typeof(WayPoint)))
        {
            if (!wp.next)
            {
                continue;
            }
            Vector3 a = wp.position, b = wp.next.position;
            a.y = b.y = 0;
            Vector3 segment = b - a;
            float t = segment.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(center - a, segment) / segment.sqrMagnitude) : 0;
            if (Vector3.Distance(a + segment * t, center) <= props.range + wp.width)
            {
                pathInRange.Add(wp);
            }
        }
    }

    /// <summary>
    /// Reports every frame while attackers are in range, and once more when the last one leaves.
    /// </summary>
    public virtual void Update()
    {
        bool hadTargets = inRange.Count > 0;
        inRange = new List<Transform>();
        // The target the player forced (ForceTarget) is the only one reported while it lives in range.
        Transform forced = ForceTarget.forcedTarget;
        if (forced && forced.gameObject.layer != 0 && InRange(forced))
        {
            inRange.Add(forced);
        }
        else if (pathInRange.Count > 0)
        {
            int attackers = 1 << LayerMask.NameToLayer("Attackers") | 1 << LayerMask.NameToLayer("Airborne");
            foreach (GameObject attacker in GameObject.FindGameObjectsWithTag("Attacker"))
            {
                if (((1 << attacker.layer) & attackers) != 0 && InRange(attacker.transform))
                {
                    inRange.Add(attacker.transform);
                }
            }
        }
        if ((inRange.Count > 0 || hadTargets) && OnRange != null)
        {
            OnRange(inRange);
        }
    }

    private bool InRange(Transform target)
    {
        Vector3 offset = target.position - transform.position;
        offset.y = 0;
        return offset.magnitude <= props.range;
    }
}
