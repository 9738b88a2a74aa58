/*
 * Spawns the fx prefab at the object's center when its DamageReceiver reports a kill, optionally
 * destroying the object first.
 */
using UnityEngine;

[System.Serializable]
public class KillFX : MonoBehaviour
{
    public Transform fx;

    public bool destroy = true;

    public virtual void FireOnKill()
    {   
        // Unity defers Destroy until the end of the frame, so gameObject is still usable by
        // GetCenter below.
        if (destroy)
            Destroy(gameObject);
        
        Instantiate(fx, Geometry.GetCenter(gameObject), Quaternion.identity);
    }

    public virtual void OnKilled(DamageReceiver dr, DamageInfo dmg)
    {
        FireOnKill();
    }

    public virtual void Awake ()
    {
        if (GetComponent<DamageReceiver>())
            GetComponent<DamageReceiver>().AddKillListener((DamageReceiver dr, DamageInfo dmg) => OnKilled(dr, dmg));
    }

    public virtual void Main()
    {
    }
}
