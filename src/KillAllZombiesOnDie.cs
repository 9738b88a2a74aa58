/*
 * Kills every object tagged "Attacker" when this object's DamageReceiver reports its death.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class KillAllZombiesOnDie : MonoBehaviour
{
    public virtual void Awake ()
    {
        this.GetComponent<DamageReceiver>().AddKillListener(OnKilled);
    }
		
    public virtual void OnKilled (DamageReceiver dr, DamageInfo dmg)
    {
        GameObject[] victims = GameObject.FindGameObjectsWithTag("Attacker");
        for (int i = 0; i < victims.Length; i++)
            victims[i].SendMessage("applyPierce", new DamageInfo(float.MaxValue), SendMessageOptions.DontRequireReceiver);
    }   

    public virtual void Main ()
    {
    }
}
