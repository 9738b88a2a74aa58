/// <summary>
/// On start, attaches a PositionShake to the main camera with fixed frequency, fade and
/// self-removal threshold.
/// </summary>
[System.Serializable]
public class CameraShake : UnityEngine.MonoBehaviour {

	public CameraShake() {
	}
	public virtual void Start() {
		PositionShake shake = (PositionShake)UnityEngine.Camera.main.gameObject.AddComponent(typeof(PositionShake));
		shake.frequency = 50f;
		shake.fade = 0.1f;
		shake.autodestructThreshold = 0.1f;
	}
}
