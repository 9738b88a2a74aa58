/*
 * Moves an enemy along a chain of waypoints at a constant speed per segment, firing per-segment
 * checkpoint callbacks as it closes in on the next waypoint. Navigate computes the segment
 * velocity and the absolute arrival time (arcTime). Update places the object from the time
 * remaining, and PassWayPoint moves on to the next segment, carrying any overshoot. Speed is
 * rebuilt from the original speed, a slowdown percentage and the frozen, teleporting and shocked
 * flags, and each speed change re-runs Navigate from the current position. Reaching a waypoint
 * with no next one sends OnGoal; being killed stops updates and checkpoints; Rewake resets state
 * for reuse.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Movement : MovementInterface, IRecycled
{
	/// <summary>
	/// Scaled by 0.8 once in Awake; after that it holds the current effective speed, which is 0
	/// while frozen, teleporting or shocked.
	/// </summary>
	public double maxSpeed = 3;

	public int healthPenalty = 1;

	public WayPoint lastPoint = null;

	[NonSerialized]
	public WayPoint firstWayPoint = null;

	private Transform myTransform = null;

	private bool killed = false;

	private float m_SlowdownDuration = 0f;

	private bool m_isSlowdown = false;

	/// <summary>
	/// Fraction of the original speed kept by the slowdown; 1 means no slowdown is active.
	/// </summary>
	private float m_SpeedPercentage = 1f;

	public float maxRotationSpeed = 5;

	private float m_OriginalSpeed = 0f;

	/// <summary>
	/// Time.time at which the object reaches lastPoint.next; 0 means no segment has been computed
	/// yet.
	/// </summary>
	private float arcTime = 0f;

	private CompilerGenerated.RotateListener OnRotate = null;

	private CheckpointList.Enumerator checkpointEnumerator = null;

	/// <summary>
	/// The speedScale value captured at the last Navigate; Update re-navigates when the global
	/// value changes.
	/// </summary>
	private float currentSpeedScale = 0f;

	private DamageReceiver damageReceiver = null;

	[NonSerialized]
	public float originalHealth = 0f;

	private Vector3 currentVelocity = default(Vector3);

	public override WayPoint getCurrentWaypoint()
	{
		return lastPoint;
	}

	public override void setCurrentWaypoint(WayPoint wp)
	{
		lastPoint = wp;
		Navigate(0f);
	}

	public override WayPoint getFirstWaypoint()
	{
		return firstWayPoint;
	}

	public virtual DamageReceiver DamageReceiver
	{
		get
		{
			return damageReceiver;
		}
	}

	public virtual void Awake()
	{
		// For example, 3 becomes 2.4. m_OriginalSpeed stores the scaled value, so Rewake restores
		// 2.4 rather than scaling again.
		maxSpeed *= 0.80000001f;
		myTransform = transform;
		m_OriginalSpeed = (float)maxSpeed;
		damageReceiver = (DamageReceiver)GetComponent(typeof(DamageReceiver));
		damageReceiver.AddKillListener(new CompilerGenerated.KillListener(this.OnKilled));
		originalHealth = (float)damageReceiver.health;
	}

	public virtual void Rewake(GameObject prefab)
	{
		killed = false;
		firstWayPoint = null;
		lastPoint = null;
		m_SlowdownDuration = 0f;
		m_isSlowdown = false;
		currentVelocity = Vector3.zero;
		m_SpeedPercentage = 1f;
		m_isFrozen = false;
		m_isTeleporting = false;
		m_isShocked = false;
		arcTime = 0f;
		checkpointEnumerator = null;
		currentSpeedScale = 0f;
		maxSpeed = m_OriginalSpeed;
		enabled = true;
		// Start runs again through Invoke, so a reused object picks a start waypoint and notifies
		// the powerup manager again.
		Invoke("Start", 0f);
	}

	public override Vector3 getHealthbarOffset()
	{
		return damageReceiver.getHealthBarOffset();
	}

	public override float getHealth()
	{
		return (float)damageReceiver.health;
	}

	public override Vector3 getVelocity()
	{
		return currentVelocity;
	}

	public override double getSpeed()
	{
		return maxSpeed;
	}

	private void setSpeed(double speed)
	{
		maxSpeed = speed;
		Navigate(0f);
	}

	public override float getOriginalSpeed()
	{
		return m_OriginalSpeed;
	}

	public override float getSlowdownStrength()
	{
		return 1f - m_SpeedPercentage;
	}

	public override void startSlowdownEffect(float duration, float strength)
	{
		// A new slowdown is ignored while another is in progress, that is while the percentage is
		// below 1.
		if (m_SpeedPercentage >= 1f) 
		{
			m_SlowdownDuration = duration;
			setSlowdown(strength);
			StartCoroutine("slowdownEffect");
		}
	}

	public virtual IEnumerator slowdownEffect()
	{
		if (damageReceiver != null)
		{
			damageReceiver.applyFrost(true);
		}
		m_isSlowdown = true;
		yield return new UnityEngine.WaitForSeconds(m_SlowdownDuration);
		// Restores the full percentage; the frost look stays on only if the object is still
		// frozen.
		setSlowdown(0f);
		m_isSlowdown = false;
		if (damageReceiver != null)
		{
			damageReceiver.applyFrost(m_isFrozen);
		}
	}

	public virtual void OnDestroy()
	{
		// A squared distance of 0 flushes every remaining checkpoint of the current segment whose
		// key is 0 or more.
		VisitCheckpoints(0f);
		StopCoroutine("slowdownEffect");
	}

	public virtual void setSlowdown(float strength)
	{
		// A strength of 0.3 leaves 70% of the original speed.
		m_SpeedPercentage = 1f - strength;
		updateSpeed();
	}

	public virtual void updateSpeed()
	{
		// Any of the three blocking states forces the speed to 0. setSpeed is skipped when the
		// speed is already 0, so Navigate only runs when the speed actually changes.
		if (m_isFrozen || m_isTeleporting || m_isShocked)
		{
			if (getSpeed() > 0f ) 
			{
				setSpeed(0f);
			}
		}
		else
		{
			setSpeed(m_OriginalSpeed * m_SpeedPercentage);
		}
	}

	public override void setFrozen(bool s)
	{
		m_isFrozen = s;
		// The frost visual stays on while the object is either frozen or slowed.
		damageReceiver.applyFrost(s || m_isSlowdown);
		updateSpeed();
		if (damageReceiver != null)
		{
			damageReceiver.updateMaterials();
		}
	}

	public override void setTeleporting(bool s)
	{
		m_isTeleporting = s;
		updateSpeed();
	}

	public override void setShocked(bool s)
	{
		m_isShocked = s;
		updateSpeed();
	}

	public virtual void AddRotateListener(CompilerGenerated.RotateListener @delegate)
	{
		// Listeners are combined into one multicast delegate and receive the new velocity after
		// each Navigate or CallOnRotate.
		OnRotate = (CompilerGenerated.RotateListener)System.Delegate.Combine(OnRotate, @delegate);
	}

	public virtual void RemoveRotateListener(CompilerGenerated.RotateListener @delegate)
	{
		OnRotate = (CompilerGenerated.RotateListener)System.Delegate.Remove(OnRotate, @delegate);
	}

	public override void CallOnRotate()
	{
		if (OnRotate != null)
		{
			OnRotate(currentVelocity);
		}
	}

	public virtual bool Navigate(float dt)
	{
		// Fires whatever checkpoints remain on the old segment before switching enumerators.
		VisitCheckpoints(0f);
		if (!lastPoint.next)
		{
			SendMessage("OnGoal");
			
			return false;
		}
		checkpointEnumerator = lastPoint.checkpoints.GetEnumerator();
		currentSpeedScale = MovementInterface.speedScale;
		Vector3 pos = myTransform.position - lastPoint.next.transform.position;
		float spd = (float)(maxSpeed * MovementInterface.speedScale);
		float len = pos.magnitude;
		// dt shifts the arrival time: PassWayPoint passes a negative overshoot, which brings
		// arrival forward by that much. With len 4 and spd 2, arrival is 2 s from now plus dt.
		arcTime = Time.time + dt + len / spd;
		// pos points from the waypoint to the object, hence the minus: the velocity is the unit
		// direction toward the next waypoint times the speed.
		currentVelocity = -spd * pos / len;
		if (OnRotate != null)
		{
			OnRotate(currentVelocity);
		}
		// Checkpoints are keyed by squared distance to the next waypoint, so any whose threshold
		// already covers the start position fire at once.
		VisitCheckpoints(pos.sqrMagnitude);
		
		return true;
	}

	public virtual float CurrentSpeed
	{
		get
		{
			return (float)(maxSpeed * currentSpeedScale);
		}
	}

	public virtual void Update()
	{
		// No movement while paused or while speed is 0, which covers freezing, teleporting and
		// shock.
		if (Time.deltaTime == 0f || !(maxSpeed > 0f)) return;
		if (arcTime == 0f || currentSpeedScale != MovementInterface.speedScale)
		{
			Navigate(0f);
		}
		// Position comes from the time left rather than from integrating velocity, so the object
		// lands exactly on the waypoint at arcTime.
		float dt = this.arcTime - Time.time;
		if (dt <= 0f)
		{
			// dt is zero or negative here: it is the overshoot time.
			PassWayPoint(dt);
		}
		else
		{
			Vector3 relPos = currentVelocity * dt;
			myTransform.position = lastPoint.next.transform.position - relPos;
			VisitCheckpoints(relPos.sqrMagnitude);
		}
	}

	public virtual void VisitCheckpoints()
	{
		Vector3 relPos = lastPoint.next.transform.position - myTransform.position;
		VisitCheckpoints(relPos.sqrMagnitude);
	}

	public virtual void VisitCheckpoints(float sqrS)
	{
		if (killed) return;
		try
		{
			bool more = checkpointEnumerator != null;
			// A null Current means the enumerator hasn't started, so it is moved to the first
			// checkpoint.
			if (more && checkpointEnumerator.Current == null) more = checkpointEnumerator.MoveNext();

			// Checkpoints are consumed in order while the remaining squared distance is within
			// each one's key; the enumerator advances before the callback runs.
			while (more && sqrS <= checkpointEnumerator.CurrentCheckpoint.Key)
			{
				Action<Transform> current = checkpointEnumerator.CurrentCheckpoint.Value;
				more = checkpointEnumerator.MoveNext();
				if (current != null)
				{
					current(transform);
				}
			}
		}
		catch (InvalidOperationException)
		{
			// If the checkpoint list changed during enumeration, enumeration restarts from the
			// first checkpoint of lastPoint and retries with the same distance.
			if (lastPoint)
			{
				checkpointEnumerator = lastPoint.checkpoints.GetEnumerator();
				VisitCheckpoints(sqrS);
			}
		}
	}

	public virtual void PassWayPoint(float dt)
	{
		lastPoint = lastPoint.next;
		myTransform.position = lastPoint.position;
		Navigate(dt);
		// Moves the object past the new waypoint by the overshoot, since -dt is positive. With a
		// 0.1 s overshoot at speed 2, it ends 0.2 units along the new segment.
		myTransform.Translate(-currentVelocity * dt, Space.World);
	}

	public virtual void OnGoal()
	{
		UnityEngine.Object.Destroy(gameObject);
		// Reaching the end removes the object and costs the player healthPenalty health.
		Player.instance.addHealth(-healthPenalty);
	}

	public virtual float getDistanceToGoal()
	{
		// Gives the remaining time to the goal at the current speed, not a distance.
		return (float)(getDistanceToFinish() / maxSpeed);
	}

	public virtual float normalizedDistanceToGoal
	{
		get
		{
			// The fraction of the full route from the first waypoint that is still to go; 1 when
			// no first waypoint is set.
			return (float)((!(firstWayPoint == null)) ? (getDistanceToFinish() / (float)firstWayPoint.getDistanceToGoal()) : 1f);
		}
	}

	public override float getDistanceToFinish() 
	{
		if (!lastPoint) return 0f;
		// Straight-line distance to the next waypoint plus that waypoint's own distance to the
		// goal.
		float distance = Vector3.Distance(myTransform.position, lastPoint.next.transform.position);
		distance += lastPoint.next.getDistanceToGoal();
		return distance;
	}

	public virtual void Start()
	{
		Animation a = (Animation)GetComponentInChildren(typeof(Animation));
		if (a)
		{
			foreach (AnimationState state in a)
			{
				// Gives each animation a random phase so a group of enemies does not animate in
				// lockstep.
				state.time = UnityEngine.Random.Range(0f, state.length);
			}
		}
		if (!lastPoint)
		{
			// Without an assigned waypoint, the object starts at the one tagged StartGround.
			lastPoint = (WayPoint)GameObject.FindGameObjectWithTag("StartGround").GetComponent(typeof(WayPoint));
			Debug.Log("autostart movement");
		}
		if (!firstWayPoint) this.firstWayPoint = this.lastPoint;
		if (GuiPowerupManagerInterface.InterfaceInstance != null)
		{
			GuiPowerupManagerInterface.InterfaceInstance.OnZombieSpawn(transform);
		}
	}

	public virtual void OnEnable()
	{
		if ((WayPoint)lastPoint)
		{
			Navigate(0f);
		}
	}

	public virtual void OnKilled(DamageReceiver t, DamageInfo dmg)
	{
		// Disabling stops Update; the killed flag stops checkpoint callbacks, including the flush
		// in OnDestroy.
		enabled = false;
		killed = true;
		Player.instance.MovementKilled(this);
		if (GuiPowerupManagerInterface.InterfaceInstance != null)
		{
			GuiPowerupManagerInterface.InterfaceInstance.OnZombieKilled(this.transform);
		}
	}
}
