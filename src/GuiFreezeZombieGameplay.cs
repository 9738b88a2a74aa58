/*
 * Runs the freeze power-up minigame. StartMinigame shows the HUD, turns on slow motion and listens
 * for taps; a tap casts a sphere from the camera and freezes the first hit target that is not
 * already frozen, using a pooled iceblock and slowing others nearby. Each freeze spends a charge,
 * and when charges run out selection ends and the power-up is reported as consumed. EndMinigame is
 * scheduled after FreezeDuration, while Update shows the iceblock's countdown and ends the
 * minigame once no block is held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiFreezeZombieGameplay : MonoBehaviour {
	public	bool			MinigameRunning;
	public	delegate void	EventDelegate();
	public	Transform		FreezeHudPrefab;
	public	Transform		IceblockPrefab;
	public	LayerMask		HitLayer;
	
	private	Transform		m_FreezeHud;
	private	Transform		m_FreezeHudGroup;
	private	Vector3			m_OriginalPos;
	private	Vector3			m_AwayPos;

	/// <summary>
	/// When true, the end of selection ends the minigame at once instead of showing the countdown.
	/// </summary>
	public	bool			AllowMiltipleBlocks = false;

	private UIButton3D		m_CancelBtn;
	private SpriteText		m_TimeCounter;
	private List<IceblockBehaviour>	m_Iceblocks = new List<IceblockBehaviour>();
	public	float			FreezeDuration = 8.0f;
	public	int				ChargesCount = 3;
	/// <summary>
	/// Counts down from ChargesCount; Cancel refunds only while no charge has been spent.
	/// </summary>
	private int				m_ChargesLeft;
	/// <summary>
	/// Cleared by ReturnToPool; Update ends the minigame once it is null.
	/// </summary>
	private IceblockBehaviour iceBlock;
	[System.NonSerialized]
	public bool freeze_bought = false;
	
	public static GuiFreezeZombieGameplay	Instance = null;
	public		event EventDelegate	OnMinigameStart;
	public		event EventDelegate	OnMinigameEnd;

	void OnDestroy()
	{
		Instance = null;
	}
	
	void Awake()
	{
		Instance = this;
		List<IceblockBehaviour> pool = new List<IceblockBehaviour>();
		// Warms up the pool: the pool is empty here, so three iceblocks are instantiated,
		// deactivated and returned.
		for(int i = 0; i < 3; ++i)
		{
			pool.Add(GetIceblock());
		}
		foreach(var ib in pool)
		{
			ib.gameObject.SetActiveRecursively(false);
			ReturnToPool(ib);
		}

		m_FreezeHud = Instantiate(FreezeHudPrefab) as Transform;
		Camera guiCamera = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<Camera>();
		m_FreezeHud.parent = guiCamera.transform;
		m_FreezeHud.localRotation = Quaternion.identity;
		m_FreezeHudGroup = m_FreezeHud.Find("Group");
		m_CancelBtn = (m_FreezeHudGroup.Find("CancelBtn")).GetComponent<UIButton3D>();
		m_CancelBtn.AddInputDelegate(OnCancelDelegate);
		m_TimeCounter = (m_FreezeHudGroup.Find("TimeCounter")).GetComponent<SpriteText>();
		m_OriginalPos = m_FreezeHudGroup.localPosition;
		m_AwayPos = m_OriginalPos;
		// The hidden position is 1000 units to the left of the original.
		m_AwayPos.x -= 1000;
		ShowHud(false);
	}
	void Start() {
		GuiBuyTurret.Instance.OnSelectItem += OnSelectItemToBuy;
	}
	void OnSelectItemToBuy(StoreItem obj) {
		Cancel();
	}
	void ShowHud(bool show)
	{
		Transform instructions = m_FreezeHud.Find("Instructions");
		if(show)
		{
			m_FreezeHudGroup.localPosition = m_OriginalPos;
			instructions.position = m_FreezeHud.parent.Find("TopEdge").position;

			m_CancelBtn.controlIsEnabled = true;
			m_CancelBtn.transform.Find("X").gameObject.active = true;
		}
		else
		{
			m_FreezeHudGroup.localPosition = m_AwayPos;
			instructions.localPosition = m_AwayPos;
		}
		m_TimeCounter.gameObject.active = false;
		// Update stays off until EndSelecting turns it on; otherwise it would end the minigame at
		// once because no iceblock is held yet.
		enabled = false;
	}
	private void UpdateChargesHud()
	{
	}
	
	public void StartMinigame()
	{
		MinigameRunning = true;
		m_ChargesLeft = ChargesCount;
		if(OnMinigameStart != null)
		{
			OnMinigameStart();
		}
		// Clears any turret selection before taps start choosing targets.
		GuiTowerSelection.Instance.SelectedTurret = null;
		ShowHud(true);
		UpdateChargesHud();
		UIManager.instance.AddMouseTouchPtrListener(OnInputDelegate);
		GuiBuyTurret.Instance.SetSlomo(true);
	}

	private	IceblockBehaviour GetIceblock()
	{
		IceblockBehaviour result = null;
		if(m_Iceblocks.Count <= 0)
		{
			Transform inst_tr = Instantiate(IceblockPrefab) as Transform;
			result = (inst_tr.GetComponent(typeof(IceblockBehaviour)) as IceblockBehaviour);
		}
		else
		{
			result = m_Iceblocks[0];
			m_Iceblocks.RemoveAt(0);
		}
		return result;
	}
	/// <summary>
	/// Clearing iceBlock on any return means an enabled Update ends the minigame on its next frame.
	/// </summary>
	public void ReturnToPool(IceblockBehaviour ib)
	{
		iceBlock = null;
		m_Iceblocks.Add(ib);
	}
	bool SelectZombie(Transform target)
	{
		MovementInterface zombie_mov = target.GetComponent<MovementInterface>();
		// A frozen target is rejected, so the tap loop moves on to the next hit.
		if(zombie_mov.isFrozen())
		{
			return false;
		}
		m_ChargesLeft--;
		// With three charges the third freeze ends selection and reports the power-up as used.
		if(m_ChargesLeft <= 0)
		{
			EndSelecting();
			// Send the Powerup Fired Message
			SessionManagerInterface.singleton.FirePowerup();
			
			// Send the Powerup Used Message
			GuiPowerupManagerInterface.InterfaceInstance.FireConsumePowerup(EPowerupType.Freeze.ToString());
		}
		
		{
			// find zombies close to the target and make them slower
			var zombies = Geometry.OverlapSphere(target.position, 6.0f, HitLayer.value);
			// Every other collider within 6 units that has a MovementInterface gets
			// startSlowdownEffect(2.5f, 0.66f).
			foreach(var obj in zombies) {
				if(obj.transform != target){
					MovementInterface control = obj.GetComponent<MovementInterface>();
					if(control != null){
						control.startSlowdownEffect(2.5f, 0.66f);
					}
				}
			}
		}
		UpdateChargesHud();
		
		iceBlock = GetIceblock();
		iceBlock.Target = zombie_mov;
		iceBlock.StartFreezing(FreezeDuration);
		// Each freeze schedules EndMinigame; EndMinigame cancels any call still pending.
		Invoke("EndMinigame", FreezeDuration);
		return true;
	}
	
	void Update()
	{
		if(iceBlock == null) {
			EndMinigame();
			return;
		}
		// Same minutes:seconds format as the electrocute timer, from the block's remaining time.
		int minutes = (int)iceBlock.TimeLeft / 60;
		int seconds = (int)iceBlock.TimeLeft - (minutes*60);
		m_TimeCounter.Text = minutes.ToString() + (seconds < 10 ? ":0" : ":") + seconds.ToString();
	}
	
	private void OnCancelDelegate(ref POINTER_INFO ptr) 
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
		// Once a charge is used, cancel taps are ignored.
		if(m_ChargesLeft >= ChargesCount)
		{
			EndMinigame();
			GuiPowerupsManager.Instance.CollectPowerup(EPowerupType.Freeze, 1, freeze_bought);
		}
	}
	private void OnInputDelegate(POINTER_INFO ptr) 
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && !UIManager.instance.DidPointerHitUI(ptr.id)) 
		{
			Ray ray = Camera.main.ScreenPointToRay(ptr.devicePos);
			// Casts a sphere of radius 1.2 along the camera ray with no distance limit and stops
			// at the first accepted target.
			IEnumerable<GameObject> cols = Geometry.SphereCastAll(ray, 1.2f, Mathf.Infinity, HitLayer.value);
			foreach(var obj in cols)
			{
				if(SelectZombie(obj.transform))
				{
					break;
				}
			}
		}
	}
	private void EndSelecting()
	{
		if(!AllowMiltipleBlocks)
		{
			m_CancelBtn.controlIsEnabled = false;
			m_CancelBtn.transform.Find("X").gameObject.active = false;
			m_FreezeHud.Find("Instructions").position = m_AwayPos;
			m_TimeCounter.gameObject.active = true;
		}
		else
		{
			EndMinigame();
		}
		UIManager.instance.RemoveMouseTouchPtrListener(OnInputDelegate);
		// Turns on Update so the countdown shows.
		enabled = true;
		GuiBuyTurret.Instance.SetSlomo(false);
	}
	public void EndMinigame()
	{
		if(!MinigameRunning)
		{
			return;
		}
		// The flag is cleared first, so the EndMinigame call inside EndSelecting returns at once
		// when AllowMiltipleBlocks is true.
		MinigameRunning = false;
		ShowHud(false);
		CancelInvoke("EndMinigame");
		// Runs after ShowHud, so the component is left enabled; the guard above stops later Update
		// calls from doing anything.
		EndSelecting();
		if(OnMinigameEnd != null)
		{
			OnMinigameEnd();
		}
	}
}
