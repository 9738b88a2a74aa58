/*
 * Aims and fires a turret at whatever target its Targeting component reports. Awake finds the
 * rotating part and the barrel, caches the squared muzzle speed and a pivot point, and subscribes
 * setTarget to Targeting. setTarget starts a single shooting loop. Each shot plays the shot
 * animation and sound, predicts an intercept point, turns toward it during the shot delay, spawns
 * a recycled projectile and waits out the reload. shoot rewrites projectileSpeed and
 * muzzleSpeedPow, and spawnProjectile and RotateTowardsTarget read them afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
[RequireComponent(typeof(Targeting))]
public class TurretControl : MonoBehaviour
{
    public float muzzleSpeed = 50f;     // Speed of shell
    public float animationShotTime = 0;
    public string audioChannel = null;
    public float animSpeed = 1;

    private Transform currentTarget;    // Current target

    public KineticBehaviour ammunition;

    public float maxXAngle = 360;

    public Vector3 barrel = new Vector3(0, 1, 0);
    private string barrelName = "Barrel";
    private string moveHelperName = "move_helper";
    private Transform barrelTransform;

    /// <summary>
    /// World position of the "Barrel" child if one exists, otherwise the barrel offset taken in
    /// moveHelper's local space; the setter turns a world point back into that local offset.
    /// </summary>
    public virtual Vector3 projectileSpawnPoint
    {
        get { return barrelTransform != null ? barrelTransform.position : moveHelper.TransformPoint(barrel); }
        set { barrel = moveHelper.InverseTransformPoint(value); }
    }

    /// <summary>
    /// Returns the predicted aim point in xyz and the flight time minus aheadTime in w, first as if
    /// the target kept its current velocity, then following its path points while it would pass
    /// them within the flight time.
    /// </summary>
    public static Vector4 estimateHitPoint(Movement target, Vector3 center, float muzzleSpeedPow, float aheadTime, float delay)
    {
        Geometry geometry = target.GetComponent<Geometry>();
        // TransformDirection rotates the local geometry center without moving it, so it can be
        // added to any point on the path.
        var globalCenter = target.transform.TransformDirection(geometry.localCenter);

        var v = target.getVelocity();
        // Moves the aim point back by aheadTime, the time the shell spends inside the turret
        // before leaving the barrel.
        var aim = target.transform.position + globalCenter - v * aheadTime;
        var estimatedFlyTime = estimateHitTime(aim + v * delay, v, center, muzzleSpeedPow) + delay;

        var nextPoint = target.lastPoint.next;
        if (nextPoint)
        {
            var nextSpeed = target.CurrentSpeed;

            var v1 = nextPoint.position + globalCenter - aim;
            // Squared lengths are compared to avoid square roots: at speed 5 for 2 s the target
            // covers 10 units, so a point 6 units ahead (100 > 36) is passed and the estimate
            // moves on to the next segment.
            while (v.sqrMagnitude * estimatedFlyTime * estimatedFlyTime > v1.sqrMagnitude)
            {
                // The aim is moved back along the new heading by the time needed to reach
                // nextPoint, so extrapolating it by that time lands exactly on nextPoint.
                var pointFlyTime = v1.magnitude / nextSpeed;
                v = nextPoint.transform.forward * nextSpeed;
                aim = nextPoint.position + globalCenter - v * pointFlyTime;
                estimatedFlyTime = estimateHitTime(aim + v * delay, v, center, muzzleSpeedPow) + delay;

                // At the last path point the loop stops and keeps the last heading.
                if (!nextPoint.next) break;
                v1 += nextPoint.next.position - nextPoint.position;
                nextPoint = nextPoint.next;
            }
        }

        // Extrapolates along the final velocity by the whole flight time.
        aim += v * estimatedFlyTime;
        estimatedFlyTime -= aheadTime;

        return new Vector4(aim.x, aim.y, aim.z, estimatedFlyTime);
    }

    public static Vector4 estimateHitPoint(Transform target, Vector3 barrel, float muzzleSpeedPow, float aheadTime, float delay)
    {
        var movement = target.GetComponent<Movement>();
        if (movement)
            return estimateHitPoint(movement, barrel, muzzleSpeedPow, aheadTime, delay);

        // A target with no Movement is treated as standing still at its geometry center.
        var aim = Geometry.GetCenter(target.gameObject);
        var estimatedFlyTime = estimateHitTime(aim, Vector3.zero, barrel, muzzleSpeedPow) - aheadTime + delay;
        return new Vector4(aim.x, aim.y, aim.z, estimatedFlyTime);
    }

    // /see http://www.gamedev.ru/code/forum/?id=92687&page=4#m143
    public static float estimateHitTime(
        Vector3 aim, Vector3 v, Vector3 barrel, float muzzleSpeedPow)
    {
        // An infinite muzzle speed means an instant hit.
        if (muzzleSpeedPow == float.PositiveInfinity) return 0;

        // Solves |relPos + v·t|² = s²·t² for t, the quadratic (v² − s²)t² + 2(v·relPos)t + relPos²
        // = 0, where muzzleSpeedPow is s².
        Vector3 relPos = aim - barrel;
        float a = v.sqrMagnitude - muzzleSpeedPow;
        float b = 2 * Vector3.Dot(v, relPos);
        float c = relPos.sqrMagnitude;

        float d = b * b - 4 * a * c; // determinant
        float sqrt = Mathf.Sqrt(d);

        float t1 = (-sqrt - b) / (2 * a);
        float t2 = (sqrt - b) / (2 * a);

        // Picks t1 when it is not negative. A still target 100 units away with s = 50 gives a =
        // −2500, b = 0, c = 10000, sqrt = 10000, t1 = 2, t2 = −2, so it returns 2.
        return t1 >= 0 ? t1 : t2;
    }


    private Animation myAnim;

    private Properties props;

    public Transform moveHelper;

    // Use this for initialization
    public virtual void Awake()
    {
        // Looks up move_helper by name and falls back to the first child.
        if (moveHelper == null)
            moveHelper = FindChild(moveHelperName);
        if (moveHelper == null) moveHelper = transform.GetChild(0);

        randomSfx = GetComponent<RandomSfx>();

        barrelTransform = FindChild(barrelName);

        myAnim = GetComponentInChildren<Animation>();

        props = GetComponent<Properties>();

        muzzleSpeedPow = muzzleSpeed * muzzleSpeed;
        // The pivot point is lifted to the spawn height, so muzzleTime measures only the
        // horizontal barrel length covered at muzzle speed.
        center = moveHelper.position;
        center.y = projectileSpawnPoint.y;
        muzzleTime = Vector3.Distance(center, projectileSpawnPoint) / muzzleSpeed;

        shotFx = GetComponent<ShotFX>();

        GetComponent<Targeting>().AddTargetListener(setTarget);
    }

    private float muzzleSpeedPow;
    private Vector3 center;
    private float muzzleTime;

    private ShotFX shotFx;
    private RandomSfx randomSfx;

    private Recycling ammoRecycler;

    /// <summary>
    /// Returns the first transform with that name among this object and its descendants, including
    /// this object itself.
    /// </summary>
    public virtual new Transform FindChild(string childName)
    {
        // Loop over all child transforms
        foreach (var t in GetComponentsInChildren<Transform>())
        {
            if (t.name == childName)
                return t;
        }
        return null;
    }



    /*
	 * Get target from Auto targeting
	 */
    public virtual void setTarget(Transform t)
    {
        currentTarget = t;

        // Only one shooting loop runs at a time; a later call only swaps the target that loop
        // reads.
        if (isShooting == null)
            isShooting = StartCoroutine(shooting());
    }


    /*
	 * Stop all animation and sounds
	 */
    public virtual void stopAnimation()
    {
        Animation anim = getAnim();

        anim.Stop();
    }

    private Animation getAnim()
    {
        return myAnim;
    }

    public virtual Vector3 GetHitPoint(Vector4 hit)
    {
        // Keeps the aim height no lower than the spawn point: a hit at y = −2 with the spawn at
        // 1.5 is aimed at 1.5.
        return new Vector3(hit.x, Mathf.Max(hit.y, projectileSpawnPoint.y), hit.z);
    }

    public virtual IEnumerator RotateTowardsTarget(Transform target, float duration, Vector4 hit)
    {
        var shotTime = Time.time + duration;
        // Allows a half turn within the time available: 0.5 s gives 360°/s.
        var maxRotationSpeed = 180.0f / duration; // 180 deg for 1 sec

        var targetSpeed = 0.0f;
        Movement movement = target.GetComponent<Movement>();
        // NaN never equals any speed, so the hit point is recomputed on the first frame when the
        // target has a Movement.
        targetSpeed = float.NaN;

        while (duration > 0)
        {
            // aborting rotation
            if (!target || !moveHelper) break;

            if (movement && movement.CurrentSpeed != targetSpeed)
            {
                targetSpeed = movement.CurrentSpeed;
                // The remaining duration is passed as the delay, so the prediction stays tied to
                // the planned moment of firing.
                hit = estimateHitPoint(movement, center, muzzleSpeedPow, muzzleTime, duration);
            }

            var aim = GetHitPoint(hit);

            // Skipped when the turret root is the rotating part itself or while time is stopped.
            if (moveHelper != transform && Time.deltaTime > 0)
                if (maxRotationSpeed != float.PositiveInfinity)
                {
                    var targetRotation = Quaternion.LookRotation(aim - center);
                    // For an upward look the Euler x angle lies near 360; raising it to at least
                    // 360 − maxXAngle limits the elevation, so maxXAngle 30 allows at most 30° up,
                    // and the default 360 sets no limit.
                    if (aim.y > projectileSpawnPoint.y)
                    {
                        var eulers = targetRotation.eulerAngles;
                        eulers.x = Mathf.Max(eulers.x, 360 - maxXAngle);
                        targetRotation.eulerAngles = eulers;
                    }

                    moveHelper.rotation = Quaternion.RotateTowards(moveHelper.rotation, targetRotation, maxRotationSpeed * Time.deltaTime);
                }
                else
                    moveHelper.LookAt(aim);

            yield return 0;
            duration = shotTime - Time.time;
        }
    }

    public virtual void setAnimationTime(float timeLeft)
    {
        var anim = getAnim();
        var state = anim[anim.clip.name];
        // Scales playback so the default clip fills timeLeft: a 2 s clip with timeLeft 0.5 plays
        // at speed 4.
        state.speed = state.clip.length / timeLeft;
    }

    public virtual IEnumerator reload()
    {
        var anim = getAnim();
        if (anim != null && anim.clip.wrapMode != WrapMode.Once && anim["reload"])
        {
            var reloadState = anim.PlayQueued("reload");
            // The reload clip is stretched over the reload time left after the shot clip, with at
            // least 0.01 s to keep the divisor positive.
            reloadState.speed = reloadState.clip.length / Mathf.Max(0.01f, props.getReloadTime() - anim.clip.length);
        }

        // The shot delay has already passed by now: reload 3 s with animationShotTime 1 and
        // animSpeed 2 waits 2.5 s.
        var reloadTime = props.getReloadTime() - animationShotTime / animSpeed;
        yield return new WaitForSeconds(reloadTime);
    }

    public virtual void startShot()
    {
        var anim = getAnim();
        if (anim)
        {
            anim.Rewind();
            anim.Blend(anim.clip.name);
            // Passing clip.length / animSpeed makes the clip play at exactly animSpeed.
            setAnimationTime(anim.clip.length / animSpeed);
        }

        if (audio)
        {
            if (randomSfx != null) randomSfx.OnPlaySound();
            if (!string.IsNullOrEmpty(audioChannel) && AudioManager.instance)
                AudioManager.instance.Play(audioChannel, audio);
            else
                audio.Play();
        }
    }

    public Coroutine isShooting;

    public virtual IEnumerator shooting()
    {
        while (currentTarget != null)
        {
            yield return StartCoroutine(shoot(currentTarget));
            var targetRotation = Quaternion.Euler(0, moveHelper.rotation.eulerAngles.y, moveHelper.rotation.eulerAngles.z);

            // Once the target is lost, the pitch is levelled back toward zero at 50°/s; a new
            // target ends the levelling and the outer loop fires again.
            while (!currentTarget && Quaternion.Angle(targetRotation, moveHelper.rotation) > 0)
            {
                moveHelper.rotation = Quaternion.RotateTowards(moveHelper.rotation, targetRotation, 50 * Time.deltaTime);
                yield return 0;
            }
        }

        // Clearing the handle lets the next setTarget start a new loop.
        isShooting = null;
    }

    public virtual IEnumerator shoot(Transform target)
    {
        startShot();

        var delay = animationShotTime / animSpeed;
        // Each shot starts again from the full muzzle speed, undoing any slowdown from the
        // previous one.
        projectileSpeed = muzzleSpeed;
        muzzleSpeedPow = projectileSpeed * projectileSpeed;

        var hitPoint = estimateHitPoint(target, center, muzzleSpeedPow, muzzleTime, delay);

        var flyTime = hitPoint.w - delay;

        // With ballistic ammunition and a flight under 0.25 s, the shell is slowed to lob it:
        // flyTime 0.1 squares to 0.01, giving a factor of 0.475, so 50 becomes 23.75.
        if (ammunition.acceleration.y != 0 && flyTime < 0.25f)
        {
            flyTime *= flyTime;
            projectileSpeed *= 0.375f + flyTime * 10;
            muzzleSpeedPow = projectileSpeed * projectileSpeed;

            hitPoint = estimateHitPoint(target, center, muzzleSpeedPow, muzzleTime, delay);
        }

        // Turning runs alongside the wait, so the barrel moves during the shot animation.
        StartCoroutine(RotateTowardsTarget(target, delay, hitPoint));

        hitPoint.w -= delay;
        yield return new WaitForSeconds(delay);

        spawnProjectile(target, hitPoint);

        yield return StartCoroutine(reload());
    }

    private float projectileSpeed;

    public virtual void spawnProjectile(Transform target, Vector4 hit)
    {
        // A target that still exists is re-predicted from its current position with no delay left.
        if (target) hit = estimateHitPoint(target, center, muzzleSpeedPow, muzzleTime, 0);

        Vector3 aim = GetHitPoint(hit);
        var hitTime = hit.w;

        Debug.DrawLine(projectileSpawnPoint, aim, Color.yellow, hitTime);

        Vector3 direction = (aim - projectileSpawnPoint).normalized;

        Transform bullet = null;

        if (ammoRecycler == null)
            ammoRecycler = ammunition.GetComponent<Recycling>();

        var recyclingPart = ammoRecycler.Instantiate(projectileSpawnPoint, Quaternion.LookRotation(direction));
        bullet = recyclingPart.transform;

        KineticBehaviour move = bullet.GetComponent<KineticBehaviour>();
        // With an infinite muzzle speed the prefab's velocity is left as it is.
        if (muzzleSpeed != float.PositiveInfinity)
            move.velocity = direction * projectileSpeed;


        if (ammunition.acceleration.y != 0)
        {
            // These terms cancel the spawn height and gravity's drop over hitTime: with spawn y 1,
            // hitTime 0.5 and acceleration y −10, they add −2 + 2.5 = 0.5.
            var verticalShotSpeed = -projectileSpawnPoint.y / hitTime;
            var verticalCorrection = -ammunition.acceleration.y * hitTime / 2;
            move.velocity.y += verticalShotSpeed + verticalCorrection;
        }


        if (shotFx != null)
            shotFx.shoot(projectileSpawnPoint, Quaternion.LookRotation(move.velocity));

        if (target)
        {
            DamageInfo for_target = props.getDamageInfo(target);
            bullet.SendMessage("setDamage", for_target);
        }


        ProjectileBehaviour projectile = bullet.GetComponentInChildren<ProjectileBehaviour>();
        if (projectile)
            projectile.StartCoroutine(projectile.simulateCollision(hitTime, target));
    }
}
