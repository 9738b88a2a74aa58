/*
 * Sets the object's rotation to the main camera's every frame; does nothing without one.
 */
using UnityEngine;

[System.Serializable]
public class LookAlongCamera : MonoBehaviour
{
    public virtual void  LateUpdate() {
        if (!Camera.mainCamera)
            return;
        transform.rotation = Camera.mainCamera.transform.rotation;
    }

    public virtual void Main() {
    }
}
