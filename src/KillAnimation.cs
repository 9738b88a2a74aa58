/*
 * Plays a death sequence when the DamageReceiver on the same object reports a kill. Awake collects
 * the "death" clips and registers OnKilled. OnKilled then picks either a custom kill effect from
 * the damage info or a random death clip, and starts die with the clip length as the delay. die
 * spawns the effect, waits, clears the tag, fades or sinks the body, and finally hands the object
 * to Recycling.Destroy.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class KillAnimation : MonoBehaviour
{
    [HideInInspector]
    public AnimationClip deathClip;
    AnimationClip[] deathClips;
    public Transform fx;
    public float fxDelay;
    public bool destroy = true;
    public float destroyDelayMin = 1, destroyDelayMax = 3;
    public float sinkSpeed = 2;
    public bool canUseCustomKillFX = true;

    public Shader disappearShader;

    private DamageReceiver dr;

    public KillAnimation ()
    {
        // At construction deathClip has not been set from the inspector yet. Awake replaces this
        // array with the clips found on the child Animation.
        deathClips = new AnimationClip[] {deathClip};
    }

    public virtual void Awake ()
    {
        Animation animation = this.GetComponentInChildren<Animation>();
        UnityScript.Lang.Array clips = new UnityScript.Lang.Array();
        foreach (AnimationState clip in animation) {
            // The match is case-sensitive, so only clip names containing lowercase "death" are
            // used.
            if (clip.clip.name.Contains("death"))
                clips.Add (clip.clip);
        }
        
        deathClips = (clips.ToBuiltin(typeof(AnimationClip)) as AnimationClip[]);
        dr = this.GetComponent<DamageReceiver>();
        dr.AddKillListener(OnKilled);
    }

    public virtual void OnKilled (DamageReceiver dr, DamageInfo dmg)
    {
        Animation animations = (Animation) GetComponentInChildren(typeof(Animation));
        float delay = 0;
        // A custom kill effect overwrites fx for good and skips the death clip. The delay then
        // stays 0, so die skips sinking and fading.
        if (dmg.customKillFX!=null && canUseCustomKillFX)
            fx = dmg.customKillFX;
        else if (animations)
        {
            if (deathClips.Length > 0)
            {
                AnimationClip clip = deathClips[UnityEngine.Random.Range(0, deathClips.Length)];
                if (clip)
                {
                    animations.CrossFade(clip.name);
                    delay = clip.length;
                }
            }

            // Every animation state is rewound to the start at normal speed, including the clip
            // that was just cross-faded.
            foreach (AnimationState animState in animations)
            {
                animState.speed = 1;
                animState.time = 0;
            }

            
        }
        
        StartCoroutine(die(delay));
    }
    
    public virtual IEnumerator die (float delay)
    {        
        if (fx)
        {
            Transform shadow = transform.Find("Shadow");
            if (shadow != null) shadow.gameObject.SetActiveRecursively(false);
            yield return new WaitForSeconds(fxDelay);
            // The effect delay is taken out of the remaining wait. For example, a 2 s clip with
            // fxDelay 0.5 leaves 1.5, and the next step waits 0.75.
            delay -= fxDelay;
            Recycling.Instantiate(fx, Geometry.GetCenter(gameObject) - Vector3.forward, Quaternion.identity);
        }
        yield return new WaitForSeconds(delay * 0.5f);
        if (delay > 0)
        {            
            // Clearing the tag removes the body from tag searches, such as the "Attacker" search
            // in KillAllZombiesOnDie. A DeathFocus object keeps its tag.
            if (GetComponent<DeathFocus>() == null)
               gameObject.tag = "Untagged";

            yield return new WaitForSeconds(UnityEngine.Random.Range(destroyDelayMin, destroyDelayMax));
            if (disappearShader) 
                yield return StartCoroutine(Disappear());
            else 
                yield return StartCoroutine(Sink());
        }
        if (destroy)
            Recycling.Destroy(gameObject);
    }
    
    public virtual IEnumerator Sink()
    {
        // Moves the body down at sinkSpeed units per second until it is below y = -2. A sinkSpeed
        // of zero or less ends the loop at once.
        while (transform.position.y > -2 && sinkSpeed > 0)
        {            
            transform.Translate(0, -sinkSpeed * Time.deltaTime, 0);            
            yield return new WaitForEndOfFrame();
        }
    }
    
    public virtual IEnumerator Disappear()
    {
        Renderer[] renderers = dr.Renderers;   
        Color color = Color.white;
        // Real time is used, so the one-second fade still runs when Time.timeScale is changed.
        float startTime = Time.realtimeSinceStartup;
        float disappearTime = 1;
        while (color.a > 0)
        {
            foreach (Renderer r in renderers)
            {
                if (r.material.shader != disappearShader)
                    r.material.shader = disappearShader;
                   
                r.material.SetColor("_MultiplyColor", color);
            }
            
            
                
            // Lerp clamps its input, so alpha reaches 0 after disappearTime seconds and the loop
            // ends.
            color.a = Mathf.Lerp(1, 0, (Time.realtimeSinceStartup - startTime) / disappearTime);                
            yield return new WaitForEndOfFrame();
        }
    }
    
    public virtual void Reset ()
    {
        // Turns this component off.
        this.enabled = false;
    }
    public virtual void Main ()
    {
    }
}
