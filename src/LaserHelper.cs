/*
 * Each LateUpdate, copies from's material onto every renderer in to.
 */
using UnityEngine;

public class LaserHelper : MonoBehaviour {
	
	public Renderer from;
	public Renderer[] to;

	void LateUpdate () {
		foreach(Renderer t in to) {
			t.material = from.material;
		}
	
	}
}
