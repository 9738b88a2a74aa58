/*
 * Fits a beam's length to the first blocker in front of it and applies damage to everything along
 * that length. Awake flattens the beam to horizontal and sphere-casts forward over its z scale,
 * then shortens z to the hit distance. Rewake restores the prefab's length first, so a reused
 * instance measures again from full length. setDamage sweeps the same sphere along the beam over
 * targetLayer and also hits the stored blocker.
 */
using UnityEngine;

[System.Serializable]
public class LaserBeam : MonoBehaviour, IRecycled
{
    public LayerMask blockingLayer;
    public LayerMask targetLayer;
    public float rayRadius=0.3f;
    public float rayLevel = 0.5f;
    RaycastHit blocker;
    
    public virtual void  Awake() {
        var rot = this.transform.rotation;
        var ea = rot.eulerAngles; ea.x = 0; rot.eulerAngles = ea;
        this.transform.rotation = rot;
        if(Physics.SphereCast(raySourcePosition(), rayRadius, this.transform.forward, out blocker, this.transform.localScale.z, blockingLayer.value)) {
            // Distance is measured from the transform position, not from the raised ray source.
            float distance = Vector3.Distance(this.transform.position, blocker.point);
            Vector3 scale = this.transform.localScale;scale.z = distance; this.transform.localScale = scale;
        }
    }
    
    public virtual void Rewake(GameObject prefab) {
        float z = prefab.GetComponent<LaserBeam>().transform.localScale.z;
        var localScale = this.transform.localScale;localScale.z = z; this.transform.localScale = localScale;
        Awake();
    }

    public virtual Vector3 raySourcePosition() {
        Vector3 pos = this.transform.position;
        // Rays start at the fixed world height rayLevel, not at the object's own height.
        pos.y = rayLevel;
        return pos;
    }
    
    public virtual void setDamage(DamageInfo damage) {
        foreach (GameObject g in Geometry.SphereCastAll(raySourcePosition(),
                                                      this.transform.forward,
                                                      rayRadius, this.transform.localScale.z, targetLayer)) {
            g.SendMessage("applyPierce", damage, SendMessageOptions.DontRequireReceiver);
        }
        if(blocker.transform)
            blocker.transform.SendMessage("applyPierce", damage, SendMessageOptions.DontRequireReceiver);
    }
}
