/*
 * Each frame, stores in the static realTimeDelta the wall-clock seconds since the previous Update,
 * unaffected by Time.timeScale. Because time starts at zero, the first delta equals the time since
 * startup.
 */
using System;
using UnityEngine;

[Serializable]
public class RealTimeKeeper : MonoBehaviour
{
    [NonSerialized]
    public static float realTimeDelta;
    public float time;

    public virtual void Awake()
    {
    }

    public virtual void Main()
    {
    }

    public virtual void Update()
    {
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        realTimeDelta = realtimeSinceStartup - this.time;
        this.time = realtimeSinceStartup;
    }
}
