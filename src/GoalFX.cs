/*
 * When OnGoal runs on an object whose DamageReceiver health is above zero, spawns the fx prefab at
 * the collider's bounds center, offset by the prefab's own position. If vibrate is set, it then
 * shakes the main camera.
 */
#pragma warning disable 109, 114, 219, 618
using System;
using UnityEngine;
#pragma warning disable 109, 114, 219, 618
#pragma warning disable 109, 114, 219, 618
[System.Serializable]
[UnityEngine.RequireComponent(typeof(DamageReceiver))]
public class GoalFX : UnityEngine.MonoBehaviour {
	#pragma warning disable 109, 114, 219, 618
	public GameObject fx;
	#pragma warning restore 109, 114, 219, 618
	#pragma warning disable 109, 114, 219, 618
	public bool vibrate = true;
	#pragma warning restore 109, 114, 219, 618
	public virtual void OnGoal()
	{
		// At zero or lower health, neither the effect nor the shake happens.
		if (!(this.GetComponent<DamageReceiver>().health <= 0))
		{
			if (fx)
			{
				UnityEngine.Object.Instantiate(fx, this.collider.bounds.center + fx.transform.position, UnityEngine.Quaternion.identity);
			}
			// Assumes the main camera carries a PositionShake; it shakes only when vibrate is set.
			PositionShake ps = UnityEngine.Camera.main.gameObject.GetComponent<PositionShake>();
			if (vibrate) ps.Shake();
		}
	}
}
#pragma warning restore 109, 114, 219, 618
#pragma warning restore 109, 114, 219, 618
#pragma warning restore 109, 114, 219, 618
