using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (Properties))]
[Serializable]
public class TeslaGunControl : MonoBehaviour {

	public LightningBolt lightning;
    public int maxTargets = 1;
    public string sourceName;
    public AnimationCurve damageCurve;

    private Properties props;
    private Animation anim;
	private LightningBeam[] beams = new LightningBeam[0];
    private ICollection<Transform> inRange;
    /// <summary>
    /// Set by the range listener and consumed in UpdateTargets, so retargeting happens at most once
    /// per frame and only after a change.
    /// </summary>
    private bool inRangeChanged = false;
    private Transform source;
		
	[Serializable]
	public class LightningBeam {
		public LightningBolt lightning;
		public float t;
		public DamageReceiver dr;
		public LightningBeam(LightningBolt inst) {
			lightning = inst;
			t = Time.time;
		}

		public virtual  void SetTarget (Transform target)
		{
			if(target) {
				lightning.SetTarget(target, Geometry.GetCenter(target.gameObject) - target.transform.position);
				dr = target.GetComponent<DamageReceiver>();
				t = Time.time;
			}
			else {
				lightning.target = null;
				dr = null;
			}
		}

	}

    public virtual void Awake() {
        props = this.GetComponent<Properties>();
        anim = this.GetComponentInChildren<Animation>();
        Targeting targeting = this.GetComponent<Targeting>();
        targeting.AddRangeListener(this.OnTargetsInRange);
    }

    public virtual void OnTargetsInRange (ICollection<Transform> inRange) {
        inRangeChanged = true;
        this.inRange = inRange;
    }

    public virtual void UpdateTargets () {
        if(!inRangeChanged)
            return;
        inRangeChanged = false;

        // Changing maxTargets at runtime starts over with an array of empty beams; the old beams'
        // lightning is destroyed.
        if(beams.Length != maxTargets) {
            foreach(LightningBeam old in beams)
                if(old != null) Destroy(old.lightning.gameObject);
            beams = new LightningBeam[maxTargets];
        }
        Properties props = (Properties)this.GetComponent(typeof(Properties));

        // Copy the targets and sort so the ones furthest from the goal come first
        List<Transform> targets = new List<Transform>(inRange);
        // If there's no movement component it means the bot died already and it's awaiting
        // destruction.
        targets.Sort((Transform x, Transform y) => {
                Movement xm = x.GetComponent<Movement>();
                Movement ym = y.GetComponent<Movement>();
                if(!xm || !ym)
                    return 0;

                float xd = xm.getDistanceToGoal();
                float yd = ym.getDistanceToGoal();
                if(xd < yd) {
                    return +1;
                } else if(xd > yd) {
                    return -1;
                } else {
                    return 0;
                }
            });

		for(int i = 0; i < beams.Length; ++i) {
			if(beams[i] == null) {
			    LightningBolt inst = (LightningBolt) Instantiate(lightning, findSource().position, transform.rotation);
				
				inst.transform.parent = transform;
				
				beams[i] = new LightningBeam(inst);
			}
			LightningBeam lc = beams[i];
			
			// If the current lightning already is hitting one of the potential 
			// targets, keep it
			if(targets.Contains(lc.lightning.target)) {
				targets.Remove(lc.lightning.target);
			}
			else {
				// If we found a suitable target assign it to this beam
				if(targets.Count > 0) {
                    beams[i].SetTarget(targets[0]);
					targets.RemoveAt(0);
                    
                    // Sound and spark reset happen only when a beam gains a new target, not when
                    // it keeps one.
                    this.SendMessage("OnPlaySound", SendMessageOptions.DontRequireReceiver);
			        if(!this.audio.isPlaying)
                        AudioManager.instance.Play("teslaGun", this.audio);
                
                    // Clear the particle systems on the spark to make it jump
                    foreach(Transform t in beams[i].lightning.transform) {
                        if(t.GetComponent(typeof(LightningBolt)))
                            Destroy(t.gameObject);
                    }
				}
                // Otherwise turn off.
                else {
                    beams[i].SetTarget(null);
                    // Clear the particle systems on the spark to make it jump
                    foreach(Transform t in beams[i].lightning.transform)
                    {
                        if(t.GetComponent(typeof(LightningBolt)))
                            Destroy(t.gameObject);
                    }
                }
			}
		}

        if(!anim)
            return;
        
        // The fire_start sequence runs only from idle, so range changes while already firing don't
        // restart it.
        if (inRange.Count == 0) {
            // A fire_start sequence still running is stopped, so it does not go on to the loop.
            StopAllCoroutines();
            StartCoroutine(PlayAnimSequence(new AnimationState[]{anim["fire_stop"], anim["idle"]}));
        }
        else {
            if(anim["idle"] != null && anim["idle"].enabled) {
                StartCoroutine(PlayAnimSequence(new AnimationState[]{anim["fire_start"], anim["fire_loop"]}));
            }
        }
    }

    /// <summary>
    /// Plays each non-null state for its clip length, one after another.
    /// </summary>
    public virtual IEnumerator PlayAnimSequence (AnimationState[] states) {
        foreach(AnimationState state in states) {
            if(state == null) {
                continue;
            }
            anim.Play(state.name);
            yield return new WaitForSeconds(state.length);
        }
    }

    public virtual Transform findSource () {
        // The lookup result is cached after the first call that finds the child.
        return source ? source : (source = transform.Find(sourceName));
    }

	public virtual void Update () {
		UpdateTargets();
		Color c = lightning.color;

		// damageCurve must have at least one key. Its last key time is the reference duration for
		// beam intensity.
		float maxTime = damageCurve[damageCurve.length-1].time;
		
		
		foreach(LightningBeam lb in beams) {
			// Assumes beams with targets come first; the loop stops at the first idle beam.
			if(!lb.lightning.target) {
                break;
			}
			float t = Time.time - lb.t;

            DamageInfo di = props.getDamageInfo(lb.lightning.target);
            di.electricDamage = true;
            // Scaling by deltaTime makes the curve a damage rate per second, evaluated at how long
            // this beam has held its target.
            di.power = di.power * (damageCurve.Evaluate(t) * Time.deltaTime);
            di.customKillFXs = props.customKillFXs;
			lb.lightning.target.SendMessage("applyPierce", di);
			
			// Example: t = 0 gives 0.5 and t = maxTime gives 1.0. It keeps rising past maxTime.
			float timeRatio = (1.0f + t / maxTime) * .5f;
			
			lb.lightning.color = c * timeRatio;

			
			// Add more arcs when more intense
			if(Mathf.FloorToInt(lb.lightning.color.a) > lb.lightning.transform.childCount) {
				// Caps each beam at three child arcs.
				if(lb.lightning.transform.childCount < 3) {
				// Need to clip out the possible 'parent GameObject'
					Transform parent = lb.lightning.transform;
					if(parent.transform.childCount > 0)
						parent = parent.transform.GetChild(0);
					// Need to incremenet children
					Transform inst = (Transform)Instantiate(parent, lb.lightning.transform.position, lb.lightning.transform.rotation);
					inst.transform.parent = lb.lightning.transform;
                    this.SendMessage("OnPlaySound", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

        //If no beams in turret are actively killing creeps, stop the turrent/sound
        if(beams.Length == 0 || !beams[0].lightning.target)
            this.audio.Stop();

	}
}
