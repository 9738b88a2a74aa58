/*
 * Runs the electrocute power-up minigame. BeginMinigame shows the HUD, turns on slow motion and
 * listens to pointer input through OnInputE. The first press on the ground places a crosshair and
 * a lightning bolt; from then on Update calls TryZapping every frame, damaging and shocking each
 * enabled target within EffectRange and keeping one bolt per zapped target. Charge drains until
 * EndMinigame. Bolts and electrified effects are kept in pools and reused, and Instance gives
 * other code access to the live component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
class ElectrifiedInfo
{
	public MovementInterface Target;
	public float TimeLeft;
	public Transform FxInstance;
}

public class GuiElectrocuteGameplay : MonoBehaviour {
	public	float			MinShockDuration = 0.3f;
	public	float			MaxShockDuration = 0.5f;
	public	bool				MinigameRunning;
	public	delegate void	OnMinigameEventDelegate();
	public	Transform		HudPrefab;
	public	LayerMask		HitLayer;
	public	Transform		ElectrifiedFX;
	public Transform crossHair;

	/// <summary>
	/// Inactive electrified effects; ReturnFX fills this pool and Shock takes from it before
	/// instantiating.
	/// </summary>
	private List<Transform>				m_UnusedFXPool = new List<Transform>();
	private List<ElectrifiedInfo>			m_ElectifiedList = new List<ElectrifiedInfo>();
	/// <summary>
	/// Inactive bolts; PlaceLightning takes from here, and RemoveLightning and RemoveAllLightnings
	/// put bolts back.
	/// </summary>
	private List<LightningBoltFXBehaviour>	m_UnusedLightnings = new List<LightningBoltFXBehaviour>();
	/// <summary>
	/// Active bolts; while no target is linked, m_Lightnings[0] runs from the source point to the
	/// crosshair.
	/// </summary>
	private List<LightningBoltFXBehaviour>	m_Lightnings = new List<LightningBoltFXBehaviour>();
	private AudioSource electricSource;
	[NonSerialized]
	public bool electro_bought = false;

	public static GuiElectrocuteGameplay	Instance = null;

	public		event OnMinigameEventDelegate	OnMinigameStart;
	public		event OnMinigameEventDelegate	OnMinigameEnd;

	/// <summary>
	/// Seconds left are m_Charge / ChargePerSecond, so 100 charge at 10 per second lasts 10 seconds
	/// of active crosshair.
	/// </summary>
	private float								m_Charge = 100.0f;
	/// <summary>
	/// -1 means no pointer is steering the crosshair.
	/// </summary>
	private int									m_TouchId = -1;
	/// <summary>
	/// Gap between the crosshair and the grabbing press, kept during a drag so the crosshair does
	/// not jump under the finger.
	/// </summary>
	private Vector3								m_TouchOffset;
	public float								dragAreaRadius = 4.0f;
	public	float	StartingCharge = 100.0f;
	public	float	ChargePerSecond = 10.0f;
	public	float	EffectRange = 1.5f;
	public float									DamagePerSecond = 2.0f;
	public Vector3 lightningSourceOffset;
	private	Vector3		m_LightningStart;
	public	Transform	LightningPrefab;
	public Transform[] CustomKillFXs;
	/// <summary>
	/// One entry per target currently joined to a bolt.
	/// </summary>
	private List<TargetInfo> m_AffectedTargets = new List<TargetInfo>();
	private struct TargetInfo
	{
		public Transform target;
		public LightningBoltFXBehaviour lightning;
	}
	/// <summary>
	/// Reused for every Zap; power is overwritten on each call.
	/// </summary>
	private DamageInfo info = new DamageInfo(100.0f, Vector3.zero);

	private void Start()
	{
		// A name without "(Clone)" means the field still points at the prefab, so an instance is
		// made to be moved instead.
		if(!crossHair.name.EndsWith("(Clone)"))
		{
			crossHair = Instantiate(crossHair) as Transform;
		}
		crossHair.gameObject.SetActiveRecursively(false);
		// Picking a store item cancels this minigame.
		GuiBuyTurret.Instance.OnSelectItem += OnSelectItemToBuy;
	}
	void OnSelectItemToBuy(StoreItem obj) {
		Cancel();
	}
	private void OnCancelButtonInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_SWIPE)
		{
			Cancel();
		}
	}
	public void Cancel()
	{
		if(!MinigameRunning)
		{
			return;
		}
		// An active crosshair means StartLightning already reported the power-up as used, so no
		// refund is given and only the instructions are hidden.
		if(crossHair.gameObject.active)
		{
			// intructions slide away
			Transform instructions = m_Hud.Find("Instructions");
			instructions.localPosition = m_AwayPos;
		}
		else
		{
			GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Electrocute, 1, electro_bought); // give the item back
			EndMinigame();
		}
	}
	public bool IsTouching()
	{
		return m_TouchId >= 0;
	}
	private void OnInputE(POINTER_INFO ptr) 
	{
		// Pointers that landed on UI are ignored entirely.
		if (UIManager.instance.DidPointerHitUI(ptr.id))
			return;
		// The tracked pointer is still down, so the crosshair follows its ground point on the y =
		// 0 plane plus the grab offset.
		if(m_TouchId == ptr.id && ptr.active)
		{
			Plane plane = new Plane(Vector3.up, Vector3.zero);
			Ray ray = Camera.main.ScreenPointToRay(ptr.devicePos);
			float hit;

			plane.Raycast(ray, out hit);
			crossHair.position = ray.GetPoint(hit) + m_TouchOffset;
			if(m_AffectedTargets.Count == 0)
			{
				// reposition it since we don't have electrocuted targets
				m_Lightnings[0].SetupPath(m_LightningStart, crossHair.position);
			}
			// use event
			PointerManager.instance.UseCurrentEvent();
		}
		else if(m_TouchId == -1 && ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			Plane plane = new Plane(Vector3.up, Vector3.zero);
			Ray ray = Camera.main.ScreenPointToRay(ptr.devicePos);
			float hit;
			
			plane.Raycast(ray, out hit);
			// The first press starts the lightning where it lands. Later presses only grab the
			// crosshair when within dragAreaRadius, for example radius 4 compares the squared
			// offset against 16.
			if(!crossHair.gameObject.active)
			{
				m_TouchId = ptr.id;
				crossHair.position = ray.GetPoint(hit);
				StartLightning();
			}
			else
			{
				m_TouchOffset = crossHair.transform.position - ray.GetPoint(hit);
				if(m_TouchOffset.sqrMagnitude <= (dragAreaRadius * dragAreaRadius))
				{
					// drag
					m_TouchId = ptr.id;
					PointerManager.instance.UseCurrentEvent();
				}
			}
		}
		else if(m_TouchId == ptr.id)
		{
			// input lost or released
			m_TouchId = -1;
			// use event
			PointerManager.instance.UseCurrentEvent();
		}
	}
	/// <summary>
	/// Runs once per minigame on the first press: it locks the cancel button, shows the timer and
	/// reports the power-up as fired and consumed, so Cancel no longer refunds it.
	/// </summary>
	private void StartLightning()
	{
		m_TouchOffset = Vector3.zero;
		crossHair.gameObject.SetActiveRecursively(true);
		
		// use event
		PointerManager.instance.UseCurrentEvent();
		
		m_CancelBtn.controlIsEnabled = false;
		m_CancelBtn.transform.Find("X").gameObject.active = false;
		m_Hud.Find("Instructions/Instructions").GetComponent<SpriteText>().Text = "Drag area\nto change target.";
		m_TimeCounter.gameObject.active = true;
		
		// The bolt source stays fixed at the first crosshair position plus lightningSourceOffset
		// for the rest of the minigame.
		m_LightningStart = crossHair.position;
		m_LightningStart += lightningSourceOffset;
		PlaceLightning(m_LightningStart, crossHair.position);


		
		// Send the Powerup Fired Message
		SessionManagerInterface.singleton.FirePowerup();
		
		// Send the Powerup Used Message
		GuiPowerupManagerInterface.InterfaceInstance.FireConsumePowerup(EPowerupType.Electrocute.ToString());
		GuiBuyTurret.Instance.SetSlomo(false);
	}
	private void PlaceLightningForTarget(Transform tr)
	{
		// find if the target has lightning attached
		foreach(TargetInfo info in m_AffectedTargets)
		{
			if(info.target == tr)
			{
				// already shocked
				return;
			}
		}
		// The first linked target reuses the crosshair bolt m_Lightnings[0]; each further target
		// gets a pooled bolt.
		LightningBoltFXBehaviour lightning = m_Lightnings[0];
		if(m_AffectedTargets.Count > 0)
		{
			lightning = PlaceLightning(m_LightningStart, tr.position);
		}
		else
		{
			lightning.SetupPath(m_LightningStart, tr.position);
		}
		TargetInfo new_info = new TargetInfo();
		new_info.target = tr;
		new_info.lightning = lightning;
		
		m_AffectedTargets.Add(new_info);
	}
	private void TryZapping()
	{
		var zapped = new List<Transform>();
		var colliders = Geometry.OverlapSphere(crossHair.position, EffectRange, HitLayer.value);
		foreach(var obj in colliders) {
			MovementInterface target = obj.GetComponent<MovementInterface>();
			// The shock lasts half a random value between MinShockDuration and MaxShockDuration,
			// 0.15 to 0.25 s with the defaults. It is renewed every frame while the target stays
			// in range.
			if(target && target.enabled && Zap(obj.transform, DamagePerSecond, UnityEngine.Random.Range(MinShockDuration, MaxShockDuration) * 0.5f)) {
				zapped.Add(obj.transform);
			}
		}
		// Targets not zapped this frame lose their bolt; RemoveLightning keeps the last bolt and
		// reroutes it to the crosshair.
		m_AffectedTargets.RemoveAll(delegate(TargetInfo ti) {
			if(zapped.Contains(ti.target)) {
				return false;
			}
			RemoveLightning(ti.lightning);
			return true;
		});
		foreach(Transform tr in zapped) {
			// Targets that are already linked return early, so each target keeps only one bolt.
			PlaceLightningForTarget(tr);
		}
		// Sound stops only when the active bolt list is empty.
		if(m_Lightnings.Count <= 0 && electricSource != null) {
			electricSource.Stop();
		}
	}
	
	private List<Transform> GetObjectsInRadius(string tag, Vector3 position, float range)
	{
		// Squared distances avoid a square root; objects exactly at range are included.
		float sqrDist = range * range;
		GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
		List<Transform> result = new List<Transform>();

		foreach(GameObject obj in objs)
		{
			if((obj.transform.position - position).sqrMagnitude <= sqrDist)
			{
				result.Add(obj.transform);
			}
		}
		return result;
	}
	private void Shock(MovementInterface target, float duration)
	{
		if(target == null)
		{
			return;
		}
		
		// A target that is already shocked only has its time reset, so it never gets a second
		// effect.
		foreach(ElectrifiedInfo info in m_ElectifiedList)
		{
			if(info.Target == target)
			{
				info.TimeLeft = duration; // refresh time left
				return;
			}
		}
		
		Transform FxInstance = null;
		if(m_UnusedFXPool.Count > 0)
		{
			FxInstance = m_UnusedFXPool[0];
			m_UnusedFXPool.RemoveAt(0);
		}
		else
		{
			FxInstance = Instantiate(ElectrifiedFX) as Transform;
		}
		Collider col = target.GetComponentInChildren<Collider>();
		Transform tr = FxInstance.transform;
		// The effect is centered on the bounds of the first collider found on the target or its
		// children.
		tr.position = col.bounds.center;
		FxInstance.gameObject.SetActiveRecursively(true);
		
		ElectrifiedInfo new_info = new ElectrifiedInfo();
		new_info.Target = target;
		new_info.TimeLeft = duration;
		new_info.FxInstance = FxInstance;
		
		m_ElectifiedList.Add(new_info);
		
		// Matched by setShocked(false) in UpdateAndRemove when the time runs out.
		target.setShocked(true);
	}
	private void ReturnFX(Transform fx)
	{
		// Clears old particles so a reused effect does not show sparks from its last target.
		fx.particleEmitter.ClearParticles();
		fx.gameObject.SetActiveRecursively(false);
		m_UnusedFXPool.Add(fx);
	}
	void Awake()
	{
		Instance = this;
		electricSource = GetComponent<AudioSource>();
		m_Hud = Instantiate(HudPrefab) as Transform;
		m_HudGroup = m_Hud.Find("Group");
		// The HUD is hidden by moving the group 10000 units along x instead of deactivating it;
		// m_AwayPos also hides the instructions.
		m_OriginalPos = m_HudGroup.localPosition;
		m_AwayPos = m_OriginalPos;
		m_AwayPos.x += 10000;
		m_TimeCounter = (m_HudGroup.Find("TimeCounter")).GetComponent<SpriteText>();
		m_CancelBtn = (m_HudGroup.Find("CancelBtn")).GetComponent<UIButton3D>();
		m_CancelBtn.AddInputDelegate(OnCancelButtonInput);
		ShowHud(false);
	}
	void OnDestroy()
	{
		Instance = null;
	}
	/// <summary>
	/// RemoveAll predicate, so it is static and reaches the pool through Instance. A destroyed
	/// target compares equal to null in Unity; its effect is returned without calling setShocked.
	/// </summary>
	static bool UpdateAndRemove(ElectrifiedInfo ei)
	{
		if(ei.Target == null)
		{
			// target is gone, return particle effect to the pool
			Instance.ReturnFX(ei.FxInstance);
			return true;
		}
		ei.TimeLeft -= Time.deltaTime;
		if(ei.TimeLeft <= 0.0f)
		{
			ei.Target.setShocked(false);
			Instance.ReturnFX(ei.FxInstance);
			return true;
		}
		return false;
	}
	/// <summary>
	/// RemoveAll predicate that drops entries whose target was destroyed and releases their bolt.
	/// </summary>
	static bool UpdateAndRemoveDead(TargetInfo ti)
	{
		if(ti.target == null)
		{
			// target is gone, release its lightning
			Instance.RemoveLightning(ti.lightning);
			return true;
		}
		return false;
	}
	void Update()
	{
		// Shocks tick down even when the minigame is not running, so shocks left at the end still
		// expire.
		m_ElectifiedList.RemoveAll(UpdateAndRemove);
		if(MinigameRunning)
		{
			if(crossHair.gameObject.active)
			{
				// reduce charge
				TryZapping();
				// Charge drains only after the first press, so the time spent choosing a spot
				// costs nothing.
				m_Charge -= ChargePerSecond * Time.deltaTime;
			}
			if(m_Charge <= 0.0f)
			{
				EndMinigame();
			}
			UpdateProgressBar();
		}
	}
	/// <summary>
	/// Returns true only when a hit was applied, which tells TryZapping to link a bolt. Targets
	/// with no health left are skipped.
	/// </summary>
	private bool Zap(Transform target, float power, float shock_duration)
	{
		MovementInterface control = target.GetComponent<MovementInterface>();
		if(m_Charge > 0.0f && control != null && control.getHealth() > 0.0f)
		{
			// Damage is per frame, for example 2 per second times a 0.02 s frame gives 0.04.
			info.power = power * Time.deltaTime;
			info.electricDamage = true;
			info.customKillFXs = CustomKillFXs;
			info.powerUpLuck = 1.0f;
			
			target.SendMessage("applyPierce", info, SendMessageOptions.DontRequireReceiver);
			
			Shock(control, shock_duration);
			return true;
		}
		return false;
	}
	
	private void UpdateProgressBar()
	{
		// For example, 75 charge at 10 per second gives 7.5 s, which becomes 0 minutes and 7
		// seconds, shown as "0:07".
		float timeLeft = m_Charge / ChargePerSecond;
		int minutes = (int)timeLeft / 60;
		int seconds = (int)timeLeft - (minutes*60);
		m_TimeCounter.Text = minutes.ToString() + (seconds < 10 ? ":0" : ":") + seconds.ToString();
	}

	public void BeginMinigame()
	{
		MinigameRunning = true;
		m_Charge = StartingCharge;
		ShowHud(true);

		UpdateProgressBar();
		if(OnMinigameStart != null)
		{
			OnMinigameStart();
		}		
		// Input is registered with priority 0.7; EndMinigame removes this listener.
		PointerManager.instance.AddInputListener(0.7f, OnInputE);
		GuiBuyTurret.Instance.SetSlomo(true);
	}
	public void EndMinigame()
	{
		// The guard makes repeated calls harmless.
		if(MinigameRunning)
		{
			MinigameRunning = false;
			ShowHud(false);
			m_TouchId = -1;
			crossHair.gameObject.SetActiveRecursively(false);
			RemoveAllLightnings();
			m_AffectedTargets.Clear();
			if(OnMinigameEnd != null)
			{
				OnMinigameEnd();
			}
			PointerManager.instance.RemoveTapListener(OnInputE);
			GuiBuyTurret.Instance.SetSlomo(false);
		}
	}
	LightningBoltFXBehaviour PlaceLightning(Vector3 from, Vector3 to)
	{
		LightningBoltFXBehaviour result = null;
		// Reuses the oldest pooled bolt when one exists, otherwise instantiates LightningPrefab.
		// Sound restarts on every placement.
		if(m_UnusedLightnings.Count > 0)
		{
			result = m_UnusedLightnings[0];
			m_UnusedLightnings.RemoveAt(0);
		}
		else
		{
			Transform tr = Instantiate(LightningPrefab) as Transform;
			result = (tr.GetComponent(typeof(LightningBoltFXBehaviour)) as LightningBoltFXBehaviour);
		}
		result.gameObject.SetActiveRecursively(true);
		result.SetupPath(from, to);
		if(electricSource != null) {
			electricSource.Play();
		}
		m_Lightnings.Add(result);
		return result;
	}
	void RemoveLightning(LightningBoltFXBehaviour lb)
	{
		// The last bolt is never pooled, only rerouted, so m_Lightnings[0] stays valid for
		// OnInputE and PlaceLightningForTarget during the minigame.
		if(m_Lightnings.Count > 1)
		{
			lb.gameObject.SetActiveRecursively(false);
			m_UnusedLightnings.Add(lb);
			m_Lightnings.Remove(lb);
		}
		else
		{
			// move the lightning to the crosshair
			lb.SetupPath(m_LightningStart, crossHair.position);
		}
	}
	void RemoveAllLightnings()
	{
		foreach(LightningBoltFXBehaviour lb in m_Lightnings)
		{
			lb.gameObject.SetActiveRecursively(false);
			m_UnusedLightnings.Add(lb);
		}
		m_Lightnings.Clear();
		if(electricSource != null) {
			electricSource.Stop();
		}
	}
	
	// ui
	private Transform m_Hud = null;
	private Transform m_HudGroup = null;
	private SpriteText m_TimeCounter = null;
	private UIButton3D m_CancelBtn = null;

	private Vector3 m_OriginalPos;
	private Vector3 m_AwayPos;
	/// <summary>
	/// Showing pins the instructions to GuiCamera/TopEdge. In both cases it resets the text,
	/// re-enables cancel and hides the timer, so each minigame starts in the state before the first
	/// press.
	/// </summary>
	void ShowHud(bool show) {
		Transform instuctions = m_Hud.Find("Instructions");
		if(show)
		{
			instuctions.position = GameObject.Find("GuiCamera/TopEdge").transform.position;
		}
		else
		{
			instuctions.localPosition = m_AwayPos;
		}
		instuctions.Find("Instructions").GetComponent<SpriteText>().Text = "Select area.";
		m_HudGroup.localPosition = show ? m_OriginalPos : m_AwayPos;
		m_CancelBtn.controlIsEnabled = true;
		m_CancelBtn.transform.Find("X").gameObject.active = true;
		m_TimeCounter.gameObject.active = false;
	}
}
