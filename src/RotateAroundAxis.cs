/*
 * Rotates the object each frame by Speed degrees per axis, scaled by RealTimeKeeper.realTimeDelta
 * instead of Time.deltaTime.
 */
using UnityEngine;

public class RotateAroundAxis : MonoBehaviour
{
    public Vector3 Speed = new Vector3(0, 720, 0);
        
    void Update()
    {
        transform.Rotate(Speed * RealTimeKeeper.realTimeDelta);
    }
}
