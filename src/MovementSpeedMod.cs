using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class MovementSpeedMod : MonoBehaviour
{
	    public	GUIContent gui;
    
    public float change;
    
    public float timeOut;
    
    public AudioClip collectedSfx;
    
    [NonSerialized]
    public float progress;
    
    private bool applied;
    
    public MovementSpeedMod()
    {
        change = -0.5f;
        timeOut = 5;
    }
    
	public virtual void PickedUp() {
		this.transform.parent = null;
	}

	public virtual void Reset() {
		enabled = false;
	}

	public virtual void OnEnable() {
		Destroy(this.gameObject, timeOut);
		// A change of -0.5 halves the speed, and OnDisable divides by the same factor to undo it.
		MovementInterface.speedScale *= 1 + change;
		applied = true;
	}

	public virtual void OnDisable() {
		// The reversal happens only once the scale was applied, so a Reset before OnEnable never
		// undoes a scale that was not applied, and one after it does.
		if(applied)
			MovementInterface.speedScale /= 1 + change;
		applied = false;
	}

	public virtual void Update() {
		progress += Time.deltaTime / timeOut;
	}
}
