/*
 * Moves a sprite in a straight line toward a named sibling of its parent, then destroys it on
 * arrival. It uses real time, so Time.timeScale does not slow it.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class SpriteFlyTowardsOther : MonoBehaviour
{
			    public String animTarget;
    
        public float flySpeed;
    
    public Transform targetObject;
    
    private float time;
    
    private Vector3 velocity;
    
    private float lifetime;
    
    public SpriteFlyTowardsOther()
    {
        flySpeed = 150;
    }
    
	public virtual void Start () {
		time = Time.realtimeSinceStartup;
		targetObject = this.transform.parent.Find(animTarget);
		var diff = targetObject.position - this.transform.position;
		var projectedDiff = new Vector3(diff.x, 0, diff.z);
		// Speed scales with screen width against 960, and flight time uses only the horizontal
		// distance. For example, flySpeed 150 at width 1920 gives 300 per second, so 600 units
		// take 2 seconds. The velocity still covers the full offset, including height.
		var flightTime = projectedDiff.magnitude / (flySpeed * Screen.width / 960);
		lifetime = time + flightTime;
		velocity = diff / flightTime;
    }

    public virtual void Update() {
		var delta = Time.realtimeSinceStartup - time;
		this.transform.Translate(velocity * delta, Space.World);
		// The clock advances by each frame's real time, and the sprite is removed once it passes
		// the arrival time set in Start.
		time += delta;
		if(time >= lifetime)
			Destroy(this.gameObject);
	}
}
