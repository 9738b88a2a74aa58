/*
 * Drives a homing rocket that chases a Transform target and keeps its own HUD crosshair over that
 * target. SetTarget clears the launch flags and arms a 12-second flight timeout. Nothing moves
 * until a caller sets Launched. LateUpdate then counts TimeToLaunch down, aims at the target's
 * collider centre and plays audio. After that it steers and advances the rocket each frame until
 * it comes within ProximityDistance, drops to YTreshold or times out. Explode deregisters the
 * rocket from the guided air-strike gameplay and deactivates it.
 */
using UnityEngine;

public class GuidedRocketBehaviour : MonoBehaviour {
	
	public Transform TargetingCrosshair;
	
	public float YTreshold = 1f;
	private Transform m_MyCrosshair;
	public Transform m_Target = null;
	public MovementInterface m_MovingTarget = null;
	public float Velocity = 20f;
	public float VelocityFactor = 0.5f;
	public float ProximityDistance = 0.25f;
    bool Flying = false;
    
    public bool Launched = false;
	public float TimeToLaunch = 1000;
	
	private float m_DistanceSquared;
	
	private AudioSource m_AudioSource;
	
	private static Vector3 s_OffScreenPosition = new Vector3(10000f, 10000f, 10000f);

	void Awake() {
		// Squared once so LateUpdate can compare against sqrMagnitude without a square root; e.g.
		// 0.25 becomes 0.0625.
		m_DistanceSquared = this.ProximityDistance * this.ProximityDistance;

		// Each rocket owns its own crosshair instance, parked far away until a target is known.
		m_MyCrosshair = (Transform)Instantiate(this.TargetingCrosshair);
        m_MyCrosshair.position = s_OffScreenPosition;

        m_AudioSource = GetComponent<AudioSource>();
	}

	void Start() {
		m_MyCrosshair.parent = GuiBuyTurret.GuiCamera.transform;
	}
	
	/// <summary>
	/// Retargeting clears Launched, so the caller must set it again; TimeToLaunch is not reset
	/// here.
	/// </summary>
	public void SetTarget( Transform target ) {
		Launched = false;
        Flying = false;
		
		m_Target = target;
		// The movement component is read only by OnDrawGizmos, for its lead lines.
		m_MovingTarget = target != null ? target.GetComponent<MovementInterface>() : null;
        if (m_Target != null)
        {
            m_MyCrosshair.position = GuiTowerSelection.WorldToHudPos(m_Target.collider.bounds.center);
        }
		// Counted down only while Flying.
		m_Timeout = 12;
	}
	
	private float	m_Timeout;
	
	void LateUpdate() {
		
		if(m_Target != null) {		
			m_MyCrosshair.position = GuiTowerSelection.WorldToHudPos(m_Target.collider.bounds.center);
		}
        else
        {
            m_MyCrosshair.position = s_OffScreenPosition;
        }
		
		// The crosshair above still tracks the target even before launch.
		if(!Launched) {
			return;
		}
		if (Flying)
		{
			float distance = float.PositiveInfinity;
			
			if(m_Target != null) {
				this.transform.LookAt(m_Target.collider.bounds.center);
				distance = (this.transform.position - m_Target.collider.bounds.center).sqrMagnitude;
			}
			
			// With no target, distance stays infinite, so only altitude or the timeout ends the
			// flight. The move below still applies on the frame Explode runs.
			if(distance < m_DistanceSquared || this.transform.position.y <= YTreshold || m_Timeout < 0f) {
				Explode();
			}
			this.transform.position += (this.transform.forward * Velocity * Time.deltaTime);
			m_Timeout -= Time.deltaTime;
		}
        else if (m_Target != null)
        {
            // E.g. the default 1000 means a very long wait unless a caller lowers TimeToLaunch.
            TimeToLaunch -= Time.deltaTime;

            if (TimeToLaunch<0)
            {
                this.transform.LookAt(m_Target.collider.bounds.center);
                Flying = true;
                m_AudioSource.Play();
            }
        }
        else
        {
            // Reached when the rocket is launched but the target is gone before flight starts.
            ExplodeSilently();
            Debug.Log("ExplodeSilently");
        }
	}
	
	void OnDrawGizmos() {
		if ( m_Target != null ) {
			if(m_MovingTarget != null) {
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(m_Target.position, m_Target.position + (m_MovingTarget.getVelocity() * VelocityFactor));
				
				Gizmos.color = Color.red;
				Gizmos.DrawLine(this.transform.position, m_Target.position + (m_MovingTarget.getVelocity() * VelocityFactor));
			}
			else {
				Gizmos.color = Color.green;
				Gizmos.DrawLine( this.transform.position, m_Target.position );
			}
		} else if (Flying) {
			Gizmos.color = Color.gray;
			Gizmos.DrawLine( this.transform.position, this.transform.position + this.transform.forward*300);
		}
	}
	
	
	private void ExplodeSilently() {
		ExplosivesInterface explosive = this.GetComponent< ExplosivesInterface >();
		// Set before Explode disables the object, because the flag concerns that next disable.
		explosive.ignoreNextDisable = true;
		Explode();
	}
	
	private void Explode() {
        GuiAirStrikeGameplay_guided.Instance.RemoveProjectile(transform);

        m_MyCrosshair.position = s_OffScreenPosition;

        this.gameObject.SetActiveRecursively(false);
		
		// Cleared last, so later LateUpdates keep the crosshair off-screen.
		m_Target = null;
	}
}
