/*
 * Matches the speed of each state on the child Animation to the object's measured world speed,
 * divided by animationSpeed times its z scale, and stops once the DamageReceiver reports a kill.
 */
using UnityEngine;
using System;

[Serializable]
[UnityEngine.RequireComponent(typeof(Movement))]
public class AnimationSpeedSync : MonoBehaviour
{
	public double animationSpeed=1;
	private Vector3 lastPos;
	private Vector3 velocity;
	
	private Animation anim;
	
	public void LateUpdate()
	{
		if(Time.deltaTime <= 0)
			return;
		var new_vel=((transform.position-lastPos)/Time.deltaTime);
		lastPos=transform.position;
		// Speeds change only when velocity shifts by at least 0.1 units per second, because the
		// squared difference must reach 0.01.
		if((new_vel-velocity).sqrMagnitude >= 0.01f) {
			velocity=new_vel;
			var spd=velocity.magnitude;
			foreach(AnimationState state in anim) {
				state.speed=(float)(spd/(animationSpeed*transform.lossyScale.z));
			}
		}
	}
	
	public void Start()
	{
		lastPos=transform.position;
		anim=GetComponentInChildren<Animation>();
		if(!anim)
			enabled=false;
		GetComponent<DamageReceiver>().AddKillListener(OnKilled);
	}
	
	public void OnKilled(DamageReceiver dr,DamageInfo dmg)
	{
		enabled=false;
	}
}
