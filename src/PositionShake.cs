/*
 * Shakes the transform around a rest position that follows any outside movement. Each time the
 * current random offset is nearly reached, a new one is picked. Each Shake adds startAmplitude and
 * re-enables the component, and fade shrinks the amplitude at every new pick. The component
 * disables itself when the amplitude falls below 0.1, or removes itself at autodestructThreshold,
 * which restores the rest position.
 */
using UnityEngine;

public class PositionShake : MonoBehaviour {
	public Vector3 startAmplitude = Vector3.one;
	public float frequency = 1f;
	public float fade;
	public float autodestructThreshold;
	private Vector3 deflection = Vector3.zero;
	private Vector3 startPosition;
	private Vector3 currentPosition;
	private Vector3 amplitude;

	public void OnEnable() {
		currentPosition = startPosition = transform.position;
	}

	public void Shake() {
		amplitude += startAmplitude;
		enabled = true;
	}

	public void Update() {
		// Movement made by others since the last frame shifts the rest position too.
		startPosition += transform.position - currentPosition;
		if (Vector3.Distance(transform.position, startPosition + deflection) < 0.01f) {
			deflection = Vector3.Scale(Random.onUnitSphere, amplitude);
			// With fade 0.2, each new offset leaves 80% of the amplitude for the next one.
			amplitude *= Mathf.Clamp(1f - fade, 0f, 1f);
			if (autodestructThreshold > 0 && amplitude.sqrMagnitude <= autodestructThreshold * autodestructThreshold) Destroy(this);
			// A squared magnitude of 0.01 means a length of 0.1.
			if (amplitude.sqrMagnitude <= 0.01f) enabled = false;
		}
		// Eases toward the offset at a rate set by frequency and frame time.
		currentPosition = transform.position = Vector3.Lerp(transform.position, startPosition + deflection, Time.deltaTime * frequency);
	}

	public void OnDestroy() {
		transform.position = startPosition;
	}
}
