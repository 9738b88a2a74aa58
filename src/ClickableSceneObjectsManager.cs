/*
 * Holds a static instance and a list of SceneClickableObject entries that join and leave through
 * Register and Unregister, and subscribes OnInput to PointerManager in Start. A tap casts a ray
 * from the main camera; each registered object whose collider is the one hit gets OnTap, and the
 * event is marked used.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClickableSceneObjectsManager : MonoBehaviour {
	public static ClickableSceneObjectsManager Instance = null;
	
	private List<SceneClickableObject> m_Objects = new List<SceneClickableObject>();
	
	private void Awake() {
		Instance = this;
	}
	
	private void Start() {
		PointerManager.instance.AddInputListener(0.39f,
			new UIManager.PointerInfoDelegate(OnInput)
		);
	}
	
	private void OnDestroy() {
		Instance = null;
	}
	
	public void Register(SceneClickableObject obj) {
		m_Objects.Add(obj);
	}
	
	public void Unregister(SceneClickableObject obj) {
		m_Objects.Remove(obj);
	}
	
	private void OnInput(POINTER_INFO ptr) {
		// Taps are ignored while time is paused.
		if (Time.timeScale == 0) {
			return;
		}
		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			var ray = Camera.main.ScreenPointToRay(ptr.devicePos);
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				foreach(SceneClickableObject s in m_Objects) {
					if (hit.collider == s.transform.collider) {
						s.OnTap();
						
						PointerManager.instance.UseCurrentEvent();
					}
				}
			}
		}
	}
}
