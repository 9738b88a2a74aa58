/*
 * Creates one particle emitter instance in Awake with emission and autodestruct off, so it
 * persists and is reused; shoot moves it to the given point and rotation and emits a burst.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ShotFX : MonoBehaviour
{
    public ParticleEmitter fx;
    private ParticleEmitter fxInst;

    public virtual void Awake() {
        fxInst = Instantiate(fx, this.transform.position, this.transform.rotation) as ParticleEmitter;
        fxInst.emit = false;
        fxInst.GetComponent<ParticleAnimator>().autodestruct = false;
    }
    
    public virtual void shoot(Vector3 point, Quaternion rot) {
        this.fxInst.transform.position = point;
        this.fxInst.transform.rotation = rot;
        this.fxInst.Emit();
    }

    public virtual void Main() {
    }
}
