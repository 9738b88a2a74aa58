/*
 * Turns taps on the world view into tower selection or forced enemy targeting. OnInput
 * sphere-casts from the main camera and sorts the hits by z, then routes the nearest hit through
 * SelectedObject. A tower goes through the SelectedTurret setter, which checks the select and
 * deselect flags, and then SelectTurret, which opens a fresh four-way context menu, a range
 * indicator and a blinking highlight. m_CurrentSelection and its upgrade manager are the shared
 * state that the upgrade, sell and refresh code reads. Each frame, Update refreshes prices when
 * money changes and LateUpdate moves the menu and picks which submenu fits on screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuiTowerSelection : MonoBehaviour
{
	/// <summary>
	/// References for one directional button group of a spawned menu, filled in by PrepareMenu.
	/// </summary>
	private class CMenu
	{
		public UIButton m_UpgradeBtn;
		public UIButton m_SellBtn;
		public SpriteText m_UpgradeCostText;
		public SpriteText m_SellCostText;
		public SpriteText m_LevelText;
		public Transform m_Menu;
	}

	/// <summary>
	/// One menu spawned from ContextMenuPrefab with its four directional submenus; Initialize must
	/// run before Show or Hide, because both iterate the arrays it caches.
	/// </summary>
	private class ContextMenu
	{
		public GuiTowerSelection.CMenu m_MenuUp = new GuiTowerSelection.CMenu();
		public GuiTowerSelection.CMenu m_MenuDown = new GuiTowerSelection.CMenu();
		public GuiTowerSelection.CMenu m_MenuLeft = new GuiTowerSelection.CMenu();
		public GuiTowerSelection.CMenu m_MenuRight = new GuiTowerSelection.CMenu();
		
		public Transform m_ContextMenu;
		public Recycling m_Recycling;
		
		private Animation[] m_AnimatedObjects;
		private RealTimeAnimation[] m_RTA;
		
		public void Initialize()
		{
			// Cached once so each show or hide doesn't search the children again.
			m_AnimatedObjects = m_ContextMenu.GetComponentsInChildren<Animation>();
			m_RTA = m_ContextMenu.GetComponentsInChildren<RealTimeAnimation>();
		}
		
		public void Show()
		{
			// Stopping before Play means a show started during a running hide begins from its
			// first frame instead of continuing the hide.
			foreach(var i in m_AnimatedObjects) {
				i.Stop();	
			}
			foreach(var i in m_RTA) {
				i.RestartAnimations();
			}
						
			foreach(var i in m_AnimatedObjects) {
				i.Play("ButtonShow");
			}
			
		}
		
		/// <summary>
		/// Only animates the buttons away; the spawned object itself is destroyed later by
		/// DestroyAfter.
		/// </summary>
		public void Hide()
		{
			foreach(var i in m_AnimatedObjects) {
				i.Stop();
				i.Play("ButtonHide");
			}
		}
	}

	// --------------------------------------------------------------------

	public Transform RangeIndicatorDummy;
	/// <summary>
	/// Mask passed to the sphere cast in OnInput, so only objects on these layers can be tapped.
	/// </summary>
	public LayerMask selectableLayers;
	private Transform m_RangeIndicator;

	/// <summary>
	/// Range indicators whose hide animation ended, returned by OnRangeHideEnd and reused by
	/// ShowRangeIndicator before any new one is instantiated.
	/// </summary>
	private List<Transform> m_RangeIndicatorsFree = new List<Transform>();
	/// <summary>
	/// Null while no menu is open; a closed menu is never reused, since ShowContextMenu spawns a
	/// new one.
	/// </summary>
	private ContextMenu m_CurrentMenu = null;

	public bool AllowForceTargets = true;

	/// <summary>
	/// Set by SelectTurret; Update compares it with SelectedTurret to notice a selected tower whose
	/// object was destroyed, since Unity's null check is true for destroyed objects.
	/// </summary>
	private bool m_AnythingSelected = false;

	private StoreItem m_CurrentSelection = null;
	/// <summary>
	/// Taken from the selected tower in SelectTurret; the upgrade and sell handlers do nothing
	/// while it is null.
	/// </summary>
	private UpgradeManagerInterface m_CurrentSelectionUpgradeMgr = null;

	public bool CanSelectTurrets = true;
	public bool CanDeselectTurrets = true;
	public bool CanSellTurrets = true;
	public bool CanUpgradeTurrets = true;
	/// <summary>
	/// Seconds until AutoUnselectTurret clears the selection; every new selection restarts the
	/// count.
	/// </summary>
	public float turretSelectTimeout = 10f;

	/// <summary>
	/// Every submenu of the open menu is refreshed, so none shows a sell button that is disabled.
	/// </summary>
	public bool SetCanSell
	{
		set
		{
			CanSellTurrets = value;

			OnChange();
		}
	}

	/// <summary>
	/// Submenus are hidden by moving them to this local offset instead of deactivating them;
	/// ShowSubMenu moves them back to zero.
	/// </summary>
	private Vector3 m_HiddenSubMenu = new Vector3(0, 0, -1000);
	/// <summary>
	/// Spawns a menu from the prefab tilted 90 degrees about x, then wires each of the four
	/// submenus by child name to this component's button handlers.
	/// </summary>
	private ContextMenu GetNewMenu()
	{
		ContextMenu menu = null;

		menu = new ContextMenu();
		menu.m_Recycling = ContextMenuPrefab.Instantiate(Vector3.zero, Quaternion.identity) as Recycling;
		menu.m_ContextMenu = menu.m_Recycling.transform;
		menu.m_ContextMenu.localRotation = Quaternion.Euler(90,0,0);

		menu.Initialize();

		PrepareMenu(menu.m_ContextMenu, menu.m_MenuUp, "TowerContextMenuTop");
		PrepareMenu(menu.m_ContextMenu, menu.m_MenuDown, "TowerContextMenuBottom");
		PrepareMenu(menu.m_ContextMenu, menu.m_MenuLeft, "TowerContextMenuLeft");
		PrepareMenu(menu.m_ContextMenu, menu.m_MenuRight, "TowerContextMenuRight");
		
		return menu;
	}

	private Transform m_SellTowerQuestionGroup;
	private UIButton m_YesSellButton;
	private UIButton m_NoSellButton;
	/// <summary>
	/// While true, every submenu hides its upgrade and sell buttons, and UpdateContextMenuPosition
	/// places the question group beside the tower.
	/// </summary>
	private bool m_SellTowerQuestion = false;

	public void ShowSellQuestion(bool show)
	{
		// Repeated calls with the same value, such as the setter's ShowSellQuestion(false), change
		// nothing and leave the time scale alone.
		if(m_SellTowerQuestion == show)
			return;

		m_SellTowerQuestion = show;

		if(m_CurrentMenu != null)
		{
			UpdateContextMenuButtons(m_CurrentMenu.m_MenuUp);
			UpdateContextMenuButtons(m_CurrentMenu.m_MenuDown);
			UpdateContextMenuButtons(m_CurrentMenu.m_MenuLeft);
			UpdateContextMenuButtons(m_CurrentMenu.m_MenuRight);
		}

		m_SellTowerQuestionGroup.gameObject.SetActiveRecursively(show);
		
		// Slow down time
		float timeScale = show ? GuiBuyTurret.Instance.TimeSlowdown : 1; // Why do we get this from the Buy Turret GUI??? It should be common
		// A scale of 1 restores normal speed once the question closes.
		GuiTimeControlInterface.InterfaceInstance.SetSlomo(timeScale);
	}

	public static GuiTowerSelection Instance = null;

	/// <summary>
	/// The GUI camera on this object; WorldToHudPos and ToGuiPos unproject through it, so they need
	/// Awake to have run.
	/// </summary>
	public static Camera GuiCamera;

	public bool UpgradeFinished = false;

	public Recycling FloatingText;
	public Recycling ContextMenuPrefab;

	public bool TutorialHack = false;

	public RectOffset screenMargins;
	public RectOffset switchMargins;

    public AudioClip SelectionSound;
    public AudioClip DeselectionSound;
    public AudioClip TargetSelectionSound;
    public AudioClip TargetDeselectionSound;

	/// <summary>
	/// Raised around selections cleared by an upgrade or a sale, so SelectTurret skips the
	/// deselection sound.
	/// </summary>
	private bool m_OmmitDeselectSound = false;
	
	public Material OpaqueSelection;
	public Material TransparentSelection;


	/// <summary>
	/// BlinkSpeed and BlinkAmplitude drive the highlight pulse computed in LateUpdate.
	/// </summary>
	private float BlinkSpeed = 12;
	private float BlinkAmplitude = 0.5f;
	public Color SelectedColor;
	private float m_Value = 0;
	/// <summary>
	/// Lift added to the tower's world position before it is projected as the menu anchor.
	/// </summary>
	private Vector3 posOffset = new Vector3(0, 1.2f, 0);

	private void Awake()
	{
		Instance = this;

		m_SellTowerQuestionGroup = transform.Find("TowerContextMenu/Question");
		if(m_SellTowerQuestionGroup)
		{
			m_YesSellButton = m_SellTowerQuestionGroup.Find("YesBtn").GetComponent<UIButton>();
			m_NoSellButton = m_SellTowerQuestionGroup.Find("NoBtn").GetComponent<UIButton>();
			
			m_YesSellButton.AddInputDelegate(OnYesSellButton);
			m_NoSellButton.AddInputDelegate(OnNoSellButton);

			HideContextMenu();
			m_SellTowerQuestionGroup.gameObject.SetActiveRecursively(false);
		}

		GuiCamera = this.GetComponent<Camera>();
		
		// The add-money button works only in debug builds; in other builds it is hidden.
		if (transform.Find("MoneyIndicator/DevAddMoney") != null) {
			UIButton addMoneyBtn = (UIButton)transform.Find("MoneyIndicator/DevAddMoney").GetComponent(typeof(UIButton));
	        if (Debug.isDebugBuild) {
				addMoneyBtn.AddInputDelegate(OnDevAddMoney);
			} else {
				addMoneyBtn.gameObject.SetActiveRecursively(false);
			}
		}

		// The first menu is spawned and hidden at once, so it runs its hide animation and is
		// destroyed by DestroyAfter.
		m_CurrentMenu = GetNewMenu();
		HideContextMenu();
	}

	private void Start()
	{
		// From here on OnInput receives pointer events; OnDestroy removes the listener.
		PointerManager.instance.AddInputListener(1, OnInput);
	}

	private void OnDevAddMoney(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.PRESS)
			return;
		
  		PlayerInterface.Instance.addMoney(1000);
	}

	/// <summary>
	/// Removing before adding keeps each indicator in the pool at most once, even if the hide end
	/// is reported twice.
	/// </summary>
	public void OnRangeHideEnd(Transform tr)
	{
		m_RangeIndicatorsFree.Remove(tr);
		m_RangeIndicatorsFree.Add(tr);
	}
	
	/// <summary>
	/// Reuses the oldest pooled indicator or instantiates RangeIndicatorDummy, then sets its size
	/// instantly and restarts its show animation.
	/// </summary>
	private Transform ShowRangeIndicator(Vector3 position, float size)
	{
		Transform tr = null;
		if(m_RangeIndicatorsFree.Count == 0)
		{
			tr = Instantiate(RangeIndicatorDummy) as Transform;
		}
		else
		{
			tr = m_RangeIndicatorsFree[0];
			m_RangeIndicatorsFree.RemoveAt(0);
		}

		tr.position = position;

		SetRangeIndicatorSize(tr, size, true);
		tr.gameObject.SetActiveRecursively(true);
		
		RealTimeAnimation rt = tr.GetComponent<RealTimeAnimation>();
		rt.RestartAnimations();
		
		tr.animation.Stop();
		tr.animation.Play("RangeShow");
		
		return tr;
	}

	/// <summary>
	/// DestScale is the size RangeIndicatorBehaviour works toward; only an instant call also sets
	/// the current scale.
	/// </summary>
	private void SetRangeIndicatorSize(Transform indicator, float size, bool instant)
	{
		var beh = indicator.GetComponent<RangeIndicatorBehaviour>();
		
		beh.DestScale = Vector3.one * size;
		
		if(instant)
			indicator.localScale = Vector3.one * size;
	}
	
	/// <summary>
	/// Projects the world point to the screen with the main camera, then back out through the GUI
	/// camera at fixed y -60. Zero is skipped: -150 gives a red "-150" and 80 a white "+80", each
	/// prefixed with the color's string form.
	/// </summary>
	public void DisplayFloatingText(Vector3 position, int value)
	{
		if(FloatingText != null && value != 0)
		{
			Camera guiCam = GameObject.FindWithTag("GuiCamera").GetComponent<Camera>(); 
			Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
			position = guiCam.ScreenToWorldPoint(screenPos);
			position.y = -60f;
        
			Recycling fText = FloatingText.Instantiate(position, Quaternion.identity) as Recycling;
			var text = fText.GetComponentInChildren<SpriteText>();
			text.Text = value < 0 ? Color.red + value.ToString() : Color.white + "+" + value.ToString();
			
			fText.animation.Play("FloatingTextFly");
		}
	}

	private void OnUpgradeButton(ref POINTER_INFO ptr)
	{
		// Accepts a tap, or a release over the object the press began on; other events are
		// ignored. All four button handlers use this test.
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP && (ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE || (ptr.initialObj != ptr.targetObj)))
			return;
		
		if(m_CurrentSelectionUpgradeMgr != null && CanUpgradeTurrets)
		{		
			// The price is read before applyUpgrade runs, and that amount is shown as a negative
			// floating number.
			int price = m_CurrentSelectionUpgradeMgr.getUpgradePrice();
			StoreItem upgraded = m_CurrentSelectionUpgradeMgr.applyUpgrade();
			
			m_OmmitDeselectSound = true;
			// Cleared before SelectedTurret = null, so no upgrade can reach the old manager during
			// the deselection.
			m_CurrentSelectionUpgradeMgr = null;
			
			if(upgraded != null)
			{
				DisplayFloatingText(upgraded.getTransform().position, -price);
				
				// The indicator is retargeted to the new range plus 0.5, then slowly hidden and
				// released, so the deselection below doesn't cut it short with the fast hide.
				if(m_RangeIndicator)
				{
					SetRangeIndicatorSize(m_RangeIndicator, upgraded.getRange() + 0.5f, false); 
					HideCurrentRangeIndicator(true);
				}
			}
			
			UpgradeFinished = (upgraded != null);
			// Deselection is forced on, so the SelectedTurret = null below succeeds even if it was
			// locked.
			CanDeselectTurrets = true;
			SelectedTurret = null;
			
			GuiPowerupsManager.Instance.Reapply();
			
			m_OmmitDeselectSound = false;
		}
	}

	private void OnSellButton(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP && (ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE || (ptr.initialObj != ptr.targetObj)))
			return;
	
		if(m_CurrentSelectionUpgradeMgr != null && CanSellTurrets)
		{
			// Only opens the yes/no question; the sale itself happens in OnYesSellButton.
			ShowSellQuestion(true);
		}
	}

	private void OnYesSellButton(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP && (ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE || (ptr.initialObj != ptr.targetObj)))
			return;
		
		if(m_CurrentSelectionUpgradeMgr != null && CanSellTurrets)
		{
			// The refund is read before sell(), and the tower's position is read afterwards for
			// the floating text.
			int price = m_CurrentSelectionUpgradeMgr.getSellPrice();
			m_CurrentSelectionUpgradeMgr.sell();
			DisplayFloatingText(m_CurrentSelection.getTransform().position, price);
			m_OmmitDeselectSound = true;
			SelectedTurret = null;
			m_OmmitDeselectSound = false;
		}
	}

	private void OnNoSellButton(ref POINTER_INFO ptr)
	{
		if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP && (ptr.evt != POINTER_INFO.INPUT_EVENT.RELEASE || (ptr.initialObj != ptr.targetObj)))
			return;
	
		// Clears the selection, and the setter also closes the question.
		SelectedTurret = null;
	}


	private void ShowSubMenu(CMenu menu, bool show)
	{
		if(show)
		{
			menu.m_Menu.localPosition = Vector3.zero;
		}
		else
		{
			menu.m_Menu.localPosition = m_HiddenSubMenu;
		}
	}

	/// <summary>
	/// The SellButton and UpgradeButton children and their cost labels must exist under the given
	/// name; only the Level label may be missing. A UIButton in a button's first layer gets the
	/// same handler, so taps on it count too.
	/// </summary>
	private void PrepareMenu(Transform tr, GuiTowerSelection.CMenu menu, string name)
	{
		menu.m_Menu = tr.Find(name);

		Transform tmp = tr.Find(name + "/SellButton");
		menu.m_SellBtn = (UIButton)tmp.GetComponent(typeof(UIButton));
		menu.m_SellBtn.AddInputDelegate(OnSellButton);
		
		menu.m_SellCostText = (SpriteText)tr.Find(name + "/SellButton/SellCostLabel").GetComponent(typeof(SpriteText));

		Transform tmpl = tr.Find(name + "/UpgradeButton/Level");
		if(tmpl)
		{
			menu.m_LevelText = tmpl.GetComponent<SpriteText>();
		}
		else
		{
			menu.m_LevelText = null;
		}
	
		if(menu.m_SellBtn.layers.Length > 0 && menu.m_SellBtn.layers[0] is UIButton)
		{
			((UIButton)menu.m_SellBtn.layers[0]).AddInputDelegate(OnSellButton);
		}

		Transform tmp2 = tr.Find(name + "/UpgradeButton");
		menu.m_UpgradeBtn = (UIButton)tmp2.GetComponent(typeof(UIButton));
		menu.m_UpgradeBtn.AddInputDelegate(OnUpgradeButton);

		menu.m_UpgradeCostText = (SpriteText)tr.Find(name + "/UpgradeButton/UpgradeCostLabel").GetComponent(typeof(SpriteText));

		if(menu.m_UpgradeBtn.layers.Length > 0 && menu.m_UpgradeBtn.layers[0] is UIButton)
		{
			((UIButton)menu.m_UpgradeBtn.layers[0]).AddInputDelegate(OnUpgradeButton);
		}
	}
	
	/// <summary>
	/// Always closes the sell question first. With CanSelectTurrets, a tower is selected and null
	/// is applied only if CanDeselectTurrets. Without it, any value just clears the selection when
	/// deselecting is allowed, so a tap on a tower then deselects.
	/// </summary>
	public StoreItem SelectedTurret
	{
		get {
			return m_CurrentSelection;
		}
		set {
	
			ShowSellQuestion(false);
	
			if(CanSelectTurrets)
			{
				if(value == null)
				{
					if(CanDeselectTurrets) {
						this.SelectTurret(value);
					}
				}
				else
				{
					this.SelectTurret(value);
				}
			}
			else if(CanDeselectTurrets) {
				this.SelectTurret(null);
			}
		}
	}

	/// <summary>
	/// The field is cleared at once while the old menu fades, so a new menu can open during the 0.4
	/// s before the old one is destroyed.
	/// </summary>
	private void HideContextMenu()
	{
        if(m_CurrentMenu != null)
        { 
			m_CurrentMenu.Hide();
			StartCoroutine(DestroyAfter(m_CurrentMenu));
			m_CurrentMenu = null;
        }
	}
	
	private void ShowContextMenu()
	{
        if(m_CurrentMenu == null)
		{
			m_CurrentMenu = GetNewMenu();		
			m_CurrentMenu.Show();
		}
	}

	public static Vector3 WorldToHudPos(Vector3 world_pos)
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(world_pos);
		return GuiCamera.ScreenToWorldPoint(screenPos);
	}
	
	/// <summary>
	/// Moves the button to z 0 or z -1000 instead of deactivating it.
	/// </summary>
	private void EnableElement(UIButton btn, bool enable)
	{
		Vector3 pos = btn.transform.localPosition;
		if(enable) {
			pos.z = 0;
		} else {
			pos.z = -1000;
		}
		btn.transform.localPosition = pos;
	}
	
	public static Color EnabledBtnColor = Color.white;
	public static Color DisabledBtnColor = Color.red;
	public static Color EnabledTextColor = Color.white;
	public static Color DisabledTextColor = Color.red;

	/// <summary>
	/// Does nothing without an upgrade manager. Upgrade is hidden when the price is negative,
	/// upgrades are off or the question is open; otherwise it is enabled only if affordable. A
	/// price of 300 with 250 money shows a red, disabled button. Level 0 is shown as "Level 1".
	/// </summary>
	private void UpdateContextMenuButtons(CMenu menu)
	{
		if(m_CurrentSelectionUpgradeMgr != null)
		{
			int upgradePrice = m_CurrentSelectionUpgradeMgr.getUpgradePrice();
			if(menu.m_UpgradeBtn != null)
			{
				if(upgradePrice < 0 || !CanUpgradeTurrets || m_SellTowerQuestion) { // Maxed out
					EnableElement(menu.m_UpgradeBtn, false);
					menu.m_UpgradeCostText.gameObject.SetActiveRecursively(false);
				} else {
					EnableElement(menu.m_UpgradeBtn, true);
					menu.m_UpgradeCostText.gameObject.SetActiveRecursively(true);
					
					bool hasMoney = upgradePrice <= PlayerInterface.Instance.getMoney();
					
					menu.m_UpgradeBtn.controlIsEnabled = hasMoney;
					
					if(menu.m_UpgradeBtn.layers.Length > 0) {
						(menu.m_UpgradeBtn.layers[0] as UIButton).controlIsEnabled = hasMoney;
						(menu.m_UpgradeBtn.layers[0] as UIButton).SetColor(hasMoney?EnabledBtnColor:DisabledBtnColor);
					}
					
					menu.m_UpgradeBtn.SetColor(hasMoney?EnabledBtnColor:DisabledBtnColor);
					
					menu.m_UpgradeCostText.Text = upgradePrice.ToString();
					menu.m_UpgradeCostText.SetColor(hasMoney?EnabledTextColor:DisabledTextColor);
				}
			}
			
			bool sellVisible = false;
			if(m_CurrentSelection != null)
			{
				sellVisible = m_CurrentSelection.canSell() && !m_SellTowerQuestion && CanSellTurrets;
			}

			if(menu.m_SellBtn != null) {
				EnableElement(menu.m_SellBtn, sellVisible);
			}
			
			if(menu.m_SellCostText != null)
			{
				menu.m_SellCostText.Text = m_CurrentSelectionUpgradeMgr.getSellPrice().ToString();
				menu.m_SellCostText.gameObject.SetActiveRecursively(sellVisible);
			}

			if(menu.m_LevelText != null)
			{
				menu.m_LevelText.Text = "Level " + (m_CurrentSelection.getLevel()+1).ToString();
			}
		}
	}

	/// <summary>
	/// Fixing z at 20 before unprojecting places the menu at a constant depth in front of the GUI
	/// camera.
	/// </summary>
	private Vector3 ToGuiPos(Vector3 pos)
	{
		Vector3 position = Camera.main.WorldToScreenPoint(pos);
		position.z = 20;
		return GuiCamera.ScreenToWorldPoint(position); 
	}

	/// <summary>
	/// Each side is scaled and truncated to an int, so 25 at scale 0.9 becomes 22.
	/// </summary>
	private RectOffset ScaleOffset(RectOffset offset, float scale)
	{
		return new RectOffset((int)(offset.left * scale), (int)(offset.right * scale), (int)(offset.top * scale), (int)(offset.bottom * scale));
	}
	
    /// <summary>
    /// Anchors the menu at the tower, then sorts the anchor against two margin rectangles to pick a
    /// submenu or hide them all.
    /// </summary>
    private void UpdateContextMenuPosition()
    {
        if (m_CurrentSelection == null)
        {
            return;
        }

        Vector3 pos = ToGuiPos(m_CurrentSelection.getTransform().position + posOffset);

	
		if(m_CurrentMenu == null) {
			return;
		}

        m_CurrentMenu.m_ContextMenu.position = pos;
		
		
		// Scales pixel margins to the resolution; at height 768 and orthographic size 50 the scale
		// is 768 / 768 = 1.
		float scale = Screen.height / (768f * GuiCamera.orthographicSize * 0.02f);
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		Rect strongM = ScaleOffset(screenMargins, scale).Remove(rect);
		Rect weakM = ScaleOffset(switchMargins, scale).Remove(rect);
		
		pos = GuiCamera.WorldToScreenPoint(pos);
		// Flipped to top-down y so it can be tested against Rect values built from screen size.
		Vector3 screenPos = new Vector3(pos.x, Screen.height - pos.y, pos.z);
		
		bool outF = false;
		bool outT = false;
		bool outO = false;
		bool outU = false;
		
		if(screenPos.x < weakM.x || TutorialHack) {
			// Near a side edge the tested point moves 60 pixels up before the vertical checks
			// below.
			screenPos.y -= 60;
			outF = true;
		} else if(screenPos.x > weakM.xMax) {
			screenPos.y -= 60;
			outT = true;
		}

		if(screenPos.y > weakM.yMax) {
			outO = true;
		}

		if(screenPos.y < weakM.y) {
			outU = true;
		}
			
		bool outFT = outF || outT;
		
		// Hidden when outside the strong margin, or in a corner where a vertical and a side weak
		// margin are both crossed.
		if(!strongM.Contains(screenPos) || ((outU || outO) && (outFT && !TutorialHack)))
		{
			ShowSubMenu(m_CurrentMenu.m_MenuDown, false);
        	ShowSubMenu(m_CurrentMenu.m_MenuUp, false);
        	ShowSubMenu(m_CurrentMenu.m_MenuRight, false);
        	ShowSubMenu(m_CurrentMenu.m_MenuLeft, false);	
			
			if(m_SellTowerQuestion) {
				m_SellTowerQuestionGroup.position = m_HiddenSubMenu;
			}
			
			return;
		}
		
		// These shifts happen after the menu is placed, so they move only the sell question group.
		if(outO) {
			pos.y += 200*scale;
		}
		if(outT) {
			pos.x -= 200*scale;
		}
		
		if(outF) {
			pos.x += 150*scale;
		}
		
		if(m_SellTowerQuestion) {
			m_SellTowerQuestionGroup.position = GuiCamera.ScreenToWorldPoint(pos);
		}
		
        // Bottom is the default; top when near the lower edge; right or left only when neither
        // vertical margin is crossed; TutorialHack always shows left.
        ShowSubMenu(m_CurrentMenu.m_MenuDown, !outO && !outFT);
        ShowSubMenu(m_CurrentMenu.m_MenuUp, outO && !outU && !outFT);
        ShowSubMenu(m_CurrentMenu.m_MenuRight, outT && !(outO || outU));
        ShowSubMenu(m_CurrentMenu.m_MenuLeft, (outF && !outO && !outU) || TutorialHack);

    }

	/// <summary>
	/// Drops the reference after starting the hide animation; the indicator returns to the pool
	/// through OnRangeHideEnd.
	/// </summary>
	private void HideCurrentRangeIndicator(bool slow)
	{
		if(m_RangeIndicator != null)
		{
			if(slow)
			{
				m_RangeIndicator.animation.Play("RangeHideSlow");
			}
			else
			{
				m_RangeIndicator.animation.Play("RangeHide");
			}
			m_RangeIndicator = null;
		}
		
	}

	/// <summary>
	/// Tears down the old selection's highlight, indicator and menu before storing the new one, so
	/// two towers are never marked at once.
	/// </summary>
	private void SelectTurret(StoreItem item)
	{
		if(m_CurrentSelection != null)
		{
			if(item == null && DeselectionSound != null && !m_OmmitDeselectSound)
			{
				AudioManager.PlayClipAtPoint(DeselectionSound, PlayerInterface.Instance.transform.position);
			}
			
			m_CurrentSelection.setSelected(false);
			
			HideCurrentRangeIndicator(false);
			
			HideContextMenu();
		}
		
		m_CurrentSelection = item;
		m_AnythingSelected = (item != null);
		
		if(item != null)
		{
			if(SelectionSound != null)
			{
				AudioManager.PlayClipAtPoint(SelectionSound, PlayerInterface.Instance.transform.position);
			}
			
			m_CurrentSelectionUpgradeMgr = item.getTransform().GetComponent<UpgradeManagerInterface>();
			
			Transform tower = item.getTransform();
			item.setSelected(true);
			
			// Hiding then showing spawns a fresh menu even when one is open, so the show animation
			// replays for each selection.
			HideContextMenu();
			ShowContextMenu();
			
			// Positioned before the buttons are filled, so the submenu choice is made before the
			// refresh.
			UpdateContextMenuPosition();
			
			if(m_CurrentMenu != null)
			{
				UpdateContextMenuButtons(m_CurrentMenu.m_MenuUp);
				UpdateContextMenuButtons(m_CurrentMenu.m_MenuDown);
				UpdateContextMenuButtons(m_CurrentMenu.m_MenuLeft);
				UpdateContextMenuButtons(m_CurrentMenu.m_MenuRight);
			}
			
			float range = item.getRange();
			
			// Ranges of 1 or less get no indicator; 0.5, for example, only hides any current one.
			if(range > 1)
			{
				m_RangeIndicator = ShowRangeIndicator(tower.position, range);
			} else {
				HideCurrentRangeIndicator(false);
			}
			
			// Cancelling first makes the timeout count from the latest selection only.
			CancelInvoke("AutoUnselectTurret");
			Invoke("AutoUnselectTurret", turretSelectTimeout);
		}
		else
		{
			m_CurrentSelectionUpgradeMgr = null;
			HideCurrentRangeIndicator(false);
		}
	}
	
	private void AutoUnselectTurret()
	{
		SelectedTurret = null;
	}

	/// <summary>
	/// Waits 0.4 real seconds via GuiTutorialDialog.WaitForRealSeconds so the hide animation can
	/// play, then moves the submenus away and destroys the menu through Recycling.
	/// </summary>
	private IEnumerator DestroyAfter(ContextMenu menu)
	{
		yield return StartCoroutine(GuiTutorialDialog.WaitForRealSeconds(0.4f));

		if(menu != null)
		{
			ShowSubMenu(menu.m_MenuUp, false);
			ShowSubMenu(menu.m_MenuDown, false);
			ShowSubMenu(menu.m_MenuLeft, false);
			ShowSubMenu(menu.m_MenuRight, false);
			menu.m_Recycling.Destroy();
		}
	}
	

	/// <summary>
	/// Clears the statics so WorldToHudPos and Instance users don't reach this destroyed object.
	/// </summary>
	private void OnDestroy()
	{
		Instance = null;
		GuiCamera = null;
		
		if(PointerManager.Exists())
			PointerManager.instance.RemoveTapListener(OnInput);
	}

	private void OnChange()
	{
		if(m_CurrentMenu != null)
		{
			UpdateContextMenuButtons(m_CurrentMenu.m_MenuUp);
			UpdateContextMenuButtons(m_CurrentMenu.m_MenuDown);
			UpdateContextMenuButtons(m_CurrentMenu.m_MenuLeft);
			UpdateContextMenuButtons(m_CurrentMenu.m_MenuRight);
		}
	}
	

	/// <summary>
	/// MoneyChanged3 is consumed here: prices are refreshed once, then the flag is reset.
	/// </summary>
	private void Update()
	{
		if(PlayerInterface.Instance.MoneyChanged3)
		{
			if(m_CurrentMenu != null)
			{
				UpdateContextMenuButtons(m_CurrentMenu.m_MenuUp);
				UpdateContextMenuButtons(m_CurrentMenu.m_MenuDown);
				UpdateContextMenuButtons(m_CurrentMenu.m_MenuLeft);
				UpdateContextMenuButtons(m_CurrentMenu.m_MenuRight);
			}
			
			PlayerInterface.Instance.MoneyChanged3 = false;
		}
		
		// A true flag with a null selection means the tower object was destroyed, so the menu and
		// remaining state are cleared.
		if(m_AnythingSelected && SelectedTurret == null) {
			HideContextMenu();
			SelectedTurret = null;
		}
	}
	
	/// <summary>
	/// Runs after Update, so the menu follows the tower's latest position.
	/// </summary>
	private void LateUpdate()
	{		
		UpdateContextMenuPosition();
		
		if(m_CurrentSelection != null)
		{
			// 0.5 × (1 + sin) ranges over 0 to 1 and is squared, so the pulse goes from no added
			// color to full SelectedColor.
			float blinkValue = BlinkAmplitude * (1 + Mathf.Sin(m_Value));
			Color blinkColor = SelectedColor*blinkValue*blinkValue;
			
			// Uses real time, so at speed 12 the pulse keeps about 1.9 cycles per second during
			// slowdown.
			m_Value += BlinkSpeed * RealTimeKeeper.realTimeDelta;
			   
			foreach(Renderer item in m_CurrentSelection.renderers)
			{
				if(item == null)
					continue;
			
				item.material.SetColor("_AddColor", blinkColor);
			}
		}
    }

	public float selectRadius = 0.15f;
	public float selectTargetThreshold = 20;
	public float selectTargetDelay = 0.1f;

	/// <summary>
	/// Reads the selected tower, or the forced target if none. Setting null clears both; a
	/// StoreItem is selected; anything else clears the selection and, if force targets are allowed,
	/// its enabled DamageReceiverInterface makes it the forced target.
	/// </summary>
	private Transform SelectedObject {
		get {
			if(SelectedTurret) {
				return SelectedTurret.getTransform();
			}
			return ForceTarget.forcedTarget;
		}
		set {
			if(value == null) {
				if(SelectedTurret == null) {
					ForceTarget.SetForcedTarget(null);
					AudioManager.PlayClipAtPoint(TargetDeselectionSound,PlayerInterface.Instance.transform.position);
				}
				SelectedTurret = null;
				return;
			}
			
			
			StoreItem item = value.GetComponent<StoreItem>();
			SelectedTurret = item;
			if(!item) {
				var damageReceiver = value.gameObject.GetComponent<DamageReceiverInterface>();
				if(AllowForceTargets && item == null && damageReceiver != null
					&& damageReceiver.enabled && ForceTarget.forcedTarget != value) {
					AudioManager.PlayClipAtPoint(TargetSelectionSound,PlayerInterface.Instance.transform.position);
					
					ForceTarget target = value.GetComponent<ForceTarget>();
					if(target) {
						target.setAsTarget();
					} else {
						ForceTarget.SetForcedTarget(value);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Orders hits by world z, smallest first, so things[0] in OnInput is the lowest z.
	/// </summary>
	static int ZSort(GameObject x, GameObject y) {
		if(x.transform.position.z < y.transform.position.z) {
			return -1;
		}
		if(x.transform.position.z > y.transform.position.z) {
			return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Orders hits by squared screen distance from the pointer to each object's center.
	/// </summary>
	static int DSort(GameObject x, GameObject y, POINTER_INFO ptr) {
		float d1 = (Camera.main.WorldToScreenPoint(Geometry.GetCenter(x)) - ptr.devicePos).sqrMagnitude;
		float d2 = (Camera.main.WorldToScreenPoint(Geometry.GetCenter(y)) - ptr.devicePos).sqrMagnitude;
		return d1.CompareTo(d2);
	}

	/// <summary>
	/// Ignored during either minigame and when the UI blocks input or took the pointer.
	/// </summary>
	void OnInput(POINTER_INFO ptr) {
		if(GuiAirStrikeGameplay.Instance.MinigameRunning || GuiFreezeZombieGameplay.Instance.MinigameRunning) {
			return;
		}
		

		if(UIManager.instance.blockInput || UIManager.instance.DidPointerHitUI(ptr.id))
			return;
		
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			
			Ray ray = Camera.main.ScreenPointToRay(ptr.devicePos);
						
			List<GameObject> things = new List<GameObject>(Geometry.SphereCastAll(ray, selectRadius, float.PositiveInfinity, selectableLayers));
			things.Sort(ZSort);
			
			if(things.Count > 0) {
				
				PointerManager.instance.UseCurrentEvent();
			
				{
					StoreItem current = SelectedTurret;
					// A second tap on a selected tower that can't be sold sends it Dispose instead
					// of changing the selection.
					if(current != null && current.getTransform() == things[0].transform && !SelectedTurret.canSell()) {
						things[0].gameObject.SendMessage("Dispose");
						return;
					}
				}
				
				int currentSelectedID = -1;
				if(SelectedObject != null) {
					currentSelectedID = things.IndexOf(SelectedObject.gameObject);
				}

				int currentForcedID = -1;
				if(ForceTarget.forcedTarget != null) {
					currentForcedID = things.IndexOf(ForceTarget.forcedTarget.gameObject);
				}

				// Taps cycle through overlapping hits: with [A, B, C] and B selected, (1 + 1) % 3
				// selects C; from C, (2 + 1) % 3 wraps to A. A lone hit that is already selected
				// is deselected.
				if(currentSelectedID == -1) {
					SelectedObject = things[0].transform;
				} else if(things.Count == 1) {
					SelectedObject = null;
				} else {
					if(currentForcedID > -1) {
						ForceTarget.SetForcedTarget(null);
					}
					SelectedObject = things[(currentSelectedID + 1) % things.Count].transform;
				}
			} else {
				SelectedObject = null;
			}
		
		}
		
	}
}
