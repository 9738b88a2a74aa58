using System;
using UnityEngine;

/// <summary>
/// A node of the attackers' path: each node links to the next one, and the goal has no next.
/// Start nodes are tagged StartGround or StartFlying.
/// </summary>
[Serializable]
public class WayPoint : MonoBehaviour
{
    public WayPoint next;
    /// <summary>
    /// Half the width of the path around the segment to next; 0 marks only the line itself.
    /// </summary>
    public float width;
    /// <summary>
    /// Callbacks keyed by squared distance to next, fired by each mover on this segment.
    /// </summary>
    [NonSerialized]
    public CheckpointList checkpoints = new CheckpointList();

    public virtual Vector3 position
    {
        get
        {
            return this.transform.position;
        }
    }

    public virtual WayPoint getNext()
    {
        return this.next;
    }

    /// <summary>
    /// Length of the path from this node to the goal along next.
    /// </summary>
    public virtual float getDistanceToGoal()
    {
        float distance = 0;
        for (WayPoint wp = this; wp.next; wp = wp.next)
        {
            distance += Vector3.Distance(wp.position, wp.next.position);
        }
        return distance;
    }

    /// <summary>
    /// Whether the point lies on the segment to next, within width of it, in the XZ plane.
    /// </summary>
    public virtual bool onPath(Vector3 point)
    {
        if (!this.next)
        {
            return false;
        }
        Vector3 a = this.position;
        Vector3 b = this.next.position;
        a.y = b.y = point.y = 0;
        Vector3 segment = b - a;
        float t = segment.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(point - a, segment) / segment.sqrMagnitude) : 0;
        return Vector3.Distance(a + segment * t, point) <= this.width;
    }

}
