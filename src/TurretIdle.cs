/*
 * Switches a turret between idle and active animations as targets enter and leave its range. Start
 * subscribes OnTargetsInRange to Targeting only when an Animation exists, then goes idle at once.
 * An empty range schedules ToIdle after idleTimeout, while targets in range cancel any pending
 * ToIdle and InIdle calls, play from_idle if idle and disable the idle state. ToIdle blends
 * to_idle and schedules InIdle after its length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TurretIdle : MonoBehaviour
{
    public float idleTimeout = 0;

    private Animation anim;
    private AnimationState idleState;
    private bool inIdle;

    // Use this for initialization
    public virtual void Start()
    {
        anim = GetComponentInChildren<Animation>();
        if (anim != null)
            GetComponent<Targeting>().AddRangeListener(OnTargetsInRange);

        // Without an Animation there is no idle state.
        idleState = anim != null ? anim["idle"] : null;

        ToIdle();
    }

    public virtual void OnTargetsInRange(ICollection<Transform> inRange)
    {
        if (inRange.Count > 0)
        {
            if (inIdle) BlendIfNotStarted("from_idle");
            inIdle = false;
            CancelInvoke("ToIdle");
            CancelInvoke("InIdle");
            if (idleState) idleState.enabled = false;
        }
        else
            if (!IsInvoking("ToIdle") && !inIdle) Invoke("ToIdle", idleTimeout);



    }

    public virtual void ToIdle()
    {
        inIdle = true;
        var inTime = BlendIfNotStarted("to_idle");

        if (idleState) Invoke("InIdle", inTime);
    }

    public virtual void InIdle()
    {
        BlendIfNotStarted("idle");
    }

    public virtual float BlendIfNotStarted(string clipName)
    {
        var state = anim != null ? anim[clipName] : null;
        // A clip whose time is not 0 is already playing and is not restarted; a missing clip
        // returns 0 so callers schedule nothing extra.
        if (state != null && state.time == 0)
        {
            anim.Blend(clipName);
            return state.length;
        }
        else return 0;
    }
}
