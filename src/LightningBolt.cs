using System;
using UnityEngine;

/// <summary>
/// One arc of the tesla gun: keeps its line from its own position to the target, plus the offset,
/// while the target lives. Child objects with their own LightningBolt are extra arcs.
/// </summary>
[Serializable]
public class LightningBolt : MonoBehaviour
{
    public Transform target;
    public Color color = Color.white;
    private Vector3 offset;

    public virtual void SetTarget(Transform t, Vector3 targetOffset)
    {
        target = t;
        offset = targetOffset;
        LateUpdate();
    }

    public virtual void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        Vector3 end = target.position + offset;
        LightningBoltFXBehaviour fx = GetComponent<LightningBoltFXBehaviour>();
        LineRenderer line = GetComponent<LineRenderer>();
        if (fx)
        {
            fx.SetupPath(transform.position, end);
        }
        else if (line)
        {
            line.SetPosition(0, transform.position);
            line.SetPosition(1, end);
        }
        if (line)
        {
            line.material.color = color;
        }
        foreach (Transform child in transform)
        {
            LightningBolt arc = child.GetComponent<LightningBolt>();
            if (arc)
            {
                arc.target = target;
                arc.offset = offset;
                arc.color = color;
            }
        }
    }
}
