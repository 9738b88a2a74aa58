/*
 * A timed boost applied through reflection. On enable it multiplies a named float field of a named
 * component on every object tagged applyTag by 1 + precentChange/100. It destroys itself after
 * timeOut, and on disable divides the same objects back. With precentChange 5 the factor is 1.05,
 * so 10 becomes 10.5 and later returns to 10.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class TemporaryGunBoost : MonoBehaviour
{
	    public	GUIContent gui;
	
	public float precentChange;
	
	public float timeOut;
	
		public String propertyName;
	
	public String applyTag;
	
		public String componentName;
	
		public AudioClip collectedSfx;
	
	private GameObject[] altered;
	
		[NonSerialized]
		public 	float progress;

	public TemporaryGunBoost()
	{
	    precentChange = 5;
        timeOut = 5;
        altered = new GameObject[0];
    }

    public virtual void PickedUp() {
		transform.parent = null;
	}

	public virtual void Reset() {
		enabled = false;
	}

	public virtual void OnEnable() {
		// Only objects tagged at this moment are changed and later restored; objects tagged
		// afterwards are never touched.
		altered = GameObject.FindGameObjectsWithTag(applyTag);
		foreach(GameObject go in altered) {
			var component = go.GetComponent(componentName);
			if(!component)
				continue;
			var field = component.GetType().GetField(propertyName);
			field.SetValue(component, Convert.ToSingle(field.GetValue(component)) * (1 + precentChange / 100));
		}
		Destroy(this.gameObject, timeOut);
	}

	public virtual void OnDisable() {
		foreach(GameObject go in altered) {
			// Objects destroyed during the boost are skipped when restoring.
			if(!go)
				continue;
			var component = go.GetComponent(componentName);
			if(!component)
				continue;
			var field = component.GetType().GetField(propertyName);
			field.SetValue(component, Convert.ToSingle(field.GetValue(component)) / (1 + precentChange / 100));
		}
	}

	public virtual void Update() {
		// progress rises from 0 to 1 over timeOut seconds of scaled time.
		progress += Time.deltaTime / timeOut;
	}
}
