/*
 * Flies a rocket in a straight line toward a fixed world point. LaunchAt aims the rocket and arms
 * a 12-second timeout. Each LateUpdate pins a HUD crosshair below the target's screen position,
 * explodes once the rocket reaches YTreshold or times out, and moves it forward at Velocity.
 * Explode deregisters the rocket from the air-strike gameplay, parks the crosshair and deactivates
 * the object.
 */
using UnityEngine;

public class RocketBehaviour : MonoBehaviour {
	
	public Transform TargetingCrosshair;
	
	public float YTreshold = 0f;
	private Transform m_MyCrosshair;
	private float m_Timeout;
	public Vector3 m_Target = Vector3.zero;
	
	public float Velocity = 20f;
	
	/// <summary>
	/// Far-off point where the crosshair is parked while hidden.
	/// </summary>
	private static Vector3 s_SomewhereWpizdu = new Vector3(10000f, 10000f, 10000f);
	
	void Awake() {
		m_MyCrosshair = (Transform)Instantiate(this.TargetingCrosshair);
		m_MyCrosshair.position = s_SomewhereWpizdu;
	}
	
	void Start() {
		m_MyCrosshair.parent = GuiBuyTurret.GuiCamera.transform;
	}

    public void LaunchAt(Vector3 target)
    {
		m_Target = target;
		
        this.transform.LookAt(target);
        m_Timeout = 12f;
    }

	void LateUpdate() {
		Vector3 iconPosition = GuiTowerSelection.WorldToHudPos(m_Target);
		// A fixed HUD y of -60 keeps the crosshair on one line, following the target only
		// horizontally.
		iconPosition.y = -60f;
		m_MyCrosshair.position = iconPosition;
		
		// Without LaunchAt, m_Timeout starts at 0, goes negative after the first frame and
		// triggers Explode on the next.
		if(this.transform.position.y <= YTreshold || m_Timeout < 0f) {
			Explode();
		}
		this.transform.position += (this.transform.forward * Velocity * Time.deltaTime);
		m_Timeout -= Time.deltaTime;
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(m_Target, this.transform.position);
	}

    private void ExplodeSilently()
    {
        ExplosivesInterface explosive = this.GetComponent<ExplosivesInterface>();
        explosive.ignoreNextDisable = true;
        Explode();
    }

    private void Explode()
    {
		GuiAirStrikeGameplay.Instance.RemoveProjectile(transform);

		m_MyCrosshair.position = s_SomewhereWpizdu;

        this.gameObject.SetActiveRecursively(false);
    }
}
