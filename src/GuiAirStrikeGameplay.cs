/*
 * Runs a timed rocket-targeting mode: while it is active, each tap on the scene outside the UI
 * launches a pooled rocket from LaunchPoint at the tapped spot on the ground plane. Awake builds
 * the HUD under GuiCamera and disables the component. StartMinigame sets the time and rocket
 * count, shows the HUD, enables Update and registers OnInputDelegate with PointerManager. Update
 * counts down and calls EndSelecting when time or rockets run out; EndSelecting hides the HUD,
 * raises OnMinigameEnd and removes the listener.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiAirStrikeGameplay : MonoBehaviour {
	public delegate void AirStrikeEventDelegate() ;
	public event AirStrikeEventDelegate OnMinigameStart;
	public event AirStrikeEventDelegate OnMinigameEnd;
	public event AirStrikeEventDelegate OnShowHud;
	public event AirStrikeEventDelegate OnHideHud;

    static public GuiAirStrikeGameplay Instance;
	public AudioClip crosshairSound;
	public float SelectingTime = 10.0f;
	private float m_TimeLeft;
	private int m_RocketsLeft;
	public Transform Projectile;
	private List<Transform> m_ProjectilesList = new List<Transform>();
	private List<Transform> m_UnusedProjectiles = new List<Transform>();
	public Transform AirStrikeHudPrefab;
	private Transform m_AirStrikeHud;
	private SpriteText m_TimeCounter;
	private SpriteText m_RocketCounter;
	private Transform airStrikeButton;
	private int m_DisplayedRockets;
	public LayerMask HitLayer;

    public bool MinigameRunning;
    public Vector3 LaunchPoint = new Vector3(20.0f, 100.0f, 20.0f);

	public void OnTeleported(MovementInterface m) {
	}
	
	/// <summary>
	/// Reuses the first pooled rocket if there is one, otherwise instantiates Projectile; either
	/// way the rocket is tracked as in use.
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
	
	/// <summary>
	/// Returns a rocket to the pool, deactivated, for GetNewProjectile to reuse.
	/// </summary>
	public void RemoveProjectile(Transform tr) {
		tr.gameObject.SetActiveRecursively(false);
		m_ProjectilesList.Remove(tr);
		m_UnusedProjectiles.Add (tr);
	}
	
	void Awake() {
        Instance = this;
        MinigameRunning = false;
		m_AirStrikeHud = Instantiate(AirStrikeHudPrefab) as Transform;
		m_AirStrikeHud.transform.parent = GameObject.Find ("GuiCamera").transform;
		m_TimeCounter = m_AirStrikeHud.Find("Counter/TimeCounter").GetComponent<SpriteText>();
		m_RocketCounter = m_AirStrikeHud.Find("Counter/RocketCounter").GetComponent<SpriteText>();
		airStrikeButton = m_AirStrikeHud.transform.parent.Find ("BottomEdge/BuyTurretScrollBox/RocketStrike");
		HideHud();
		// Horizontal plane through the origin that taps are projected onto.
		m_TerrainPlane = new Plane(Vector3.up, Vector3.zero);
		// Disabled so Update does not run until StartMinigame.
		enabled = false;
	}
	
	public void StartMinigame(int Rockets, float damage) {	
		if(MinigameRunning) {
			return;
		}
		
		m_TimeLeft = SelectingTime;
		m_RocketsLeft = Rockets;		
		
		MinigameRunning = true;
		
		DisplayHud(Rockets);
		
		enabled = true;

		OnMinigameStart();

        (airStrikeButton.GetChild(0).GetComponent<UIRadioBtnNoToggle>()).SetState(0);
        GuiTowerSelection.Instance.SelectedTurret = null;


        PointerManager.instance.AddInputListener( 0.48f, OnInputDelegate );
	}
	
	private void EndSelecting() {		
		enabled = false;

		HideHud();
		
		MinigameRunning = false;
		OnMinigameEnd();

        PointerManager.instance.RemoveTapListener(OnInputDelegate);
	}
	
	public void EndMinigame() {
		if(MinigameRunning) {
			EndSelecting();
		}
	}

    Plane m_TerrainPlane;
    void OnInputDelegate( POINTER_INFO ptr )
    {
		if(m_RocketsLeft <= 0){
			return;
		}
		
        // Only taps that the UIManager check says missed the interface are handled; a ray parallel
        // to the plane or pointing away from it yields no rocket.
        if( ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && !UIManager.instance.DidPointerHitUI(ptr.id) )
        {
            Ray ray = Camera.main.ScreenPointToRay(ptr.devicePos);
            float dist = 0;

            if( m_TerrainPlane.Raycast(ray, out dist) )
            {		
                LaunchNewRocketAt(ray.GetPoint(dist));
            
                PointerManager.instance.UseCurrentEvent();
            }
        }
    }

    public void LaunchNewRocketAt( Vector3 point )
    {
        Transform proj = GetNewProjectile();
		RocketBehaviour rb = proj.GetComponent<RocketBehaviour>();
		rb.gameObject.SetActiveRecursively(true);
		rb.transform.position = LaunchPoint;
		rb.LaunchAt(point);

        if( crosshairSound != null )
        {
            AudioManager.PlayClipAtPoint(crosshairSound, point);
        }

		// Decrementing to zero makes the next Update end the mode.
		--m_RocketsLeft;
		UpdateRocketsCount();
    }
	
	private void UpdateRocketsCount() {
		UpdateRocketsCount(m_RocketsLeft);
	}
	
	private void UpdateRocketsCount(int Rockets) {
		m_DisplayedRockets = Rockets;
		m_RocketCounter.Text = "x" + m_DisplayedRockets.ToString();	
	}
	
	public void DisplayHud(int Rockets) {
		// Placed at the TopEdge sibling; UpdateRocketsCount reads m_RocketsLeft, which
		// StartMinigame sets before calling this.
		m_AirStrikeHud.position = m_AirStrikeHud.parent.Find("TopEdge").position;
		m_AirStrikeHud.gameObject.SetActiveRecursively(true);
		
		UpdateRocketsCount();
		
		UpdateHud(1.0f, SelectingTime, Rockets);
		
		if(OnShowHud != null) {
			OnShowHud();
		}
	}
	
	private void UpdateHud(float time_left, float time, int Rockets) {
		if(Rockets != m_DisplayedRockets) {
			UpdateRocketsCount(Rockets);
		}

		// The cast applies to time first: 75.4 seconds gives 1 min and 15 sec, shown as 1:15, and
		// 9 seconds shows as 0:09.
		int min = (int)time / 60;
		int sec = (int)time - (min * 60);

		m_TimeCounter.Text =  min.ToString() +(sec<10? ":0": ":")+ sec.ToString();
	}
		
	public void HideHud() {
		m_AirStrikeHud.gameObject.SetActiveRecursively(false);
		
		if(OnHideHud != null) {
			OnHideHud();
		}
	}
		
	void Update() {	
		// The check comes before the decrement, so the mode ends on the first frame after the time
		// drops below zero or the last rocket is fired.
		if(m_TimeLeft >= 0.0f && m_RocketsLeft > 0) {
			UpdateHud(m_TimeLeft/SelectingTime, m_TimeLeft, m_RocketsLeft);
		}else{
			EndSelecting();
		}
		m_TimeLeft -= Time.deltaTime;
	}
	
	void OnDestroy() {
		Instance = null;
	}
	
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(LaunchPoint, 0.5f);
    }
}
