/*
 * Passes on to the base selection only the transforms that either lack Movement or have a slowdown
 * strength of zero or below.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TargetClosestToGoalWithoutGlue : TargetClosestToGoal {
    public override void OnTargetsInRange (ICollection<Transform> inRange) {
        List<Transform> filteredInRange = new List<Transform>();
        Movement movement = null;
        foreach(Transform t in inRange) {
            movement = t.GetComponent<Movement>();
            // A transform without Movement is kept, but the base can only pick it as a fallback.
            if(movement == null || movement.getSlowdownStrength() <= 0) {
                filteredInRange.Add(t);
            }
        }
        base.OnTargetsInRange(filteredInRange);
    }
}
