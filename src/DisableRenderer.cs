using UnityEngine;

public class DisableRenderer : MonoBehaviour {
	
	
	// Use this for initialization
	void Awake () {
		renderer.enabled = false;
	}
}
