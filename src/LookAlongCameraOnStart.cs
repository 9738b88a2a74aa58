/*
 * Copies the main camera's rotation on Start, and again through a zero-delay Invoke when a
 * recycled instance is rewoken.
 */
using UnityEngine;

[System.Serializable]
public class LookAlongCameraOnStart : MonoBehaviour, IRecycled
{

    public virtual void Rewake(GameObject prefab) {
        Invoke("Start", 0);
    }
    public virtual void  Start() {
        if (!Camera.mainCamera)
            return;
        transform.rotation = Camera.mainCamera.transform.rotation;
    }
}
