/*
 * Turns a pivot toward the selected target and, once it is aimed closely enough, plays a strike
 * animation, applies damage at the hit moment, then waits through a reload before re-enabling
 * itself. Targeting pushes selections into OnSelectTarget, and LateUpdate aims and launches the
 * applyDamage coroutine, which runs reload inline. The lockedTarget field stays set from launch
 * until that coroutine ends, so only one strike is in flight at a time. The reloading flag keeps a
 * target change from re-enabling the component mid-reload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class HammerControl : MonoBehaviour
{
    public float instantKillProbability;
    public int hitFrame;
    public float hitTime = 0.1f;
    public float reloadDelay;
    public float rotationSpeed = Mathf.Infinity;
    public Transform target;
    public AudioClip releaseSfx;
    public AudioClip loadSfx;
    public GameObject hitFX;
    public Transform moveHelper;
    bool reloading = false;
    Properties props;
    Animation anim;
    Transform lockedTarget;
    public virtual void  Awake()
    {
        anim = GetComponentInChildren<Animation>();
        props = GetComponent<Properties>();
        GetComponent<Targeting>().AddTargetListener(OnSelectTarget);
        // With no pivot assigned, the first child named "move_helper" is used.
        if(!moveHelper)
        {
            foreach(Transform t in GetComponentsInChildren<Transform>())
            {
                if(t.name != "move_helper")
                    continue;
                moveHelper = t;
                break;
            }
        }
    }

    public virtual void  OnSelectTarget( Transform t  ) {
        if (target == t)
            return;
        target = t;
        // A new target during a reload leaves the component off; reload re-enables it at its end.
        enabled = !reloading && target != null;   
    }

    public virtual void  LateUpdate() {
        // Cuts leftover audio once the strike animation has finished.
        if (!anim.isPlaying && audio.isPlaying)
            audio.Stop();
        if (target == null)
            enabled = false; else
        {
            // Skips aiming while time is paused, so no strike starts when no time has passed.
            if (Time.deltaTime==0)
                return;
            var rot = Quaternion.LookRotation(target.position - moveHelper.position);
            float threshold;
            // Pitch is zeroed so the pivot only turns around the vertical axis.
            var ea = rot.eulerAngles; ea.x = 0; rot.eulerAngles = ea;
            moveHelper.rotation = Quaternion.RotateTowards(moveHelper.rotation, rot, rotationSpeed * Time.deltaTime);
            threshold = hitTime * rotationSpeed;
            // The allowed aim error is what the pivot could still turn during hitTime, less 70
            // degrees, but never under 5. With hitTime 0.1 and rotationSpeed 900 it is 20 degrees,
            // at 500 it is 5, and at the default infinite speed any angle passes.
            threshold = Mathf.Max(5f, threshold - 70f);
            if (Quaternion.Angle(moveHelper.rotation, rot) > threshold)
                return;
            if (lockedTarget != null)
                return;
            lockedTarget = target;
            StartCoroutine(applyDamage());
        }
    }

    public virtual float hitSpeed {
        // Animation speed that reaches hitFrame exactly at hitTime: frame 6 at 30 fps is 0.2 s
        // into the clip, so with hitTime 0.1 the speed is 2.
        get { return hitFrame / anim.clip.frameRate / hitTime;}
    }

    public virtual IEnumerator applyDamage() {
        if(releaseSfx)
            audio.PlayOneShot(releaseSfx);
        SendMessage("OnPlaySound", SendMessageOptions.DontRequireReceiver);
        anim.Rewind();
        anim.Play();
        setAnimationSpeed(hitSpeed);
        yield return new WaitForSeconds(hitTime);
        // Damage lands only if the selection did not change during the swing; otherwise no reload
        // follows and aiming resumes at once.
        if (lockedTarget!=null && lockedTarget == target) {
            if(hitFX)
                GameObject.Instantiate(hitFX, lockedTarget.transform.position, lockedTarget.transform.rotation);
            DamageInfo dmg = props.getDamageInfo(lockedTarget);
            dmg.point = lockedTarget.position + Vector3.up*1.5f;
            if(Random.value < instantKillProbability)
                dmg.power = float.MaxValue;
            lockedTarget.SendMessage("applyPierce", dmg);
            // Stepping reload's enumerator here keeps lockedTarget set until the reload ends,
            // which blocks new strikes.
            IEnumerator reloading = reload();
            while (reloading.MoveNext())
                yield return reloading.Current;
        }
        lockedTarget = null;
    } 

    public virtual IEnumerator reload() {
        enabled = false;
        reloading = true;
        setAnimationSpeed (1f);
        yield return new WaitForSeconds(reloadDelay);
                audio.PlayOneShot(loadSfx);
        float timeScale = 1f;
        setAnimationSpeed(timeScale);
        yield return new WaitForSeconds(props.getReloadTime());
        reloading = false;
        enabled = target != null;
    }

    public virtual void  setAnimationSpeed( float timeScale  ) {
        foreach (AnimationState state in anim)
        {
            state.speed = timeScale;
        }
    }

}
