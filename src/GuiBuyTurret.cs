/*
 * Runs the bottom-bar store that lets the player buy an item and place it on the map. Start keeps
 * only the unlocked entries and links each button to its StoreItem and price label. UpdateButtons
 * then enables or tints the buttons as money changes. Tapping a button, or dragging out of the
 * bar, selects an item through SelectTurretToBuy, which slows time, shows the place indicators and
 * sizes the range ring. Pointer input from both OnInputDelegate and OnInputDelegateButton then
 * steers OnDrag, and OnDragEnd buys and places the item if the spot is valid. m_FirstTouch holds
 * the id of the pointer doing the drag, or -1 when there is none, and both input paths share it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuiBuyTurret : GuiButTurretInterface
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, together with GuiCamera and InterfaceInstance.
	/// </summary>
	public static GuiBuyTurret Instance = null;

	private UIScrollList ScrollList;
	
	public Transform PlaceTemplate = null;
	public Transform ArrowTemplate = null;

	/// <summary>
	/// Instance of ArrowTemplate created in Start. ShowArrow switches its red and green circle and
	/// range children on and off.
	/// </summary>
	private Transform m_Arrow;
	private Transform m_RedCircle;
	private Transform m_GreenCircle;

	private Transform m_RedRange;
	private Transform m_GreenRange;

	public static Camera GuiCamera;
	/// <summary>
	/// These three lists run in parallel, with one entry per unlocked button in scroll-list order.
	/// A missing label or store item is stored as null so that the indices stay aligned.
	/// </summary>
	private List<UIRadioBtnNoToggle> m_ActiveButtons = new List<UIRadioBtnNoToggle>();
	private List<StoreItem> m_ButtonStoreItem = new List<StoreItem>();
	private List<SpriteText> m_ButtonText = new List<SpriteText>();

	/// <summary>
	/// Filled in Awake from the children "AirStrikeDrag" and "NukeDrag" when they exist. These
	/// icons are hidden by moving them far along x, not by deactivating them.
	/// </summary>
	private List<Transform> m_DragElements = new List<Transform>();
	private Transform m_DraggedElement;

    /// <summary>
    /// Grid cell under the pointer, set by OnDrag. It can fall outside the grid, and in that case
    /// m_CanPlace is false. BuyAndPlace passes it on to buyAndPlace.
    /// </summary>
    private int m_GridPosX = 0;
    private int m_GridPosZ = 0;

    /// <summary>
    /// Copied from the selected item. A tap on a Ref item in OnInputDelegate switches it to
    /// Consumable.
    /// </summary>
    private PlacementType m_PlacementType = PlacementType.Ground;

    public Color DisabledColor;

    /// <summary>
    /// Result of the last OnDrag. OnDragEnd buys only when it is true.
    /// </summary>
    private bool m_CanPlace = false;

    public float PlacesYOffset = 0.03f;
	/// <summary>
	/// Starts true, so ShowPlaces does nothing until HidePlaces has run once and cleared the flag.
	/// </summary>
	private bool m_PlacesShown = true;
	public bool DragMethodAllowed = true;
	
	public Color EnabledColor = Color.white;

    /// <summary>
    /// m_Plane is the horizontal floor plane that the main-camera ray hits. m_ControlPlane is reset
    /// before each use to face the GUI camera through the scroll list, to test whether the pointer
    /// is still over the bar.
    /// </summary>
    private Plane m_Plane;
    private Plane m_ControlPlane;

    private StoreItem m_CurrentItem = null;
    [HideInInspector]
    public UIRadioBtnNoToggle m_CurrentButton = null;

    /// <summary>
    /// True while an item is selected. OnInputDelegate handles world input only while it is set.
    /// </summary>
    public static bool IsBuyingTurret = false;

	public event Action<StoreItem> OnSelectItem;

	public StoreItem CurrentSelectedItem
	{
		get
		{
			return m_CurrentItem;
		}
	}

    private Vector3 m_Scale = new Vector3();

	public Recycling FloatingText = null;

	private int m_FirstTouch = -1;

	/// <summary>
	/// When a drag leaves the bar, one of these offsets is multiplied by Screen.height and added to
	/// the pointer, so the marker appears above the finger. For example, 0.06 × 640 gives a
	/// 38.4-pixel lift on a screen narrower than 1024.
	/// </summary>
	public Vector3 ScreenOffsetIPad = new Vector3(0f,0.03f,0f);
	public Vector3 ScreenOffsetIPhone = new Vector3(0f,0.06f,0f);
	public Vector3 TempVec = new Vector3();
	private Vector3 m_CurrentScreenOffset = Vector3.zero;


	private SpriteText m_WarningText = null;
	/// <summary>
	/// Union of the active colliders in the scroll list, grown by 100 on the y axis. A projected
	/// pointer inside it counts as still over the bar.
	/// </summary>
	private Bounds m_ListBounds = new Bounds();

	public Transform lockIcon;

	public bool BlockInputWhileTutorial;
	public bool BlockInputWhileTutorial2;

	/// <summary>
	/// Does nothing if the warning label was not found. Each call restarts the show animation.
	/// </summary>
	void DisplayWarningText(string text, Color color)
	{
		if (m_WarningText)
		{

			m_WarningText.GetComponent<EZGuiColorAnimationHelper>().Color = color;
			m_WarningText.Text = text;
      	   	m_WarningText.gameObject.SetActiveRecursively(true);
		  	m_WarningText.animation.Stop();
         	m_WarningText.animation.Play("WarningTextShow");
		}
	}

	/// <summary>
	/// Maps a world point to the screen through the main camera, then into the GUI camera's world
	/// space, with y pinned to -60. Negative values print their own minus sign after the red
	/// prefix; positive ones get "+", so 25 becomes white plus "+25". A value of zero shows
	/// nothing.
	/// </summary>
	void DisplayFloatingText(Vector3 position, int value)
	{
		if (FloatingText != null && value != 0)
		{
            Camera guiCamera = GameObject.FindWithTag("GuiCamera").GetComponent<Camera>();
            Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
            screenPos = guiCamera.ScreenToWorldPoint(screenPos);
            screenPos.y = -60.0f;

			Recycling rec = FloatingText.Instantiate(screenPos, Quaternion.identity) as Recycling;

			SpriteText textObject = rec.GetComponentInChildren<SpriteText>();
			if (value < 0)
			{
				textObject.Text = Color.red.ToString() + value.ToString();
			}
			else
			{
				textObject.Text = Color.white.ToString() + "+" + value.ToString();
			}

			rec.animation.Play("FloatingTextFly");
		}
	}

	/// <summary>
	/// Hides the element by moving it to x = 10000 while leaving it active.
	/// </summary>
	void HideDragElement(Transform tr)
	{
		if (tr != null)
		{
			Vector3 p = tr.position;
			p.x = 10000;
			tr.position = p;
		}
	}

	void HideDragElements()
	{
		foreach (var tr in m_DragElements)
		{
			HideDragElement(tr);
		}
	}

	/// <summary>
	/// Keeps the element whose name matches and hides all the others. If no name matches,
	/// m_DraggedElement stays null.
	/// </summary>
	void SelectDragElement(string name)
	{
		m_DraggedElement = null;
		foreach (var tr in m_DragElements)
		{
			if (tr.name == name)
			{
				m_DraggedElement = tr;
			}
			else
			{
				HideDragElement(tr);
			}
		}
	}

    public int TutorialPlaceX = -1;
    public int TutorialPlaceY = -1;

	/// <summary>
	/// The flag flips even when CanShowPlaces is false, so it records the request rather than what
	/// is drawn. The indicators need the current item's placement type.
	/// </summary>
	void ShowPlaces()
	{
		if (m_PlacesShown)
		{
			return;
		}
		
		m_PlacesShown = true;
		
		if (!CanShowPlaces)
		{
			return;
		}
		
		if (m_CurrentItem != null)
		{
			Grid.instance.showPlaceIndicators(true, m_CurrentItem.getPlacementType());
		}
	}

	/// <summary>
	/// Only hides the indicators, so the placement type passed here is just Ground.
	/// </summary>
	public void HidePlaces()
	{
		if (!m_PlacesShown)
		{
			return;
		}
		
		m_PlacesShown = false;
		
		if (!CanShowPlaces)
		{
			return;
		}
		
		Grid.instance.showPlaceIndicators(false, PlacementType.Ground);
	}

	void FindDragObject(string name)
	{
		Transform child = transform.Find(name);
		if (child != null)
		{
			m_DragElements.Add(child);
		}
	}

    /// <summary>
    /// The warning label starts hidden. DisplayWarningText activates it again when needed.
    /// </summary>
    void Awake()
    {
		Instance = this;
		InterfaceInstance = this;
		ScrollList = transform.Find("BottomEdge/BuyTurretScrollBox").GetComponent<UIScrollList>();
		if (ScrollList.sceneItems != null && ScrollList.transform.GetChild(0).name != "Mover")
		{
			Array.Reverse(ScrollList.sceneItems);
		}
		m_WarningText = transform.Find("TopEdge/WarningText").GetComponent<SpriteText>();
		m_WarningText.gameObject.SetActiveRecursively(false);
		FindDragObject("AirStrikeDrag");
		FindDragObject("NukeDrag");
    }

    public int showWarningThreshold = 4;
    /// <summary>
    /// Start decides which buttons exist. Every other path in the class reads the parallel lists it
    /// fills.
    /// </summary>
    void Start()
    {
		// Using any powerup cancels the current selection.
		GuiPowerupsManager.Instance.OnUsePowerup += delegate(string powerupType) 
		{ 
			DeselectTurretToBuy(); 
		};

		ScrollList.gameObject.SetActiveRecursively(true);
		GuiCamera = GetComponent<Camera>();

   		Vector3 boundMin = ScrollList.transform.position;
   		Vector3 boundMax = ScrollList.transform.position;
   		boundMin.x -= ScrollList.viewableArea.x / 2;
   		boundMin.y -= ScrollList.viewableArea.y / 2;
         
   		boundMax.x += ScrollList.viewableArea.x / 2;
   		boundMax.y += ScrollList.viewableArea.y / 2;
   		
   		Transform floorTransform = GameObject.Find("FlatTerrain").transform;
   		
   		m_Plane = new Plane(Vector3.up, floorTransform.position);
   		m_ControlPlane = new Plane(Vector3.up, floorTransform.position);
   		
           
        m_Arrow = UnityEngine.Object.Instantiate(ArrowTemplate) as Transform;
        m_Arrow.gameObject.SetActiveRecursively(false);
		m_RedCircle = m_Arrow.Find("Circle3d_Red");
		m_GreenCircle = m_Arrow.Find("Circle3d_Green");
		m_RedRange = m_Arrow.Find("RangeIndicator_Red");
		m_GreenRange = m_Arrow.Find("RangeIndicator_Green");

		BuyTurretInterface buyTurretInterface = BuyTurretInterface.Instance;

        // Locked entries are removed with i--, so the item that shifts into slot i is still
        // checked. For example, with [A locked, B], A is removed and the loop tests B at index 0.
        for (int i = 0; i < ScrollList.Count; ++i)
		{
			var item = ScrollList.GetItem(i);
			if (buyTurretInterface.isGunUnlocked(item.name))
			{
				UIRadioBtnNoToggle but = item.transform.GetChild(0).GetComponent<UIRadioBtnNoToggle>();
				but.AddInputDelegate(OnInputDelegateButton);
				m_ActiveButtons.Add(but);
				
				Transform moneyLabelTransform = but.transform.Find("MoneyLabel");
				SpriteText text = null;
				if (moneyLabelTransform != null)
				{
					text = moneyLabelTransform.GetComponent(typeof(SpriteText)) as SpriteText;
					m_ButtonText.Add(text);
				}
				else
				{
					m_ButtonText.Add(null);
				}

				if (but.scriptWithMethodToInvoke != null)
				{
					StoreItem item1 = but.scriptWithMethodToInvoke.GetComponent<StoreItem>();
					m_ButtonStoreItem.Add(item1);
					if (text != null)
					{
						text.Text = item1.getPrice().ToString();
					}
				}
				else
				{
					m_ButtonStoreItem.Add(null);
				}
			}
			else
			{
				ScrollList.RemoveItem(i--, true);
			}
		}

		foreach (Transform child in ScrollList.transform)
		{
			if (child.childCount == 1 && child.GetChild(0).GetComponent<UIRadioBtnNoToggle>())
			{
				child.gameObject.SetActiveRecursively(false);
			}
		}
		
		// The bar's purchase buttons: coins, hearts, turrets, credits and skipping the level.
		foreach (string special in new[] { "BuyCoinsBtn", "BuyHeartsBtn", "BuyTurretsBtn", "BuyCreditsBtn", "BuySkipLevelBtn" })
		{
			Transform specialButton = transform.Find("BottomEdge/" + special);
			if (specialButton != null)
				specialButton.GetComponent<UIRadioBtnNoToggle>().AddInputDelegate(OnSpecialButtonInput);
		}

		// With m_PreviousMoney still at -1, a forced pass sets the state and colour of every
		// button.
		UpdateButtons(true);
		// The minigame and powerup events refresh the buttons because RocketStrike and the blocked
		// state depend on them.
		PointerManager.instance.AddInputListener(0f, OnInputDelegate);
		GuiAirStrikeGameplay.Instance.OnMinigameStart += OnGameplayActivated;
		GuiAirStrikeGameplay.Instance.OnMinigameEnd += OnGameplayActivated;
		GuiFreezeZombieGameplay.Instance.OnMinigameEnd += OnGameplayActivated;
		GuiElectrocuteGameplay.Instance.OnMinigameEnd += OnGameplayActivated;
		GuiPowerupsManager.Instance.OnUsePowerup += OnUsePowerup;
        	// Only colliders that are active right now are counted, so OnIntroFinished computes
        	// the bounds again.
        	ComputeBounds();
    }

	void OnUsePowerup(string powerupType)
	{
		UpdateButtons(true);
	}

	public override void OnIntroFinished()
	{
		ComputeBounds();
	}

	/// <summary>
	/// The first active collider sets the bounds and each later one is added in. If none is active,
	/// the previous bounds are kept and still expanded.
	/// </summary>
	void ComputeBounds()
	{
		if (ScrollList == null)
		{
			return;
		}

		Collider[] colls = ScrollList.transform.GetComponentsInChildren<Collider>();
		bool hasColliders = false;
		foreach (var col in colls)
		{
			if (col.gameObject.active)
			{
				if (hasColliders)
				{
					m_ListBounds.Encapsulate(col.bounds);
				}
				else
				{
					m_ListBounds = col.bounds;
					hasColliders = true;
				}
			}
		}
		
		m_ListBounds.Expand(new Vector3(0, 100, 0));
	}

	private Vector3 test_pos;
	
	/// <summary>
	/// Editor aid that draws the bar bounds and test_pos, the last pointer point that OnDrag
	/// projected.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(m_ListBounds.center, m_ListBounds.size);
		Gizmos.DrawSphere(test_pos, 0.5f);
	}

    /// <summary>
    /// Clears the static references so that other code does not reach a destroyed object.
    /// </summary>
    void OnDestroy()
    {
		Instance = null;
		GuiCamera = null;
		InterfaceInstance = null;
    }

	void OnGameplayActivated()
	{
		UpdateButtons(true);
	}
	
	/// <summary>
	/// Global pointer listener. When no item is selected, it only records an active pointer that
	/// missed the UI, and OnInputDelegateButton ignores taps while one is recorded. While an item
	/// is selected and no tutorial block is set, this listener drives dragging over the world, and
	/// it also scrolls the screen while a drag is tracked.
	/// </summary>
	void OnInputDelegate(POINTER_INFO ptr)
	{
		if (!IsBuyingTurret)
		{
			if (UIManager.instance.DidPointerHitUI(ptr.id) == false && ptr.active)
			{
				m_FirstTouch = ptr.id;
			}
			else
			{
				m_FirstTouch = -1;
			}
			
			return;
		}
		
		if (BlockInputWhileTutorial || BlockInputWhileTutorial2)
		{
			return;
		}
		
		if (UIManager.instance.DidPointerHitUI(ptr.id) == false)
		{
			// The first press off the UI starts tracking and moves the marker. A second press
			// while one is tracked ends the drag, so two taps can place an item.
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				if (m_PlacementType != PlacementType.Ref)
				{
					if (m_FirstTouch < 0)
					{
						m_FirstTouch = ptr.id;
						OnDrag(ref ptr);
					}
					else
					{
						m_FirstTouch = -1;
						OnDragEnd();
					}
					
					PointerManager.instance.UseCurrentEvent();
				}
			}
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
			{
				if (m_FirstTouch > -1 && m_PlacementType != PlacementType.Ref)
				{
					OnDrag(ref ptr);
				}
			}
			else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE
				|| ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			{
				// Ref items do not follow a drag. A tap turns the item into Consumable, so OnDrag
				// puts its icon at the tap point and OnDragEnd buys it straight away.
				if (m_PlacementType == PlacementType.Ref && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					m_FirstTouch = ptr.id;
					m_PlacementType = PlacementType.Consumable;
					
					OnDrag(ref ptr);
				}
				
				OnDragEnd();
				m_FirstTouch = -1;
			}
			else if (ptr.active == true && m_FirstTouch > -1)
			{
				PointerManager.instance.UseCurrentEvent();
			}
		}
		else
		{
			// Over the UI, only the tracked pointer's release or tap matters. If the last OnDrag
			// saw the pointer over the bar, m_CanPlace is false and nothing is bought.
			if (m_FirstTouch == ptr.id)
			{
				if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE
					|| ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					OnDragEnd();
					m_FirstTouch = -1;
				}
			}
		}
		
		if (m_FirstTouch > -1)
		{
			ScrollScreen(ptr);
		}
	}
	
	/// <summary>
	/// These five handlers each open GuiPurchaseManager in the matching mode. OnSpecialButtonInput
	/// calls them by button name.
	/// </summary>
	void OnBuyCoins()
	{
		Debug.Log("buy coins");
		GuiPurchaseManager.Instance.Show(GuiPurchaseManager.EMode.BuyCoins);
	}
	
	void OnBuyCredits()
	{
		Debug.Log("buy credits");
		GuiPurchaseManager.Instance.Show(GuiPurchaseManager.EMode.BuyCredits);
	}
	
	void OnBuyHearts()
	{
		Debug.Log("buy hearts");
		GuiPurchaseManager.Instance.Show(GuiPurchaseManager.EMode.BuyHearts);
	}

	void OnBuySkipLevel()
	{
		Debug.Log("buy skip level");
		GuiPurchaseManager.Instance.Show(GuiPurchaseManager.EMode.BuySkipLevel);
	}
	
	void OnBuyTurrets()
	{
		Debug.Log("buy turrets");
		GuiPurchaseManager.Instance.Show(GuiPurchaseManager.EMode.BuyTurrets);
	}
	
	/// <summary>
	/// The button's Value works as a pressed highlight. A press toggles it and a drag clears it. A
	/// tap runs the matching purchase, then clears it; a name that matches no branch only clears
	/// it.
	/// </summary>
	void OnSpecialButtonInput(ref POINTER_INFO ptr)
	{
		UIRadioBtnNoToggle rbn = (ptr.targetObj as UIRadioBtnNoToggle);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			rbn.Value = !rbn.Value;
			return;
		}
		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			rbn.Value = false;
			return;
		}
		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (rbn.name == "BuyCoinsBtn")
			{
				OnBuyCoins();
			}
			else if (rbn.name == "BuyHeartsBtn")
			{
				OnBuyHearts();
			}
			else if (rbn.name == "BuyTurretsBtn")
			{
				OnBuyTurrets();
			}
			else if (rbn.name == "BuyCreditsBtn")
			{
				OnBuyCredits();
			}
			else if (rbn.name == "BuySkipLevelBtn")
			{
				OnBuySkipLevel();
			}

			rbn.Value = false;
		}
	}
	
	/// <summary>
	/// Returns true only when the button is not already selected and the item cannot be added. A
	/// selected button therefore returns false, so tapping it again deselects it. An item that
	/// counts toward neither limit still returns true, but without a warning.
	/// </summary>
	bool LimitReached(UIRadioBtnNoToggle btn)
	{
		StoreItem item = btn.scriptWithMethodToInvoke.GetComponent<StoreItem>();
		if (!btn.Value && item != null && !BuyTurretInterface.Instance.canAddTurret(item))
		{
			if (item.CountTowardLimit)
			{
				DisplayWarningText("Towers limit reached!", Color.red);
			}
			else if (item.CountTowardTrapsLimit)
			{
				DisplayWarningText("Traps limit reached!", Color.red);
			}

			return true;
		}
		
		return false;
	}
	
	bool displayLimitCounter = false;
	
	/// <summary>
	/// Each lock icon is created the first time it is needed and is found again later by Unity's
	/// "(Clone)" suffix. Only its renderer is toggled after that.
	/// </summary>
	void ShowLock(bool turrets, bool locked)
	{
		foreach (UIRadioBtnNoToggle o in m_ActiveButtons)
		{
			StoreItem item = o.scriptWithMethodToInvoke.GetComponent<StoreItem>();
			// Items outside the chosen group (tower-limited or trap-limited) are skipped.
			if (turrets ? !item.CountTowardLimit : !item.CountTowardTrapsLimit)
			{
				continue;
			}
			
			Transform instance = o.transform.Find(lockIcon.name + "(Clone)");
			if (!instance)
			{
				instance = UnityEngine.Object.Instantiate(lockIcon) as Transform;
				instance.parent = o.transform;
				instance.localPosition = Vector3.zero;
				instance.localRotation = Quaternion.identity;
			}

			instance.renderer.enabled = locked;
		}
	}

	/// <summary>
	/// Locks the group when count is at most 0. A warning is shown only once, after BuyAndPlace has
	/// set displayLimitCounter for a trap. For example, with a threshold of 4, count 3 shows the
	/// white counter, 0 shows the red limit text, and 5 shows nothing but still clears the flag.
	/// </summary>
	public override void OnItemCountChange(bool turrets, int count)
	{
		ShowLock(turrets, count <= 0);

		if (!displayLimitCounter) return;
		
		displayLimitCounter = false;
		
		if (count == 0)
		{
			DisplayWarningText(turrets ? "Towers limit reachad!" : "Traps limit reached!", Color.red);
		}
		else if (count <= showWarningThreshold)
		{
			DisplayWarningText(turrets?BuyTurretInterface.Instance.GetTurretCounter():BuyTurretInterface.Instance.GetSnareCounter(), Color.white);
		}
	}
	
	/// <summary>
	/// Input on each store button. A tap, or a release on the same button that was pressed, toggles
	/// the selection. RocketStrike is ignored while the air-strike minigame runs.
	/// </summary>
	void OnInputDelegateButton(ref POINTER_INFO ptr)
	{
		if (BlockInputWhileTutorial || BlockInputWhileTutorial2)
		{
			return;
		}
		
		var targetButton = ptr.targetObj as UIRadioBtnNoToggle;
		if (GuiAirStrikeGameplay.Instance.MinigameRunning
			&& targetButton != null
			&& targetButton.scriptWithMethodToInvoke.name == "RocketStrike")
		{
			return;
		}
		
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP
			|| (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && ptr.initialObj == ptr.targetObj))
		{
			if (m_FirstTouch > -1)
			{
				return;
			}
			
			// Items selected by a tap use no finger offset. Only a drag out of the bar sets one.
			m_CurrentScreenOffset = Vector3.zero;
			
			if (targetButton != null)
			{
				StoreItem item = targetButton.scriptWithMethodToInvoke.GetComponent<StoreItem>();
				if (item != null)
				{
					if (LimitReached(targetButton))
					{
						return;
					}
					
					targetButton.Value = !targetButton.Value;
					
					if (targetButton.Value)
					{
						SelectTurretToBuy(item);
						m_CurrentButton = targetButton;
						GuiTowerSelection.Instance.SelectedTurret = null;
					}
					else
					{
						DeselectTurretToBuy();
					}
				}
			}
			
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && ptr.id == m_FirstTouch)
			{
				OnDragEnd();
				m_FirstTouch = -1;
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			if (!DragMethodAllowed)
			{
				return;
			}
			
			if (m_FirstTouch < 0)
			{
				Ray ptr_ray = GuiCamera.ScreenPointToRay(ptr.devicePos + m_CurrentScreenOffset);
				m_ControlPlane.SetNormalAndPosition(transform.forward * -1, ScrollList.transform.position);
				float distToPlane;
				m_ControlPlane.Raycast(ptr_ray, out distToPlane);
				Vector3 point = ptr_ray.GetPoint(distToPlane);
				
				if (m_ListBounds.Contains(point) == false)
				{
					if (Screen.width < 1024)
					{
						m_CurrentScreenOffset = ScreenOffsetIPhone * Screen.height;
					}
					else
					{
						m_CurrentScreenOffset = ScreenOffsetIPad * Screen.height;
					}
				
					if (targetButton != null)
					{
						StoreItem item = targetButton.scriptWithMethodToInvoke.GetComponent<StoreItem>();
						if (item != null)
						{
							if (LimitReached(targetButton))
							{
								return;
							}

							targetButton.Value = true;
	
							SelectTurretToBuy(item);
							m_CurrentButton = targetButton;
						}
					}
					
					m_FirstTouch = ptr.id;
					OnDrag(ref ptr);
					GuiTowerSelection.Instance.SelectedTurret = null;
				}
			}
			else
			{
				OnDrag(ref ptr);
			}
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			RectOffset tempRectOffset = new RectOffset(-20, -20, -20, -20);
			Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
			if (tempRectOffset.Add(screenRect).Contains(ptr.devicePos))
			{
				OnDragEnd();
			}

			m_FirstTouch = -1;
		}

	}
	
    /// <summary>
    /// Width in pixels of the edge band that scrolls the camera.
    /// </summary>
    public float scrollMargin = 10.0f;
    public float scrollSpeed = 0.01f;
    /// <summary>
    /// For example, with a margin of 10 and x = 2, direction.x is -8. With speed 0.01 and deltaTime
    /// 0.02, the camera moves by -0.0016 along its local x. Horizontal and vertical pushes add
    /// together, and the camera is then sent OnChangePosition.
    /// </summary>
    private void ScrollScreen(POINTER_INFO ptr)
    {
		Vector2 screenPos = ptr.devicePos;
		
		Vector3 direction = Vector3.zero;
		if (screenPos.x < scrollMargin)
		{
       	 	direction = new Vector3(screenPos.x - scrollMargin, 0, 0);
		}
		else if (screenPos.x > Screen.width - scrollMargin)
		{
			direction = new Vector3(screenPos.x - (Screen.width - scrollMargin), 0, 0);
		}
		
		if (screenPos.y < scrollMargin)
		{
			Vector3 dir = Vector3.Cross(transform.right, Vector3.up).normalized;
            direction += dir * (screenPos.y - scrollMargin);
		}
		else if (screenPos.y > Screen.height - scrollMargin)
		{
			Vector3 dir = Vector3.Cross(transform.right, Vector3.up).normalized;
            direction += dir * (screenPos.y - (Screen.height - scrollMargin));
		}
		
		if (direction != Vector3.zero)
		{
            Camera.main.transform.Translate(direction * scrollSpeed * Time.deltaTime);
            Camera.main.SendMessage("OnChangePosition");
		}
    }
	
	/// <summary>
	/// Projects the pointer, plus the offset, onto the control plane. Over the bar it hides the
	/// marker, the indicators and the icon, and blocks placing. Otherwise it casts a main-camera
	/// ray onto the floor, finds the grid cell and updates the marker or drag icon. Events are
	/// consumed only while a drag is tracked.
	/// </summary>
	void OnDrag(ref POINTER_INFO ptr)
	{
		if (m_CurrentItem == null)
		{
			return;
		}
		
		if (m_FirstTouch > -1)
		{
			PointerManager.instance.UseCurrentEvent();
			Ray ptr_ray = GuiCamera.ScreenPointToRay(ptr.devicePos + m_CurrentScreenOffset);

			m_ControlPlane.SetNormalAndPosition(transform.forward * -1, ScrollList.transform.position);
			float distToPlane;
			m_ControlPlane.Raycast(ptr_ray, out distToPlane);
			Vector3 point = ptr_ray.GetPoint(distToPlane);

			test_pos = point;
			
			if (m_ListBounds.Contains(point) == false)
			{
				Ray world_ray = Camera.main.ScreenPointToRay(ptr.devicePos + m_CurrentScreenOffset);

				float distToPlane2;
				m_Plane.Raycast(world_ray, out distToPlane2);
				
				Vector3 point2 = world_ray.GetPoint(distToPlane2);

		       	m_GridPosX = Grid.instance.posXToGrid(point2.x);
                m_GridPosZ = Grid.instance.posZToGrid(point2.z);
				
				m_CanPlace = true;
				
		        if (m_GridPosX < 0)
		        {
		            m_CanPlace = false;
		        }
		        else if (m_GridPosX >= Grid.instance.cols)
		        {
		            m_CanPlace = false;
		        }
		
		        if (m_GridPosZ < 0)
		        {
		            m_CanPlace = false;
		        }
		        else if (m_GridPosZ >= Grid.instance.rows)
		        {
		            m_CanPlace = false;
		        }
				
				// Consumable and Projectile items keep the free floor point. All other items snap
				// to the centre of the cell.
				if (m_PlacementType != PlacementType.Consumable && m_PlacementType != PlacementType.Projectile)
				{			
			        point2 = Grid.instance.toWorldPos(m_GridPosX, m_GridPosZ);
				}
	
	            point2.y = PlacesYOffset;
	
				m_Arrow.position = point2;
			
				if (m_PlacementType != PlacementType.Consumable)
				{
			        if (m_CanPlace)
			        {
		            	m_CanPlace = BuyTurretInterface.Instance.canAddTurret(m_CurrentItem) && Grid.instance.canPlace(m_GridPosX, m_GridPosZ, m_CurrentItem.getPlacementType());
		        	}
					
					// During the tutorial only the given cell is valid. For example, with (3,5)
					// set, cell (3,4) is rejected even if the grid allows it.
					if (TutorialPlaceX > -1)
					{
						m_CanPlace = m_CanPlace && m_GridPosX == TutorialPlaceX && m_GridPosZ == TutorialPlaceY;
					}
	
				    ShowPlaces();
					ShowArrow(true, m_CanPlace);
				}
				else
				{
					if (m_DraggedElement == null)
					{
						SelectDragElement(m_CurrentItem.getDragIcon());
					}
					m_CanPlace = true;
					
					m_DraggedElement.position = point;
				}
			}
			else
			{
				m_CanPlace = false;
				ShowArrow(false, m_CanPlace);
				HidePlaces();
				HideDragElement(m_DraggedElement);
			}
		}
	}
	
	/// <summary>
	/// Range children are shown only when SelectTurretToBuy found the ring large enough
	/// (m_ShowRange).
	/// </summary>
	void ShowArrow(bool show, bool green)
	{
		m_Arrow.gameObject.SetActiveRecursively(show);
		if (show)
		{
			m_GreenCircle.gameObject.SetActiveRecursively(green);
			m_GreenRange.gameObject.SetActiveRecursively(m_ShowRange && green);
			m_RedCircle.gameObject.SetActiveRecursively(!green);
			m_RedRange.gameObject.SetActiveRecursively(m_ShowRange && !green);
		}
	}

	/// <summary>
	/// Only clears the item, which makes OnDrag and OnDragEnd do nothing. The button state, slow
	/// motion, IsBuyingTurret and the indicators are left as they are.
	/// </summary>
	public void CancelPlacement()
	{
		m_CurrentItem = null;
	}
	
	/// <summary>
	/// The marker position, which is also set for consumables, is the spot where the item is
	/// placed. The floating text shows the negative price. A trap purchase arms the next
	/// OnItemCountChange warning.
	/// </summary>
	void BuyAndPlace()
	{
		StoreItem newTurret = m_CurrentItem.buyAndPlace(m_Arrow.position, m_GridPosX, m_GridPosZ);
		
		DisplayFloatingText(m_Arrow.position, -m_CurrentItem.getPrice());
		
		if (m_CurrentItem.CountTowardTrapsLimit)
		{
			displayLimitCounter = true;
		}

		FireTurretPlaced(newTurret.gameObject);
		PointerManager.instance.UseCurrentEvent();
		
		GuiPowerupsManager.Instance.Reapply();
	}
	
	/// <summary>
	/// Buys only when a drag is tracked, an item is selected, the spot is valid, and the item is a
	/// consumable, the indicators are shown, or the tutorial is on. After that it always hides the
	/// marker, indicators and icons and deselects. m_OmmitCancelSound stops the cancel sound from
	/// playing right after the purchase sound.
	/// </summary>
	void OnDragEnd()
	{
		if (m_FirstTouch > -1 && m_CurrentItem != null)
		{
			if (m_CanPlace)
		    {
				// placesShown check avoids buying at once when the drag starts from a button
				// while the places are not shown
		        if (m_PlacementType == PlacementType.Consumable || m_PlacesShown || TutorialPlaceX > -1)
		        {
                    if (buyTurretSound != null && m_PlacementType != PlacementType.Consumable)
                    {
                        AudioManager.PlayClipAtPoint(buyTurretSound, transform.position);
                        m_OmmitCancelSound = true;
                    }
		            BuyAndPlace();
		        }
		    }
			else if (m_CurrentItem != null && !BuyTurretInterface.Instance.canAddTurret(m_CurrentItem))
			{
				LimitReached(m_CurrentButton);
			}

			ShowArrow(false, m_CanPlace);
			
			HidePlaces();
			DeselectTurretToBuy();
			m_OmmitCancelSound = false;
			
			HideDragElements();
			m_DraggedElement = null;
		}
	}

	bool ShouldBlockBar()
	{
		return GuiPowerupsManager.Instance.IsPanelOpen;
	}
	
	int m_PreviousMoney = -1;
	bool m_PreviousState = false;
	
	/// <summary>
	/// Refreshes a button only when its affordability changed between the previous and current
	/// money, or when forced. Opening or closing the powerups panel also forces a refresh. For
	/// example, with a price of 100, money going from 80 to 120 enables the button, while 150 to
	/// 120 skips it. An unaffordable price uses DisabledTextColor; an affordable price on a blocked
	/// bar uses DisabledColor.
	/// </summary>
	public void UpdateButtons(bool force)
	{
        int currentMoney = PlayerInterface.Instance.getMoney();
        bool isButtonsEnabled = !ShouldBlockBar();
        
		force |= m_PreviousState != isButtonsEnabled;
		m_PreviousState = isButtonsEnabled;
        
        int itemIndex = 0;        
        foreach (var btn in m_ActiveButtons)
        {
            StoreItem currentItem = m_ButtonStoreItem[itemIndex];
            if (currentItem == null)
            {
                ++itemIndex;
                continue;
            }
            
            int price = currentItem.getPrice();
            
            bool isPriceChanged = (currentMoney >= price && m_PreviousMoney < price) 
                || (currentMoney < price && m_PreviousMoney >= price);

            if (isPriceChanged || force)
            {
                SpriteText text = m_ButtonText[itemIndex];
                bool isRocketStrikeAndActive = currentItem.name == "RocketStrike" 
                    && GuiAirStrikeGameplay.Instance.MinigameRunning;
                
                if (isRocketStrikeAndActive)
                {
                    ++itemIndex;
                    continue;
                }
                
                if (currentMoney >= price && isButtonsEnabled && !isRocketStrikeAndActive)
                {
                    btn.controlIsEnabled = true;
                    text.SetColor(GuiTowerSelection.EnabledTextColor);
                }
                else
                {
                    btn.controlIsEnabled = false;
                    
                    if (currentMoney < price)
                    {
                        text.SetColor(GuiTowerSelection.DisabledTextColor);
                    }
                    else
                    {
                        text.SetColor(DisabledColor);
                    }
                }
            }
            ++itemIndex;
        }
        
        m_PreviousMoney = currentMoney;
	}
	
    /// <summary>
    /// Polls and clears PlayerInterface's MoneyChanged flag, so the buttons update at most once per
    /// frame.
    /// </summary>
    void Update()
    {
		if (PlayerInterface.Instance.MoneyChanged)
		{
			PlayerInterface.Instance.MoneyChanged = false;
			UpdateButtons(false);
		}
    }

    private bool m_OmmitCancelSound = false;

	/// <summary>
	/// Switching to another item first deselects the old one and plays the select sound.
	/// Reselecting the same item skips that and calls BeginPlacing again. OnSelectItem fires before
	/// any state changes. Consumable and Ref items do not show the place indicators.
	/// </summary>
	void SelectTurretToBuy(StoreItem item)
	{
		if (m_CurrentItem != item)
		{
			DeselectTurretToBuy();
			if (selectButtonSound != null)
			{
				AudioManager.PlayClipAtPoint(selectButtonSound, transform.position);
			}
		}
		
		if (OnSelectItem != null)
		{
			OnSelectItem(item);
		}
		
        m_CurrentItem = item;
		
		m_CurrentItem.BeginPlacing();
		
        m_PlacementType = m_CurrentItem.getPlacementType();
		
		if (item != null)
		{
			SetSlomo(true);
		}

		if (m_PlacementType != PlacementType.Consumable && m_PlacementType != PlacementType.Ref)
		{
			ShowPlaces();
		}

		IsBuyingTurret = m_CurrentItem != null;
		
		// Scales the ring against its parent. For example, range 3.5 with a parent scale of 2
		// gives 2, so the ring is scaled up. Range 1 gives 0.75, so the range indicators stay
		// hidden.
		float size = (item.getRange() + 0.5f)/ m_GreenRange.transform.parent.localScale.x;
		if (size > 1)
		{
			m_ShowRange = true;
			m_Scale.x = size;
			m_Scale.y = size;
			m_Scale.z = size;
			
			m_GreenRange.localScale = m_Scale;
			m_RedRange.localScale = m_Scale;
		}
		else
		{
			m_ShowRange = false;
		}
	}
	
	private bool m_ShowRange = true;

	/// <summary>
	/// Time factor applied while placing. SetSlomo(false) passes 1.0 instead.
	/// </summary>
	public float TimeSlowdown = 0.2f;
	public bool CanShowPlaces = true;

    public AudioClip selectButtonSound = null;
    public AudioClip buyTurretSound = null;
    public AudioClip cancelBuySound = null;

	/// <summary>
	/// Tags the slowdown with the placement reason, so it is set and released apart from other
	/// slow-motion reasons.
	/// </summary>
	public void SetSlomo(bool active)
	{
		GuiTimeControlInterface.InterfaceInstance.SetSlomo(active ? TimeSlowdown : 1.0f, GuiTimeControlInterface.ESlomoReason.SLOMO_REASON_PLACE);
	}
	
	/// <summary>
	/// Can be called when nothing is selected. The cancel sound plays unless a purchase just
	/// happened. Unpressing the button and CancelPlacing need both the button and the item to be
	/// set.
	/// </summary>
	void DeselectTurretToBuy()
	{
		if (!m_OmmitCancelSound && m_CurrentItem != null && cancelBuySound != null)
		{
			AudioManager.PlayClipAtPoint(cancelBuySound, transform.position);
		}		

		if (m_CurrentButton != null && m_CurrentItem != null)
		{
			m_CurrentButton.Value = false;
			m_CurrentItem.CancelPlacing();
		}
		
        m_CurrentItem = null;
		
		SetSlomo(false);
		HidePlaces();
		
		IsBuyingTurret = false;
	}
	
	/// <summary>
	/// Clears the tower selection when the rush button is used.
	/// </summary>
	public override void OnRushButton()
	{
		GuiTowerSelection.Instance.SelectedTurret = null;
	}
	
}
