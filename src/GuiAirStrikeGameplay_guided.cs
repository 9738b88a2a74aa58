/*
 * Runs a slow-motion target-marking mode: while it lasts, each press on the scene marks one target
 * with a pooled guided rocket, and all marked rockets are released together when the mode ends.
 * StartMinigame saves Time.timeScale, drops it to SlomoFactor, shows the progress bar and rocket
 * icons, and registers OnInputDelegate. Update counts down and calls EndSelecting when time or
 * rockets run out. EndSelecting restores the time scale, hides the HUD, raises OnMinigameEnd,
 * gives every armed rocket its damage, sets Launched and removes the listener.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiAirStrikeGameplay_guided : MonoBehaviour {
	public delegate void AirStrikeEventDelegate() ;
	public event AirStrikeEventDelegate OnMinigameStart;
	public event AirStrikeEventDelegate OnMinigameEnd;

    static public GuiAirStrikeGameplay_guided Instance;
    static public bool MinigameRunning = false;
	public AudioClip crosshairSound;
	public float SelectingTime = 10.0f;
	public float SlomoFactor = 0.1f;
	private float m_TimeScale;
	private float m_TimeLeft;
	private int m_RocketsLeft;
	public Transform Projectile;
	private List<Transform> m_ProjectilesList = new List<Transform>();
	private List<Transform> m_UnusedProjectiles = new List<Transform>();
	public Transform AirStrikeHudPrefab;
	private Transform m_AirStrikeHud;
	private UIProgressBar m_TimeProgressBar;
    private float rocketDamage;
	private int m_DisplayedRockets;
	public LayerMask HitLayer;
	public List<Transform> m_RocketIcon = new List<Transform>();
	
	private List<GuidedRocketBehaviour> m_ArmedRockets = new List<GuidedRocketBehaviour>();
	private float m_TimeToLaunch;

    public Vector3 LaunchPoint = new Vector3(20.0f, 100.0f, 20.0f);
    public float LaunchSize = 3.0f;
    public float LaunchDelay = 0.25f;
	

	public void OnTeleported(MovementInterface m) {
	}
	
	/// <summary>
	/// Pool shared with RemoveProjectile: reuses the first free rocket or instantiates Projectile.
	/// </summary>
	private Transform GetNewProjectile() {
		Transform t;
		if(m_UnusedProjectiles.Count > 0) {
			t = m_UnusedProjectiles[0];
			m_UnusedProjectiles.Remove(t);
		} else {
			t = Instantiate(Projectile) as Transform;
		}
		m_ProjectilesList.Add(t);
		return t;
	}
	
	public void RemoveProjectile(Transform tr) {
		tr.gameObject.SetActiveRecursively(false);
		m_ProjectilesList.Remove(tr);
		m_UnusedProjectiles.Add (tr);
	}
	
	void Awake() {
		Instance = this;
		m_AirStrikeHud = Instantiate(AirStrikeHudPrefab) as Transform;
		m_AirStrikeHud.transform.parent = GameObject.Find ("GuiCamera").transform;
        m_TimeProgressBar = m_AirStrikeHud.Find("Group").Find("Progress").GetComponent(typeof(UIProgressBar)) as UIProgressBar;
        // Collects icons named Rocket_1 up to Rocket_19, stopping at the first missing one.
        for (int i= 1; i<20; i++){
            Transform t = m_AirStrikeHud.Find("Group").Find("Rocket_"+i);
            if(!t) break;
			m_RocketIcon.Add (t);
        }      
		HideHud();
		enabled = false;
	}
	
	public void StartMinigame(int Rockets, float damage) {
		m_TimeLeft = SelectingTime;
		m_RocketsLeft = Rockets;
        rocketDamage = damage;
		
        MinigameRunning = true;
		
        DisplayHud();

		
		UpdateHud (1.0f);
		
		// Saved before slowing time so EndSelecting can put the previous scale back.
		m_TimeScale = Time.timeScale;
		Time.timeScale = SlomoFactor;
		
		enabled = true;
		
		// Launch delays restart at zero for each run.
		m_TimeToLaunch = 0.0f;
		
		if(OnMinigameStart != null)
			OnMinigameStart();
		
		m_ArmedRockets.Clear ();

        GuiTowerSelection.Instance.SelectedTurret = null;
        PointerManager.instance.AddInputListener(0.7f, OnInputDelegate);
	}
	
	private void EndSelecting() {		
		Time.timeScale = m_TimeScale;
		enabled = false;
		HideHud();
        
        MinigameRunning = false;

		if(OnMinigameEnd != null)
			OnMinigameEnd();
		
		// Rockets only receive their damage and fly here, after selection ends.
		foreach(GuidedRocketBehaviour b in m_ArmedRockets) {
			b.GetComponent<ExplosivesInterface>().damage = rocketDamage;

			b.Launched = true;
		}

        PointerManager.instance.RemoveTapListener(OnInputDelegate);
    }
	
	public void EndMinigame() {
		if(MinigameRunning) {
            EndSelecting();
        }
	}
	
	
	void OnInputDelegate( POINTER_INFO ptr )
	{
		if(m_RocketsLeft <= 0){
			return;
		}
		
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && !UIManager.instance.DidPointerHitUI(ptr.id) )
		{
			Ray ray = Camera.main.ScreenPointToRay (ptr.devicePos);
			RaycastHit[] hits;
            // Sphere cast of radius 1.2 along the press ray against HitLayer, returning every hit
            // along its length.
            hits = Physics.SphereCastAll(ray, 1.2f, Mathf.Infinity, HitLayer.value);
            // Puts hits carrying a MovementInterface before the rest; Array.Sort is not stable, so
            // the order within each group is not set.
            System.Array.Sort(hits, delegate(RaycastHit h1, RaycastHit h2) {
                MovementInterface first = h1.transform.GetComponent<MovementInterface>();
                MovementInterface second = h2.transform.GetComponent<MovementInterface>();
                if( first != null && second == null )
                    return -1;
                if (first == null && second != null)
                    return 1;
                return 0;
            });
			// Arms one rocket at the first hit that no armed rocket already targets, so repeated
			// presses on one target move on to the next.
			foreach(RaycastHit hit in hits) {
				bool shootit = true;
				foreach(GuidedRocketBehaviour r in m_ArmedRockets) {
                    if (r.m_Target == hit.transform)
                    {
                        shootit = false;
                        break;
                    }
				}
				
				if(shootit) {
					ArmNewRocketAt(hit.transform);
                    PointerManager.instance.UseCurrentEvent();
					break;
				}
			}
		}
	}
	
	private void ArmNewRocketAt(Transform target) {
		Transform proj = GetNewProjectile();
		GuidedRocketBehaviour rb = proj.GetComponent<GuidedRocketBehaviour>();
		rb.gameObject.SetActiveRecursively(true);
        // Random start point inside a sphere of radius LaunchSize around LaunchPoint.
        rb.transform.position = LaunchPoint + Random.insideUnitSphere * LaunchSize;
		rb.SetTarget(target);
		rb.TimeToLaunch = m_TimeToLaunch;
		
		// Staggers launches: with LaunchDelay 0.25 the first three rockets wait 0, 0.25 and 0.5.
		m_TimeToLaunch += LaunchDelay;
		
		m_ArmedRockets.Add (rb);
		
		if(crosshairSound != null) {
			AudioManager.PlayClipAtPoint(crosshairSound, target.position);
		}
		
		--m_RocketsLeft;
		UpdateRocketsCount();
	}
	
	private void UpdateRocketsCount() {
		int i = 0;
		foreach(Transform t in m_RocketIcon ){
			// Icon i is shown while i is below the rockets left, so with 3 left out of 5 icons the
			// first three are shown.
			t.gameObject.SetActiveRecursively(i < m_RocketsLeft);
			++i;
		}
		m_DisplayedRockets = m_RocketsLeft;
	}
	
	private void DisplayHud() {
		m_AirStrikeHud.gameObject.SetActiveRecursively(true);
		
		UpdateRocketsCount();
	}
	
	private void UpdateHud(float time_left) {
		if(m_RocketsLeft != m_DisplayedRockets) {
			UpdateRocketsCount();
		}
		// 1 is a full bar; Update passes the fraction of SelectingTime that is left.
		m_TimeProgressBar.Value = time_left;
	}
	
	private void HideHud() {
		m_AirStrikeHud.gameObject.SetActiveRecursively(false);
	}
	
	void Update() {
        if (m_TimeLeft >= 0.0f && m_RocketsLeft > 0) {
			UpdateHud(m_TimeLeft/SelectingTime);
		}else{
			EndSelecting();
		}
		// Time.deltaTime is scaled by Time.timeScale, so dividing by SlomoFactor counts real time:
		// at 0.1, a 1/60 s frame gives 1/600, which is turned back into 1/60.
		m_TimeLeft -= Time.deltaTime / SlomoFactor;

 
    }

    private void StopMinigame()
    {
        if (MinigameRunning)
        {
            EndSelecting();
        }
            
    }
	
	void OnDestroy() {
		Instance = null;
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(LaunchPoint, 0.2f);
		Gizmos.DrawWireSphere(LaunchPoint, LaunchSize);
    }
}
