/*
 * Waits delay seconds after the object starts, then spawns one copy of the bomb body here, keeping
 * the bomb prefab's own rotation.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AirStrike : UnityEngine.MonoBehaviour
{
	public UnityEngine.Rigidbody bomb;
	public float delay;

	public AirStrike()
	{
	}
	public virtual System.Collections.IEnumerator Start()
	{
		yield return new UnityEngine.WaitForSeconds(this.delay);
		UnityEngine.Object.Instantiate(this.bomb, this.transform.position, this.bomb.transform.rotation);
	}
}
