/*
 * Runs the in-game powerup bar: it keeps a button per powerup type with separate picked and bought
 * counts, turns taps into powerup use, and ticks timed powerups while they run. Awake builds one
 * PowerupButton for each enum value that has a matching child object, wires input for the five
 * types and sets the static Instance that the buttons read colours from. A tap goes through
 * UsePowerup, which checks the count and dispatches to a per-type Use method. Each Use method
 * consumes one through ChangePowerupCount, cancels the other minigames, raises OnUsePowerup and
 * then either starts a minigame or adds a powerup object to m_ActivePowerups, which Update ticks
 * each frame. Bought counts still held when the object is destroyed are paid back once by
 * RefundPowerups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GuiPowerupsManager : GuiPowerupManagerInterface
{
    public bool gameFinished = false;
	/// <summary>
	/// Counts pickups still in progress; OnPickupEnd hides the panel only once this falls to zero
	/// or below, so overlapping pickups keep it open.
	/// </summary>
	int m_PendingPickupsCounter = 0;
	public AudioClip pickupSound;
    public PowerupInfoPanel InfoPanelPrefab;
    PowerupInfoPanel m_PowerupInfoPanel;
    ManualSlidePanel m_Panel;

    /// <summary>
    /// Powerups currently running; Update calls each one's Update every frame.
    /// </summary>
    List<PowerupBase> m_ActivePowerups = new List<PowerupBase>();
    /// <summary>
    /// Powerups queued by DeactivatePowerup; Update removes them from m_ActivePowerups only after
    /// its loop over that list has finished.
    /// </summary>
    List<PowerupBase> m_PowerupsToDestroy = new List<PowerupBase>();
    public bool BlockBuyPowerups;
    public Color WhiteColor = Color.white;
    public Color RedColor = Color.red;
    public Color DisabledButtonColor = Color.white;
    /// <summary>
    /// Read by every PowerupButton.UpdateState; while true, buttons show as enabled even when their
    /// count is zero.
    /// </summary>
    bool m_TutorialHighlightPowerups;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. PowerupButton reads its colours and the tutorial flag
    /// through it, so it has to be set before any button is initialised.
    /// </summary>
    public static GuiPowerupsManager Instance = null;
    public event UsePowerupDelegate OnUsePowerup;

    public PowerupInfoPanel PowerupInfoPanelInstance
    {
        get
        {
            if (m_PowerupInfoPanel == null)
            {
                // Created from the prefab on first access only; later reads return the same
                // instance.
                m_PowerupInfoPanel = UnityEngine.Object.Instantiate(InfoPanelPrefab) as PowerupInfoPanel;
            }
            return m_PowerupInfoPanel;
        }
    }

    public override void AddUsePowerupListener(UsePowerupDelegate del)
    {
        OnUsePowerup += del;
    }

    public override void RemoveUsePowerupListener(UsePowerupDelegate del)
    {
        OnUsePowerup -= del;
    }

    public void HideInfoPanel()
    {
        if (m_PowerupInfoPanel != null)
            m_PowerupInfoPanel.Hide();
    }

    /// <summary>
    /// Holds the UI objects for one powerup type together with two counts: picked (m_Count) and
    /// bought (m_BoughtCount).
    /// </summary>
    public class PowerupButton
    {
        int m_Count = 0;
        int m_BoughtCount = 0;

        public EPowerupType PowerupType;
        public UIButton Button;
        public UIButton ButtonDisabled;
        public SpriteText ButtonText;
        public Transform ActiveIcon;
        public SpriteText TimeLeftLabel;
        public Vector3 OriginalPos = Vector3.zero;
        public Vector3 AwayPos = Vector3.zero;
        public Vector3 IconPos = Vector3.zero;
        public Vector3 IconAwayPos = Vector3.zero;
        public AudioSource TickingSound;
        /// <summary>
        /// Sentinel for "no time shown". Any non-negative value differs from it, so the first
        /// UpdateIcon call after hiding always redraws the label.
        /// </summary>
        private int last_value = -100;

        /// <summary>
        /// Expects the parent to have "Button" and "ButtonDisabled" children, with a "Text" child
        /// under Button. The icon is optional; without one, UpdateIcon does nothing.
        /// </summary>
        public void Initialize(EPowerupType powerup_type, Transform parent, Transform icon)
        {
            PowerupType = powerup_type;
            Button = parent.Find("Button").GetComponent<UIButton>();
            ButtonDisabled = parent.Find("ButtonDisabled").GetComponent<UIButton>();
            ButtonText = Button.transform.Find("Text").GetComponent<SpriteText>();

            OriginalPos = Button.transform.localPosition;
            AwayPos = OriginalPos;
            // Hiding is done by moving objects 1000 units to the left rather than disabling them.
            // Each visible/hidden pair swaps between OriginalPos and AwayPos.
            AwayPos.x -= 1000;

            if (icon != null)
            {
                ActiveIcon = icon;
                IconPos = ActiveIcon.transform.localPosition;
                IconAwayPos = IconPos;
                IconAwayPos.x -= 1000;
                TimeLeftLabel = icon.Find("Text").GetComponent<SpriteText>();
                TickingSound = icon.GetComponent<AudioSource>();
            }

            UpdateState();
            UpdateIcon(-1);
        }

        /// <summary>
        /// With a positive count, or while the tutorial highlight is on, the active button sits in
        /// place showing "x" plus the count, and the disabled button is moved away. Otherwise the
        /// two swap places and the text is tinted red. For example, 2 picked and 1 bought shows
        /// "x3".
        /// </summary>
        public void UpdateState()
        {
            if (Count > 0 || GuiPowerupsManager.Instance.TutorialHighlightPowerups)
            {
                Button.transform.localPosition = OriginalPos;
                ButtonDisabled.transform.localPosition = AwayPos;
                ButtonDisabled.SetColor(GuiPowerupsManager.Instance.DisabledButtonColor);
                Button.Text = "x" + Count.ToString();
                ButtonDisabled.Text = String.Empty;
                ButtonText.SetColor(GuiPowerupsManager.Instance.WhiteColor);
            }
            else
            {
                Button.transform.localPosition = AwayPos;
                ButtonDisabled.transform.localPosition = OriginalPos;
                ButtonDisabled.SetColor(GuiPowerupsManager.Instance.DisabledButtonColor);
                Button.Text = String.Empty;
                ButtonDisabled.Text = String.Empty;
                ButtonText.SetColor(GuiPowerupsManager.Instance.RedColor);
            }
        }
        /// <summary>
        /// A negative value hides the icon, resets last_value and stops the ticking sound. A
        /// repeated value is skipped, so the sound plays once per change. For example, 125 gives
        /// min 2 and sec 5, which displays as "2:05".
        /// </summary>
        public void UpdateIcon(int value)
        {
            if (ActiveIcon == null)
                return;

            if (value < 0)
            {
                ActiveIcon.localPosition = IconAwayPos;
                last_value = -100;
                if (TickingSound != null)
                {
                    TickingSound.Stop();
                }
            }
            else if (value != last_value)
            {
                last_value = value; 
                TickingSound.Play();          
                ActiveIcon.localPosition = IconPos;
                int min = value / 60;
                int sec = value - min * 60;
                TimeLeftLabel.Text = min.ToString() + (sec < 10 ? ":0" : ":") + sec.ToString();
            }
        }
        /// <summary>
        /// Total usable amount: picked plus bought.
        /// </summary>
        public int Count { get { return m_Count + m_BoughtCount; } }
        public int PickedCount { get { return m_Count; } }
        public int BoughtCount { get { return m_BoughtCount; } }

        public void AddPickedCount(int count) { m_Count += count; }
        public void AddBoughtCount(int count) { m_BoughtCount += count; }
        /// <summary>
        /// Uses up picked ones before bought ones. At zero total it changes nothing.
        /// </summary>
        public void Consume()
        {
            if (m_Count>0)
            {
                m_Count--;
            }
            else if (m_BoughtCount > 0)
            {
                m_BoughtCount--;
            }
        }
    };

    Dictionary<EPowerupType, PowerupButton> m_CollectedPowerups = new Dictionary<EPowerupType, PowerupButton>();

    /// <summary>
    /// Slides the panel open and records one more pickup in progress.
    /// </summary>
    public void OnPickupStart()
    {
		m_Panel.Reveal();
		m_PendingPickupsCounter++;
    }
    
    /// <summary>
    /// Matched with OnPickupStart. The coroutine is started by its string name, so it must keep the
    /// name OnPickupEndCoroutine.
    /// </summary>
    public void OnPickupEnd()
    {
		 m_PendingPickupsCounter--;		
		 if (m_PendingPickupsCounter <= 0)
		 {
			 StartCoroutine("OnPickupEndCoroutine");
		 }
    }

	/// <summary>
	/// Waits half a second and checks again, so that a panel the player opens during the delay is
	/// not closed under them.
	/// </summary>
	public IEnumerator OnPickupEndCoroutine()
	{
		if (!m_Panel.OpenedByPlayer)
		{			
			yield return new WaitForSeconds(0.5f);
			
			if (!m_Panel.OpenedByPlayer)
			{
				m_Panel.Hide();
			}
		}
	}
	
    public bool IsPanelOpen { get { return m_Panel.IsManualOpened(); } }

    public void PlayPickupSound()
    {
		if (pickupSound != null)
		AudioManager.PlayClipAtPoint(pickupSound, transform.position);    
    }
	
    /// <summary>
    /// Types without a button built in Awake are ignored. A count of 0 only refreshes the button's
    /// display.
    /// </summary>
    public void CollectPowerup(EPowerupType type, int count, bool bought)
    {
        if (m_CollectedPowerups.ContainsKey(type))
        {
            PowerupButton powerup = m_CollectedPowerups[type];
            if (bought)
            {
                powerup.AddBoughtCount(count);
            }
            else
            {
                powerup.AddPickedCount(count);
            }
            powerup.UpdateState();
            m_CollectedPowerups[type] = powerup;
        }
    }

    /// <summary>
    /// Adding zero to each type just redraws the five buttons from their current counts.
    /// </summary>
    public void UpdateState()
    {
        CollectPowerup(EPowerupType.Electrocute, 0, false);
        CollectPowerup(EPowerupType.Freeze, 0, false);
        CollectPowerup(EPowerupType.Heroism, 0, false);
        CollectPowerup(EPowerupType.SlowAll, 0, false);
        CollectPowerup(EPowerupType.Teleport, 0, false);
    }
    
    /// <summary>
    /// Templates only: each use constructs a new powerup from one of these and runs the copy.
    /// </summary>
    public HeroismPowerup m_HeroismPowerup = new HeroismPowerup();
    public SlowAllPowerup m_SlowAllPowerup = new SlowAllPowerup();

    void Awake()
    {
        GuiPowerupManagerInterface.InterfaceInstance = this;
        Instance = this;

        // Child objects are looked up by the enum name, and the icon by that name plus "Icon".
        // Types with no matching child get no button.
        foreach (EPowerupType type in Enum.GetValues(typeof(EPowerupType)))
        {
            Transform powerup = transform.Find(type.ToString());
            Transform icon = transform.Find(type.ToString() + "Icon");
            if (powerup != null)
            {
                PowerupButton button = new PowerupButton();
                button.Initialize(type, powerup, icon);
                m_CollectedPowerups.Add(type, button);
            }
        }

        // add input delegates
        m_CollectedPowerups[EPowerupType.Heroism].Button.AddInputDelegate(new EZInputDelegate(OnHeroismPowerupInput));
        m_CollectedPowerups[EPowerupType.SlowAll].Button.AddInputDelegate(new EZInputDelegate(OnSlowAllPowerupInput));
        m_CollectedPowerups[EPowerupType.Freeze].Button.AddInputDelegate(new EZInputDelegate(OnFreezePowerInput));
        m_CollectedPowerups[EPowerupType.Teleport].Button.AddInputDelegate(new EZInputDelegate(OnTeleportPowerupInput));
        m_CollectedPowerups[EPowerupType.Electrocute].Button.AddInputDelegate(new EZInputDelegate(OnElectrocutePowerInput));

        // The disabled buttons get the same handlers, so a tap on an empty powerup still reaches
        // UsePowerup, where CheckPowerupCount shows the info panel.
        m_CollectedPowerups[EPowerupType.Heroism].ButtonDisabled.AddInputDelegate(new EZInputDelegate(OnHeroismPowerupInput));
        m_CollectedPowerups[EPowerupType.SlowAll].ButtonDisabled.AddInputDelegate(new EZInputDelegate(OnSlowAllPowerupInput));
        m_CollectedPowerups[EPowerupType.Freeze].ButtonDisabled.AddInputDelegate(new EZInputDelegate(OnFreezePowerInput));
        m_CollectedPowerups[EPowerupType.Teleport].ButtonDisabled.AddInputDelegate(new EZInputDelegate(OnTeleportPowerupInput));
        m_CollectedPowerups[EPowerupType.Electrocute].ButtonDisabled.AddInputDelegate(new EZInputDelegate(OnElectrocutePowerInput));

        m_Panel = GetComponent<ManualSlidePanel>();
        
        // One fist animator and one sparks spawner are made per manager. Both FX prefabs must be
        // assigned.
        m_FistParticleAnimator = (Instantiate(HeroismFistFX) as Transform).GetComponent<FistParticleAnimator>();
        m_HeroismSparks = (Instantiate(HeroismSparksFX) as Transform).GetComponent<HeroismSparksParticleSpawner>();

        OnConsumePowerup += HandleOnUsePowerup;
    }

    /// <summary>
    /// Logs a "usePowerup" event with the level, the wave and the powerup name through FlurryProxy
    /// when a session exists. It then unsubscribes itself, so only the first consumption after
    /// Awake is logged.
    /// </summary>
    void HandleOnUsePowerup(string powerupType) {
        if(SessionManagerInterface.singleton != null) {
            string eventName = "usePowerup";
            
            var dict = new Hashtable();
            dict.Add("level", SessionManagerInterface.singleton.GetCurrentLevel());
            dict.Add("waveNumber", PlayerInterface.Instance.GetCurrentWave());
            dict.Add("powerupName", powerupType);
            
            FlurryProxy.LogEvent(eventName, dict);
        }

        OnConsumePowerup -= HandleOnUsePowerup;
    }

    public Vector3 GetTargetPosition(EPowerupType type)
    {
        // Returns the world position of the button's parent object. A type without a button throws
        // here.
        return m_CollectedPowerups[type].Button.transform.parent.position;
    }

    void OnDestroy()
    {
        // Refunds before the singletons are cleared. RefundPowerups guards itself, so an earlier
        // call is not repeated.
        RefundPowerups();
        GuiPowerupManagerInterface.InterfaceInstance = null;
        Instance = null;
    }

    /// <summary>
    /// Blocks any further buying, ends all three minigames, hides every panel, and deactivates and
    /// drops every running powerup directly rather than through the deferred queue.
    /// </summary>
    public override void OnGameFinished()
    {
        base.OnGameFinished();
        gameFinished = true;
        BlockBuyPowerups = true;
        GuiAirStrikeGameplay.Instance.EndMinigame();
        GuiFreezeZombieGameplay.Instance.EndMinigame();
        GuiElectrocuteGameplay.Instance.EndMinigame();
        m_Panel.Hide();
        if (m_PowerupInfoPanel != null)
            m_PowerupInfoPanel.Hide();
        BuyButton.HideTransactionPanel();
        foreach (PowerupBase powerup in m_ActivePowerups)
        {
            powerup.Deactivate();
        }
        m_ActivePowerups.Clear();
    }

    /// <summary>
    /// Changing a List inside foreach throws, so deactivated powerups are only queued during the
    /// first loop and removed in the second.
    /// </summary>
    void Update()
    {
        foreach (PowerupBase powerup in m_ActivePowerups)
        {
            powerup.Update();
        }

        foreach (PowerupBase powerup in m_PowerupsToDestroy)
        {
            m_ActivePowerups.Remove(powerup);
        }
        m_PowerupsToDestroy.Clear();
    }

    /// <summary>
    /// Deactivates at once, but removal from the active list waits for the next Update.
    /// </summary>
    public void DeactivatePowerup(PowerupBase powerup)
    {
        powerup.Deactivate();
        m_PowerupsToDestroy.Add(powerup);
    }

    /// <summary>
    /// When the count is zero, this shows the info panel for the type, unless buying is blocked or
    /// the game is paused (timeScale 0), and then reports false.
    /// </summary>
    bool CheckPowerupCount(EPowerupType type)
    {
        PowerupButton powerup = m_CollectedPowerups[type];
        if (powerup.Count <= 0)
        {
            if (!this.BlockBuyPowerups && Time.timeScale != 0)
                this.PowerupInfoPanelInstance.Show(type, true);
            return false;
        }
        return true;
    }
    /// <summary>
    /// A negative count consumes exactly one, whatever its size, and ignores bought. A positive
    /// count adds to the bought or picked bucket. It returns false only when asked to consume with
    /// nothing left.
    /// </summary>
    bool ChangePowerupCount(EPowerupType type, int count, bool bought)
    {
        PowerupButton powerup = m_CollectedPowerups[type];
        if (count < 0 && powerup.Count <= 0)
        {
            return false;
        }

        if (count < 0)
        {
            // Only a bought power-up counts as spending; picked ones are free.
            if (powerup.PickedCount <= 0)
                PlayerInterface.Instance.SpendMoney(100);
            powerup.Consume();
        }
        else if (bought)
        {
            powerup.AddBoughtCount(count);
        }
        else
        {
            powerup.AddPickedCount(count);
        }

        powerup.UpdateState();
        // PowerupButton is a class, so this stores back the same reference that was already
        // changed above.
        m_CollectedPowerups[type] = powerup;
        return true;
    }


    /// <summary>
    /// The setter redraws every button so the highlight takes effect at once.
    /// </summary>
    public bool TutorialHighlightPowerups
    {
        get
        {
            return m_TutorialHighlightPowerups;
        }
        set
        {
            m_TutorialHighlightPowerups = value;
            foreach (PowerupButton button in m_CollectedPowerups.Values)
            {
                button.UpdateState();
            }
        }
    }

    /// <summary>
    /// Forwards Reapply to every running powerup.
    /// </summary>
    public void Reapply()
    {
        foreach (PowerupBase powerup in m_ActivePowerups)
        {
            powerup.Reapply();
        }
    }

    /// <summary>
    /// Only the two minigame powerups, Freeze and Electrocute, are switched on and off here.
    /// </summary>
    void EnableMinigameButtons(bool enable)
    {
        EnableMinigameButton(EPowerupType.Freeze, enable);
        EnableMinigameButton(EPowerupType.Electrocute, enable);
    }

    void EnableMinigameButton(EPowerupType powerUpType, bool enable)
    {
        EnableButton(powerUpType, enable);
    }

    void EnableButton(EPowerupType powerUpType, bool enable)
    {
        m_CollectedPowerups[powerUpType].Button.controlIsEnabled = enable;
    }

    /// <summary>
    /// Fires on a tap, or on a release over the same object that was pressed. A release after
    /// dragging onto another object is ignored.
    /// </summary>
    void OnElectrocutePowerInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
           (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && ptr.initialObj == ptr.targetObj))
        {
            UsePowerup(EPowerupType.Electrocute);
        }
    }
    /// <summary>
    /// Returns early while the electrocute minigame is already running, so nothing is consumed
    /// twice.
    /// </summary>
    void UseElectrocute()
    {
        if (GuiElectrocuteGameplay.Instance.MinigameRunning)
            return;

        // Read before consuming: picked ones are consumed first.
        bool isBought = (m_CollectedPowerups[EPowerupType.Electrocute].PickedCount <= 0);
        if (!ChangePowerupCount(EPowerupType.Electrocute, -1, false))
        {
            return;
        }

        GuiFreezeZombieGameplay.Instance.Cancel();

        if (OnUsePowerup != null)
        {
            OnUsePowerup(EPowerupType.Electrocute.ToString());
        }

        // Tells the minigame whether the charge used was a bought one.
        GuiElectrocuteGameplay.Instance.electro_bought = isBought;
        GuiElectrocuteGameplay.Instance.BeginMinigame();
        m_Panel.Hide();
    }
    
    public Recycling SlowAllIconFX;
    /// <summary>
    /// Icons created by MakeSlowIconFor; KillSlowIcons empties this list.
    /// </summary>
    List<SlowAllIconBehaviour> m_SlowIcons = new List<SlowAllIconBehaviour>();

    
    /// <summary>
    /// Each icon starts shrinking and the list is cleared.
    /// </summary>
    public void KillSlowIcons()
    {
        foreach (SlowAllIconBehaviour slowIcon in m_SlowIcons)
        {
            slowIcon.StartShrinking();
        }
        m_SlowIcons.Clear();
    }
    
    /// <summary>
    /// Gives every object tagged "Attacker" a slow icon.
    /// </summary>
    public void MakeSlowIcons()
    {
        var zombies = GameObject.FindGameObjectsWithTag("Attacker");

        foreach (GameObject zombie in zombies)
        {            
            MakeSlowIconFor(zombie.transform);
        }
    }
    
    public void MakeSlowIconFor(Transform tr)
    {
        // The icon comes from the Recycling prefab's Instantiate and is Reset before reuse.
        Recycling slowIcon = SlowAllIconFX.Instantiate(Vector3.zero, SlowAllIconFX.transform.rotation);

        var db = tr.GetComponent<DamageReceiverInterface>();
        SlowAllIconBehaviour slowInf = slowIcon.transform.GetComponent<SlowAllIconBehaviour>();
        slowInf.Reset();
        slowInf.Target = tr;
        // Places the icon one unit above the target's health bar offset. The target must have a
        // DamageReceiverInterface.
        slowInf.Offset = db.getHealthBarOffset() + new Vector3(0, 1, 0);
        m_SlowIcons.Add(slowInf);
    }

    /// <summary>
    /// Zombies that spawn while a SlowAll is running get an icon too. One match is enough, hence
    /// the return.
    /// </summary>
    public override void OnZombieSpawn(Transform tr)
    {  
        
        foreach (PowerupBase pp in m_ActivePowerups)
        {
            if (pp is SlowAllPowerup)
            {
                MakeSlowIconFor(tr);
                return;
            }
        }
    }
    
    /// <summary>
    /// Icons for the killed target start shrinking but stay in m_SlowIcons until KillSlowIcons
    /// runs.
    /// </summary>
    public override void OnZombieKilled(Transform tr)
    {
    
        foreach (SlowAllIconBehaviour sIcon in m_SlowIcons)
        {
            if (sIcon.Target == tr)
            {
                sIcon.StartShrinking();
            }
        }
    }
    
    /// <summary>
    /// Only one SlowAll runs at a time: a second use while one is active returns before consuming.
    /// </summary>
    void UseSlowAll()
    {
        if (IsActive<SlowAllPowerup>())
            return;

        if (!ChangePowerupCount(EPowerupType.SlowAll, -1, false))
        {
            return;
        }

        CancelPowerups();

        if (OnUsePowerup != null)
        {
            OnUsePowerup(EPowerupType.SlowAll.ToString());
        }
        SessionManagerInterface.singleton.FirePowerup();
        base.FireConsumePowerup(EPowerupType.SlowAll.ToString());

        // If a SlowAll were found in the list, its duration would be extended; otherwise a copy of
        // the template is activated, tied to its button, and icons are added.
        bool increased = TryIncreasingDuration<SlowAllPowerup>(m_SlowAllPowerup.Duration);
        if (!increased)
        {
            SlowAllPowerup spup = new SlowAllPowerup(m_SlowAllPowerup);
            spup.Button = m_CollectedPowerups[EPowerupType.SlowAll];
            spup.Activate();
            
            m_ActivePowerups.Add(spup);
            MakeSlowIcons();
        }

        m_Panel.Hide();
    }
        
    void OnSlowAllPowerupInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
           (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && ptr.initialObj == ptr.targetObj))
        {
            UsePowerup(EPowerupType.SlowAll);
        }
    }
    
    /// <summary>
    /// Unlike electrocute, the freeze handler checks for a running minigame before reading the tap.
    /// </summary>
    void OnFreezePowerInput(ref POINTER_INFO ptr)
    {
        if (GuiFreezeZombieGameplay.Instance.MinigameRunning)
            return;

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
           (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && ptr.initialObj == ptr.targetObj))
        {
            UsePowerup(EPowerupType.Freeze);
        }
    }
    void UseFreeze()
    {
        PowerupButton btn = m_CollectedPowerups[EPowerupType.Freeze];
        // Set before consuming, because Consume takes picked ones first; PickedCount of zero means
        // a bought one is used.
        GuiFreezeZombieGameplay.Instance.freeze_bought = (btn.PickedCount <= 0);

        if (!ChangePowerupCount(EPowerupType.Freeze, -1, false))
        {
            return;
        }

        GuiElectrocuteGameplay.Instance.Cancel();

        if (OnUsePowerup != null)
        {
            OnUsePowerup(EPowerupType.Freeze.ToString());
        }
        GuiFreezeZombieGameplay.Instance.StartMinigame();

        m_Panel.Hide();
    }

    /// <summary>
    /// Shows or hides the count text and the "PlusIcon" child of the disabled button.
    /// </summary>
    void ShowSubscript(EPowerupType powerUpType, bool show)
    {
        m_CollectedPowerups[powerUpType].ButtonText.renderer.enabled = show;
        m_CollectedPowerups[powerUpType].ButtonDisabled.transform.Find("PlusIcon").renderer.enabled = show;
    }

    void OnFreezeMinigameStart()
    {
        ShowSubscript(EPowerupType.Freeze, false);
    }

    void OnFreezeMinigameEnd()
    {
        EnableMinigameButton(EPowerupType.Freeze, true);
        ShowSubscript(EPowerupType.Freeze, true);
    }

    void OnElectroMinigameStart()
    {
        ShowSubscript(EPowerupType.Electrocute, false);
    }

    void OnElectroMinigameEnd()
    {
        EnableMinigameButton(EPowerupType.Electrocute, true);
        ShowSubscript(EPowerupType.Electrocute, true);
    }

    /// <summary>
    /// The airstrike minigame closes the panel and switches off both minigame buttons until it
    /// ends.
    /// </summary>
    void OnAirstrikeMinigameStart()
    {
        m_Panel.Hide();
        EnableMinigameButtons(false);
    }

    void OnAirstrikeMinigameEnd()
    {
        EnableMinigameButtons(true);
    }

    /// <summary>
    /// Relies on the three minigame singletons and the time control interface being set by the time
    /// Start runs.
    /// </summary>
    void Start()
    {
        GuiElectrocuteGameplay.Instance.OnMinigameStart += OnElectroMinigameStart;
        GuiElectrocuteGameplay.Instance.OnMinigameEnd += OnElectroMinigameEnd;
        GuiFreezeZombieGameplay.Instance.OnMinigameStart += OnFreezeMinigameStart;
        GuiFreezeZombieGameplay.Instance.OnMinigameEnd += OnFreezeMinigameEnd;
        GuiAirStrikeGameplay.Instance.OnMinigameStart += OnAirstrikeMinigameStart;
        GuiAirStrikeGameplay.Instance.OnMinigameEnd += OnAirstrikeMinigameEnd;
        // Opening the pause menu cancels any freeze or electrocute minigame in progress.
        GuiTimeControlInterface.InterfaceInstance.OnShowPauseMenu += CancelPowerups;
    }

    void CancelPowerups()
    {
        GuiElectrocuteGameplay.Instance.Cancel();
        GuiFreezeZombieGameplay.Instance.Cancel();
    }

    /// <summary>
    /// Type check by T, so any subclass of T also counts as active.
    /// </summary>
    bool IsActive<T>()
    {
        foreach (PowerupBase powerup in m_ActivePowerups)
        {
            if (powerup is T)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Extends the first running powerup of type T and returns true, or returns false if none is
    /// running.
    /// </summary>
    bool TryIncreasingDuration<T>(float time)
    {
        foreach (PowerupBase powerup in m_ActivePowerups)
        {
            if (powerup is T)
            {
                (powerup as TimedPowerup).IncreaseDuration(m_HeroismPowerup.Duration);
                return true;
            }
        }
        return false;
    }

    [HideInInspector]
    public FistParticleAnimator m_FistParticleAnimator;
    [HideInInspector]
    public HeroismSparksParticleSpawner m_HeroismSparks;
    public Transform HeroismFistFX = null;
    public Transform HeroismSparksFX = null;
    public AudioClip heroismSound;

    /// <summary>
    /// Plays the heroism sound 0.6 seconds after activation, if one is set.
    /// </summary>
    IEnumerator PlayDelayedHeroism()
    {
        yield return new WaitForSeconds(0.6f);
        if (heroismSound != null)
            AudioManager.PlayClipAtPoint(heroismSound, transform.position);
    }

    void OnHeroismPowerupInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
              (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && ptr.initialObj == ptr.targetObj))
        {
            UsePowerup(EPowerupType.Heroism);
        }
    }
    void UseHeroism()
    {
        if (IsActive<HeroismPowerup>())
            return;
        
        if (!ChangePowerupCount(EPowerupType.Heroism, -1, false))
        {
            return;
        }

        // Checked before CancelPowerups; the result decides below whether a new powerup is
        // created.
        bool increased = TryIncreasingDuration<HeroismPowerup>(m_HeroismPowerup.Duration);

        CancelPowerups();

        if (OnUsePowerup != null)
        {
            OnUsePowerup(EPowerupType.Heroism.ToString());
        }
        SessionManagerInterface.singleton.FirePowerup();
        base.FireConsumePowerup(EPowerupType.Heroism.ToString());
        if (!increased)
        {
            HeroismPowerup hpup = new HeroismPowerup(m_HeroismPowerup);
            hpup.Button = m_CollectedPowerups[EPowerupType.Heroism];
            hpup.Activate();
            m_ActivePowerups.Add(hpup);

            StartCoroutine(PlayDelayedHeroism());
        }
        
        m_Panel.Hide();
    }
    
    /// <summary>
    /// Pool of teleporters returned by ReturnTeleporter and reused by GetNewTeleporter.
    /// </summary>
    List<Teleporter> m_Teleporters = new List<Teleporter>();
    /// <summary>
    /// How many zombies one teleport use moves.
    /// </summary>
    public int TeleportedUnitysCount = 1;
    public float TeleportationDistance = 0.2f;

    public Transform TeleporterPrefab;  

    /// <summary>
    /// Deactivates the teleporter and puts it back in the pool.
    /// </summary>
    public void ReturnTeleporter(Teleporter tp)
    {
        tp.gameObject.SetActiveRecursively(false);
        m_Teleporters.Add(tp);
    }
    
    /// <summary>
    /// Takes the first pooled teleporter, or instantiates a new one from the prefab when the pool
    /// is empty.
    /// </summary>
    Teleporter GetNewTeleporter()
    {
        Teleporter tp = null;
        if (m_Teleporters.Count > 0)
        {
            tp = m_Teleporters[0];
            m_Teleporters.RemoveAt(0);
        }
        else
        {
            tp = (Instantiate(TeleporterPrefab) as Transform).GetComponent<Teleporter>();            
        }
        return tp;
    }
    
    /// <summary>
    /// Does nothing unless the count check passes; an empty powerup opens the info panel instead.
    /// </summary>
    public void UsePowerup(EPowerupType type)
    {
        if (CheckPowerupCount(type)) 
        {
            switch (type)
            {
                case EPowerupType.Teleport: UseTeleport(); break;
                case EPowerupType.Electrocute: UseElectrocute(); break;
                case EPowerupType.SlowAll: UseSlowAll(); break;
                case EPowerupType.Freeze: UseFreeze(); break;
                case EPowerupType.Heroism: UseHeroism(); break;
            }
        }
    }
    
    /// <summary>
    /// With no objects tagged "Attacker", nothing happens at all: nothing is consumed and the panel
    /// stays as it is.
    /// </summary>
    void UseTeleport()
    {
        var zombies = GameObject.FindGameObjectsWithTag("Attacker");

        if (zombies.Length > 0)
        {

            PowerupButton btn = m_CollectedPowerups[EPowerupType.Teleport];
            // Read before consuming, so that a refund below can return the charge to the same
            // bucket.
            bool isBought = (btn.PickedCount <= 0);

            if (!ChangePowerupCount(EPowerupType.Teleport, -1, false))
            {
                return;
            }

            CancelPowerups();

            if (OnUsePowerup != null)
            {
                OnUsePowerup(EPowerupType.Teleport.ToString());
            }
            SessionManagerInterface.singleton.FirePowerup();
            base.FireConsumePowerup(EPowerupType.Teleport.ToString());

            MovementInterface[] movements = new MovementInterface[zombies.Length];
            for (int i = 0; i < zombies.Length; ++i)
            {
                movements[i] = zombies[i].GetComponent<MovementInterface>();
            }

            // Orders the zombies nearest to the finish first, so the most advanced ones are
            // teleported. Null movements go last.
            Array.Sort(movements, (m1, m2) => 
            {
                if (m1 == null || m2 == null)
                    return (m1 == null).CompareTo(m2 == null);
                return m1.getDistanceToFinish().CompareTo(m2.getDistanceToFinish());
            }
            );

            // Counts down once per zombie energized, so the loop stops after TeleportedUnitysCount
            // of them.
            int teleported = TeleportedUnitysCount;

            for (int i = 0; i < movements.Length && teleported > 0; ++i)
            {
                if (movements[i] != null && !movements[i].isTeleporting())
                {
                    Teleporter tp = GetNewTeleporter();
                    tp.Energize(movements[i], TeleportationDistance);
					teleported--;
                }
            }
			
			// For example, with a count of 1 where every zombie is null or already teleporting,
			// the counter stays at 1 and the charge is given back.
			if (teleported == TeleportedUnitysCount) // nothing teleported, return powerup
			{
				// Adding one back this way does not undo the spend that ChangePowerupCount made
				// for a bought charge.
				ChangePowerupCount(EPowerupType.Teleport, 1, isBought);
			}
			else if (TeleportSound != null)
			{
				AudioManager.PlayClipAtPoint(TeleportSound, Vector3.zero);
			}

            m_Panel.Hide();
        }
    }
    
    public AudioClip TeleportSound;
    void OnTeleportPowerupInput(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
              (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE && ptr.initialObj == ptr.targetObj))
        {
            UsePowerup(EPowerupType.Teleport);
        }
    }
    
    bool m_PowerusRefunded = false;
    /// <summary>
    /// Credits returned for each bought powerup left unused.
    /// </summary>
    int PowerupBoughtCost = 3;
    /// <summary>
    /// Pays back all unused bought powerups through spendCredits with a negative amount and returns
    /// the total. For example, 2 unused Freeze and 1 unused Teleport give 3 × 3 = 9.
    /// </summary>
    public override int RefundPowerups()
    {
        if (SessionManagerInterface.singleton == null)
            return 0;

        if (m_PowerusRefunded)
            return 0;

        // Set before the loop, so any later call returns 0 and nothing is refunded twice.
        m_PowerusRefunded = true;
            
        int totalRefund = 0;
        foreach (PowerupButton button in m_CollectedPowerups.Values) 
        {
            if (button.BoughtCount > 0)
            {
                int refund = button.BoughtCount * PowerupBoughtCost;
                totalRefund += refund;
                SessionManagerInterface.singleton.spendCredits(-refund);
            }
        }
        return totalRefund;
    }

}
