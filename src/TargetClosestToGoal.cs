/*
 * Picks a target each time the Targeting component on the same object reports what is in range. It
 * chooses the transform with the smallest distance to goal among those with a Movement component,
 * or else the first one in the collection, and passes it on only when the choice changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TargetClosestToGoal : MonoBehaviour {
    private Transform current;
    private Targeting targeting;
	public virtual void OnTargetsInRange (ICollection<Transform> inRange) {
		Transform mostProgressed = null;
        Transform first = null;

		foreach (Transform t in inRange) {
            if(first == null) {
                first = t;
            }
			Movement movement = t.GetComponent<Movement>();
			if(!movement)
				continue;

			// Using >= keeps the earlier of two equal distances; for example, with 5 then 5, the
			// first one stays chosen.
			if(mostProgressed != null && movement.getDistanceToGoal() >= mostProgressed.GetComponent<Movement>().getDistanceToGoal())
				continue;
			
			mostProgressed = t;
		}

        // If we didn't find anything with a movement component because the creep
        // had disappeared
        if(mostProgressed != null) {
		    first = mostProgressed.transform;
        }

		// An empty collection leaves first null, so a held target is cleared through
		// SelectTarget(null).
		if (current != first) {
			current = first;
			targeting.SelectTarget (current);
		}
	}
    public virtual void Awake() {
        targeting = this.GetComponent<Targeting>();
        targeting.AddRangeListener(this.OnTargetsInRange);
	}
}
