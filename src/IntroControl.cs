/*
 * Plays an intro camera animation while input is locked and attacker spawning is paused. When the
 * clip ends, it blends its camera to the main camera's pose over positionBlendTime and then
 * destroys itself. After the first half second of the level, any key skips the rest. Because Start
 * schedules the destruction, OnDestroy restores everything: it unlocks input, resumes spawning,
 * disables the path helpers, notifies the tutorial and turret GUIs, starts every reveal animator
 * and destroys the listed UI objects.
 */
using UnityEngine;

public class IntroControl : MonoBehaviour {
	public float positionBlendTime = 0.5f;
	public GameObject[] destroyOnFinish;
	private MonoBehaviour helpers;
	private float startBlendTime;
	private Vector3 startPos;
	private Quaternion startRot;
	private float startFOV;
	public Animation[] otherAnimations;

	public void Awake() {
		helpers = GameObject.Find("/Controller").GetComponent("PathHelperGenerator") as MonoBehaviour;
	}

	public void Start() {
		UIManager.instance.LockInput();
		// The blend begins when the clip has finished, and the object is destroyed once the blend
		// time has also passed.
		startBlendTime = Time.time + animation.clip.length;
		Destroy(gameObject, animation.clip.length + positionBlendTime);
		AttackerSpawner.instance.enabled = false;
		helpers.enabled = true;
		Camera introCamera = transform.GetComponent<Camera>();
		if (introCamera != null) introCamera.enabled = true;
	}

	public void OnDestroy() {
		// Each other object is null-checked because OnDestroy also runs while the scene unloads,
		// when they may already be gone.
		if (UIManager.instance != null && Application.isPlaying) UIManager.instance.UnlockInput();
		if (AttackerSpawner.instance != null) AttackerSpawner.instance.enabled = true;
		if (helpers != null) helpers.enabled = false;
		if (GuiTutorialManagerInterface.InterfaceInstance != null) GuiTutorialManagerInterface.InterfaceInstance.OnIntroFinished();
		if (GuiButTurretInterface.InterfaceInstance != null) GuiButTurretInterface.InterfaceInstance.OnIntroFinished();
		RevealAnimator[] animators = FindObjectsOfType(typeof(RevealAnimator)) as RevealAnimator[];
		for (int i = 0; i < animators.Length; i++) {
			animators[i].m_Revealing = true;
		}
		foreach (GameObject ui in destroyOnFinish) Destroy(ui);
	}

	public void Update() {
		// Keys pressed in the first half second of the level do not skip the intro.
		if (Time.timeSinceLevelLoad < 0.5f) return;
		if (Input.anyKeyDown) Destroy(gameObject);
		if (Time.time > startBlendTime) {
			// With positionBlendTime 0.5, 0.25 s after the clip ends gives blend 0.5, which is
			// halfway to the main camera. Lerp clamps values above 1.
			float blend = (Time.time - startBlendTime) / positionBlendTime;
			transform.position = Vector3.Lerp(startPos, Camera.main.transform.position, blend);
			transform.rotation = Quaternion.Slerp(startRot, Camera.main.transform.rotation, blend);
			camera.fieldOfView = Mathf.Lerp(startFOV, Camera.main.fieldOfView, blend);
		} else {
			// While the animation plays, its pose is recorded every frame, so the blend starts
			// from the last animated pose.
			startPos = transform.position;
			startRot = transform.rotation;
			startFOV = camera.fieldOfView;
		}
	}

	public void InstantiateObject(int anim) {
		// An index outside otherAnimations throws.
		otherAnimations[anim].Play();
	}
}
