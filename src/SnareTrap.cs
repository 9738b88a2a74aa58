/*
 * A one-shot trap: when targets come into range it snares one of them, damages it, holds its
 * movement for holdTime with stun stars overhead, then plays its own animation backwards and
 * destroys itself. Targeting feeds range updates into OnTargetsInRange, which only enables the
 * component so the next Update makes a single choice. Once a target is chosen, the listener is
 * removed and disposable is cleared, so neither new range updates nor Dispose can start a second
 * sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Properties))]
[System.Serializable]
public class SnareTrap : MonoBehaviour
{
    public float applyDamageTime;
    public float holdTime;
    public float destroyTime = 0.5f;
    Animation anim;
    bool disposable = true;
    Properties props;
    ICollection<Transform> targets;
    public RandomSfx randomSfx;
    public Recycling stunStars;

    public virtual void  Awake() {
        anim = GetComponentInChildren<Animation>();
        props = GetComponent<Properties>();
        GetComponent<Targeting>().AddRangeListener(OnTargetsInRange);
        randomSfx = transform.GetComponent<RandomSfx>();
    }

    public virtual void  OnTargetsInRange( ICollection<Transform>  inRange  ) {
        targets = inRange;
        enabled = true;
    }

    public virtual void  Update() {
        // Each range update earns one pass, because the component turns itself off straight away.
        enabled = false;
        if (targets == null || targets.Count == 0)
            return;
        var iterator = targets.GetEnumerator();
        Movement movement = null;
        while (true) {
            // When no target qualifies, the trap stays armed and keeps listening.
            if (!iterator.MoveNext())
                return;
            movement = iterator.Current.GetComponent(typeof(Movement)) as Movement;
            float lastSnareTime = movement.getDistanceToFinish();
            // A previously snared receiver is skipped until it has covered more than twice the
            // range. With range 20, one snared at distance 100 is skipped at 70 (30 ≤ 40) and
            // taken at 50. Zero means never snared.
            if (movement.DamageReceiver.LastSnareTime != 0 && movement.DamageReceiver.LastSnareTime - lastSnareTime <= props.range*2)
                continue; 
            movement.DamageReceiver.LastSnareTime = lastSnareTime;
            break;
        }
        StartCoroutine(applyDamage(movement));
        disposable = false;
        GetComponent<Targeting>().RemoveRangeListener(OnTargetsInRange);
    }

    public virtual IEnumerator applyDamage(Movement movement) {
        anim.Play();
        if (audio)
        {
            if (randomSfx)
                randomSfx.OnPlaySound();
            audio.Play();
        }
        yield return new WaitForSeconds(applyDamageTime);
        if(movement!=null)
        {
            movement.SendMessage("applyPierce", props.getDamageInfo(movement), SendMessageOptions.DontRequireReceiver);
            Recycling stars = null;
            var damage_receiver = movement.DamageReceiver;
            // Stun stars appear 1 unit above the top of the target's bounds and follow it, but
            // only if it survived the hit.
            if (damage_receiver.health > 0)
            {
                Geometry geom = movement.GetComponent(typeof(Geometry)) as Geometry;
                stars = stunStars.Instantiate(movement.transform.position + new Vector3(0, geom.bounds.max.y + 1, 0), Quaternion.identity);
                stars.gameObject.SetActiveRecursively(true);
                (stars.GetComponent(typeof(AudioSource)) as AudioSource).Play();
                stars.transform.parent = movement.transform;
            }
            movement.enabled = false;
            yield return new WaitForSeconds(holdTime);
            // Movement resumes only if the target still exists and is alive.
            if (movement && damage_receiver.health > 0)
                movement.enabled = true;
            if (stars) {
                stars.transform.parent = null;
                stars.gameObject.SetActiveRecursively(false);
                stars.Destroy();
            }
        }
        anim.Play();
        AnimationState state = anim[anim.clip.name];
        state.time = state.length;
        // Replays the clip backwards from its end over destroyTime: a 1 s clip with destroyTime
        // 0.5 runs at speed -2, finishing as the object is destroyed.
        state.speed = -1*anim.clip.length/destroyTime;
        MonoBehaviour.Destroy(gameObject, destroyTime);
    }

    public virtual void  Dispose() {
        // Only an unfired trap is dismantled; passing null skips damage and goes straight to the
        // closing animation.
        if(!disposable)
            return;
        GetComponent<Targeting>().RemoveRangeListener(OnTargetsInRange);
        StartCoroutine(applyDamage(null));
    }

    public virtual void Main() {
    }
}
