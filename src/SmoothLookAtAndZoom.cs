using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Look At")]
public class SmoothLookAtAndZoom : MonoBehaviour {
	public Transform target;
	public float damping = 6f;
	public bool smooth = true;
	public float fieldOfView = 20f;
	public Vector3 relativePosition = Vector3.zero;
	public bool autodestruct;
	private Quaternion defaultRotation;
	private float defaultFOV;
	private Vector3 defaultPosition;
	private CameraKeepTerrainInView bounds;

	public void setTarget(Transform t) {
		// Only a change of target re-enables the component, after the target is set, so OnEnable
		// sees it. The pose to return to is stored when a target follows none.
		Transform previous = target;
		target = t;
		if (previous != t) enabled = true;
		if (target != null && previous == null) {
			if (bounds) bounds.ApplyBounds(false);
			defaultRotation = transform.rotation;
			defaultPosition = transform.position;
			defaultFOV = camera.fieldOfView;
		}
	}

	public void LateUpdate() {
		Quaternion rotation = defaultRotation;
		float fov = defaultFOV;
		Vector3 position = defaultPosition;
		if (target) {
			if (relativePosition != Vector3.zero) position = target.position + relativePosition;
			// With no offset the camera stays in place and only turns toward the target.
			rotation = Quaternion.LookRotation(target.position - position);
			fov = fieldOfView;
		}
		// Paused time counts as arrived, so the camera snaps, since a scaled deltaTime of zero
		// would not move it. Otherwise the rotation and field of view must have arrived too.
		if (smooth && !(almostThere(position) && (Time.timeScale == 0 || (Quaternion.Angle(transform.rotation, rotation) < 0.5f && Mathf.Abs(camera.fieldOfView - fov) < 0.1f)))) {
			float step = Time.deltaTime * damping;
			// Moves toward a target at half speed and the field of view at 0.4; returning uses the
			// full rate and a field of view at twice it.
			if (target) step /= 2f;
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, step);
			if (relativePosition != Vector3.zero) transform.position = Vector3.Lerp(transform.position, position, step);
			if (!target) step *= 2;
			else step *= 0.8f;
			camera.fieldOfView = Mathf.LerpAngle(camera.fieldOfView, fov, step);
		} else {
			transform.rotation = rotation;
			if (relativePosition != Vector3.zero) transform.position = position;
			camera.fieldOfView = fov;
			if (autodestruct && !target) Destroy(this);
		}
		if (bounds) bounds.ApplyBounds(false);
	}

	public bool almostThere(Vector3 position) {
		return (transform.position - position).sqrMagnitude < 0.1f || Time.timeScale == 0;
	}

	public void Awake() {
		bounds = GetComponent<CameraKeepTerrainInView>();
	}

	/// <summary>
	/// Input is locked only while easing back without a target; OnDisable always unlocks.
	/// </summary>
	public void OnEnable() {
		if (target != null) return;
		UIManager.instance.LockInput();
	}

	public void OnDisable() {
		if (UIManager.instance) UIManager.instance.UnlockInput();
	}
}
