/*
 * Drives the game clock by writing Time.timeScale from three inputs: a nesting pause counter, a
 * player-chosen speed factor, and per-reason slow-motion factors whose lowest value wins. StopTime
 * and StartTime must be paired, because time only resumes when every StopTime has been matched.
 * SetSlomo and Update cooperate: SetSlomo sets a target speed and an optional real-time expiry,
 * and Update eases timeScale toward that target each frame. The class also swaps the play and
 * pause buttons, blinks the pause icon while paused, and builds the pause menu with its resume,
 * restart and quit prompts.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using AirStrikeContract;

public class GuiTimeControl : GuiTimeControlInterface 
{	
	public UIButton	m_PlayButton;
	public UIButton	m_PauseButton;
	public UIButton	m_ForwardButton;
	public UIButton	m_OptionsButton;

	public UIButton m_KillAll;
	
	public PackedSprite m_PauseIcon;	
	public SpriteText m_PausedText;
	
	public AudioClip	PlaySfx;
	public AudioClip	PauseSfx;	
	/// <summary>
	/// Must hold at least one entry, since GetSpeed indexes it with m_SpeedIndex.
	/// </summary>
	public List<float>	SpeedFactors = new List<float>();
	
	/// <summary>
	/// Indexed with the same index as SpeedFactors, so it needs at least as many clips.
	/// </summary>
	public AudioClip[] SpeedFactorSounds;
	
	bool	m_Easing = false;
	float	m_CurrSpeed = 1.0f;
	float	m_DestSpeed = 1.0f;
	/// <summary>
	/// Rates in timeScale units per real second used by Update's easing; slowing down is much
	/// faster than speeding up.
	/// </summary>
	float	m_Decceleration = 15.0f;
	float	m_Acceleration = 2.0f;
	int		m_SpeedIndex = 0;
	/// <summary>
	/// Starts negative so the first Update always refreshes the buttons.
	/// </summary>
	float	m_PreviousTime = -1.0f;
	bool	m_IsOptionsScreenOpen = false;
	
	public float slomoAfterDialogDuration = 2f;
	public float slomoAfterDialogSpeed = .2f;
	
	/// <summary>
	/// One slot per ESlomoReason, addressed by casting the reason to int, so the enum's values are
	/// expected to run 0..n-1.
	/// </summary>
	float[] m_SlomoFactors = new float[System.Enum.GetValues(typeof(ESlomoReason)).Length];	
	
	/// <summary>
	/// Real time at which a timed slow motion expires; positive infinity means no timer is armed.
	/// </summary>
	float startTime = float.PositiveInfinity;
	
	public UIPanel m_PauseMenu;
	public UIPanel m_QuitPrompt;
	
	Vector3	m_PlayOriginalPos;
	Vector3	m_PlayAwayPos;
	Vector3	m_PausedLabelOriginalPos;
	
	/// <summary>
	/// Counts outstanding StopTime calls; time runs only when it is zero.
	/// </summary>
	int m_PauseCounter = 0;
	
	public Color PlayIconColor1 = Color.white;
	public Color PlayIconColor2 = Color.green;
		
	private UIPanel m_OptionsPanel = null;
	
	bool m_BlinkPlayIcon = false;	
	
	public delegate void ShowOptionsMenu();
	/// <summary>
	/// Raised on every ShowOptionsScreen call, even when the menu is already open or is refused.
	/// </summary>
	public static event ShowOptionsMenu OptionsMenuShown;
		
	public delegate void OnOptionsDeleagte();
	public event OnOptionsDeleagte	OnOptionsScreenOpened;
	public event OnOptionsDeleagte	OnOptionsScreenClosed;
	
	/// <summary>
	/// The strongest slow motion wins, e.g. speed factor 2 with slots 1 and 0.2 gives 2 * 0.2 =
	/// 0.4.
	/// </summary>
	float GetSpeed()
	{
		float slomoFactor = 1000;
		foreach(float f in m_SlomoFactors)
		{
			if(f < slomoFactor)
			{
				slomoFactor = f;
			}
		}
		return SpeedFactors[m_SpeedIndex] * slomoFactor;
	}
	
	void	Awake()
	{
		InterfaceInstance = this;
		
		m_PlayOriginalPos = m_PlayButton.transform.localPosition;
		// Buttons and labels are hidden by moving them here rather than by deactivating them.
		m_PlayAwayPos = new Vector3(1000.0f, 1000.0f, 1000.0f);
		m_PausedLabelOriginalPos = m_PausedText.transform.localPosition;
		OnOptionsScreenClosed += OnOptionsClosed;
		OnOptionsScreenOpened += OnOptionsOpened;
		
		// All factors start at 1, meaning no slow motion for any reason.
		for(int i = 0; i < m_SlomoFactors.Length; i++)
		{
			m_SlomoFactors[i] = 1.0f;
		}
	}
	
	void OnDestroy()
	{
		InterfaceInstance = null;
	}
	
	public override void OnGameFinished()
	{		
		BlinkPlayIcon(false);		
	}
	
	void UpdateButtonState()
	{
		bool running = Time.timeScale > 0.0f;		
		
		// Play and pause share one spot: play shows while paused, pause shows while running.
		m_PlayButton.transform.localPosition = !running ? m_PlayOriginalPos : m_PlayAwayPos;
		m_PauseButton.transform.localPosition = running ? m_PlayOriginalPos : m_PlayAwayPos;
		m_PausedText.transform.localPosition = !running ? m_PausedLabelOriginalPos : m_PlayAwayPos;
		
		BlinkPlayIcon(!running && !m_IsOptionsScreenOpen);
	}
	
	void OnAirStrikeChange()
	{
		// During the air strike minigame the time controls are greyed and disabled.
		if(GuiAirStrikeGameplay.Instance.MinigameRunning)
		{
			m_PlayButton.controlIsEnabled = false;
			m_PauseButton.controlIsEnabled = false;			
			m_ForwardButton.controlIsEnabled = false;
			
			m_PlayButton.SetColor(GuiBuyTurret.Instance.DisabledColor);
			m_PauseButton.SetColor(GuiBuyTurret.Instance.DisabledColor);
			m_PausedText.SetColor(GuiBuyTurret.Instance.DisabledColor);
			m_ForwardButton.SetColor(GuiBuyTurret.Instance.DisabledColor);
		}
		else
		{			
			m_PlayButton.SetColor(GuiBuyTurret.Instance.EnabledColor);
			m_PauseButton.SetColor(GuiBuyTurret.Instance.EnabledColor);
			m_PausedText.SetColor(GuiBuyTurret.Instance.EnabledColor);
			m_ForwardButton.SetColor(GuiBuyTurret.Instance.EnabledColor);
					
			m_PlayButton.controlIsEnabled = true;
			m_PauseButton.controlIsEnabled = true;			
			m_ForwardButton.controlIsEnabled = true;
		}
	}
	
	void	Start()
	{
		UpdateButtonState();
		
		// Replaces any inspector value for m_PauseIcon with the child found by this path.
		m_PauseIcon = transform.Find("LeftBottom/TimeControlGroup/PausedIcon").GetComponent(typeof(PackedSprite)) as PackedSprite;
		
		m_OptionsButton.AddInputDelegate(OnOptionsButton);
		// Time controls are only wired when there is no session manager or the DevKeys preference
		// is set; otherwise they are deactivated and only the options button stays usable.
		if (!SessionManagerInterface.singleton || (PlayerPrefs.GetInt("DevKeys") > 0))
		{
			m_PlayButton.AddInputDelegate(OnPlayButton);
			m_PauseButton.AddInputDelegate(OnPauseButton);
			m_ForwardButton.AddInputDelegate(OnForwardButton);
			UpdateForwardButtonText();
			
			m_PauseIcon.SetColor(PlayIconColor1);
			
			m_KillAll.AddInputDelegate(OnKillAll);
		}
		else //not dev pc
		{
			m_PlayButton.gameObject.SetActiveRecursively(false);
			m_PauseButton.gameObject.SetActiveRecursively(false);
			m_ForwardButton.gameObject.SetActiveRecursively(false);
			m_PausedText.gameObject.SetActiveRecursively(false);
			m_PauseIcon.gameObject.SetActiveRecursively(false);
			m_KillAll.gameObject.SetActiveRecursively(false);
		}
		
		GuiAirStrikeGameplay.Instance.OnMinigameStart += OnAirStrikeChange;
		GuiAirStrikeGameplay.Instance.OnMinigameEnd += OnAirStrikeChange;
	}
	
	void OnPlayButton(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
		{
			AudioManager.PlayClipAtPoint(PlaySfx, transform.position);
			StartTime();
		}
	}
	void OnKillAll(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
			PlayerInterface.Instance.KillWave();
	}
	
	void OnPauseButton(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
		{
			AudioManager.PlayClipAtPoint(PauseSfx, transform.position);
			StopTime();
		}
	}
	
	void OnForwardButton(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
		{
			// Cycles the index, e.g. with three factors index 2 wraps to 0.
			m_SpeedIndex = ++m_SpeedIndex % SpeedFactors.Count;		
			AudioManager.PlayClipAtPoint(SpeedFactorSounds[m_SpeedIndex], transform.position);
			// Only applied while running at normal speed or faster; when paused or slowed the new
			// factor takes effect on the next StartTime or easing target.
			if(Time.timeScale >= 1.0f)
				Time.timeScale = GetSpeed();
			
			UpdateForwardButtonText();
			UpdateButtonState();
		}
	}
	
	void UpdateForwardButtonText()
	{
		// Floors the product, so a speed of 2.5 shows "x2" and 0.4 under slow motion shows "x0".
		m_ForwardButton.Text = "x" + Mathf.FloorToInt(GetSpeed()).ToString();
	}
	
	public override void StopTime()
	{
		// Only the outermost StopTime fires the stop callback and zeroes timeScale; nested calls
		// just count.
		if(m_PauseCounter <= 0)
		{
			CallOnTimeStop();
			UpdateButtonState();
			
			float startTime = this.startTime;
			if (startTime < float.PositiveInfinity)
			{
				// A pending timed slow motion is cancelled, since SetSlomo with an infinite
				// duration disarms the timer.
				SetSlomo( 1.0f, ESlomoReason.SCRIPTED ); //resets slomo
			}
			Time.timeScale = 0;
		}
		m_PauseCounter++;		
	}
	public override void StartTime()
	{
		m_PauseCounter--;
		// Extra StartTime calls are absorbed by clamping the counter at zero, e.g. two stops and
		// three starts still leave it at 0.
		if(m_PauseCounter <= 0)
		{
			m_PauseCounter = 0;
			Time.timeScale = GetSpeed();
			CallOnTimeStart();
			UpdateButtonState();
		}		
	}
	
	public override void StartTimeWithSlomo()
	{		
		StartTime();		
		// After resuming, applies a scripted slow motion, e.g. speed 0.2 for 2 real seconds, which
		// Update then lifts.
		SetSlomo(slomoAfterDialogSpeed, ESlomoReason.SCRIPTED, slomoAfterDialogDuration);		
	}
	
	public override void SetSlomo(float value, ESlomoReason reason)
	{
		SetSlomo(value, reason, float.PositiveInfinity);
	}

	public void SetSlomo(float value, ESlomoReason reason, float duration)
	{
		// The scripted slot is cleared on every call, whatever the reason.
		m_SlomoFactors[(int)(ESlomoReason.SCRIPTED)] = 1.0f;
		// A scripted request is dropped when the remaining speed is already below 1, so it never
		// stacks on other slow motion.
		if(reason == ESlomoReason.SCRIPTED && GetSpeed() < 1.0f)
		{
			return;
		}
		m_SlomoFactors[(int)(reason)] = value;
		if(reason == ESlomoReason.AIRSTRIKE_PENDING) 
		{
			GuiTowerSelection.Instance.SelectedTurret = null;
		}
		
		// Set for every reason, but on expiry Update only resets the scripted slot; an infinite
		// duration disarms the timer.
		startTime = Time.realtimeSinceStartup + duration;
		
		if(m_PauseCounter <= 0)
		{
			m_DestSpeed = GetSpeed();
			m_Easing = true;
			// Restarts from the last eased speed so Update can ease toward m_DestSpeed instead of
			// jumping.
			Time.timeScale = m_CurrSpeed;
		}
		else
		{
			// While paused only the factors change; StartTime applies them later.
			Time.timeScale = 0;
		}
	}
					
	void OnOptionsOpened()
	{
		BlinkPlayIcon(false);
	}
	
	void OnOptionsClosed()
	{
		if(Time.timeScale <= 0.0f)
		{
			BlinkPlayIcon(true);
		}
	}
	
	void OnOptionsButton(ref POINTER_INFO ptr)
	{
		// A held pointer counts only if it is released over the button it started on.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE && ptr.initialObj == ptr.targetObj))
			ShowOptionsScreen();
	}
	
	void ShowOptionsMessage( string message )
	{
		Debug.Log( message );
		ShowOptionsScreen();
	}
	
	void OnApplicationPause( bool pause ) //also called in editor in play mode
	{
		// Opens the menu at once, without animation; blockPauseMenu lets other code suppress this.
		if( pause && !blockPauseMenu)
		{
			ShowOptionsScreen(true);
		}
	}
	
	public override void HidePauseMenu()
	{
		// The != test uses Unity's overload, so a panel destroyed by Resume counts as null.
		if(m_OptionsPanel != null)
		{
			
			Destroy(m_OptionsPanel.gameObject);
		}
	}
	
	void ShowOptionsScreen(bool immediate = false)
	{
			
		if(SessionManagerInterface.singleton)
			SessionManagerInterface.singleton.OptionsShown();
		
		if(OptionsMenuShown != null)
		{
			OptionsMenuShown();
		}
				
		Debug.Log("Show Options Screen");
		// Refused when the menu is already open or a summary screen exists, though the
		// notifications above still fire.
		if(m_IsOptionsScreenOpen == true)
			return;
			
		if(GameControlInterface.singleton && GameControlInterface.singleton.GetSummaryScreen() != null)
		{			
			return;
		}
			
		if(GuiPurchaseManager.Instance)
		{
			GuiPurchaseManager.Instance.Hide();
		}
		
		BuyButton.HideTransactionPanel();
		
		CallOnShowPauseMenu();
		
		// Counts how many UnlockInput calls it takes to clear the input block.
		int lockCount = 0;
		while(UIManager.instance.blockInput)
		{
			UIManager.instance.UnlockInput();
			lockCount++;
		}
		
		if(GuiPowerupsManager.Instance)
		{
			GuiPowerupsManager.Instance.HideInfoPanel();
		}
		
		// Pauses before the panel appears; the Resume handler's StartTimeWithSlomo undoes this
		// pause.
		StopTime();
		UIPanel panel = Instantiate(m_PauseMenu, m_PauseMenu.transform.position, m_PauseMenu.transform.rotation) as UIPanel;
		panel.transform.parent = GuiBuyTurret.GuiCamera.transform;
		panel.transform.localRotation = Quaternion.identity;
		m_OptionsPanel = panel;
		if(panel.animation)
		{
			panel.animation.playAutomatically = false;			
		}
		
		if(immediate)
		{
			// Disabling both animation components makes the panel appear without its opening
			// animation.
			panel.GetComponent<RealTimeAnimation>().enabled = false;
			panel.animation.enabled = false;
		}
		
		// Only looping sources that follow the listener volume are muted; the list is captured by
		// the Resume handler so it can unmute the same sources.
		List<AudioSource> muted = new List<AudioSource>();
		foreach(AudioSource a in FindObjectsOfType(typeof(AudioSource)))
		{
			if(a.loop == true && a.ignoreListenerVolume == false)
			{
				a.mute = true;
				muted.Add(a);
			}
		}
		
		{
			// Raising the opened event stops the pause icon blinking through OnOptionsOpened.
			m_IsOptionsScreenOpen = true;
			if(OnOptionsScreenOpened != null)
			{
				OnOptionsScreenOpened();
			}
		}
		
		SpriteText debugLevelName = panel.transform.Find("DebugLevelName").transform.GetComponent<SpriteText>();
		if (PlayerPrefs.GetInt("DevKeys") > 0)
		{
			debugLevelName.Text = Application.loadedLevelName;
		}
		else
		{
			debugLevelName.Text = string.Empty;
		}

		// Resume runs once per opened panel, because the panel and its delegates are destroyed at
		// the end.
		panel.transform.Find("Resume").GetComponent<UIButton>().AddInputDelegate(delegate(ref POINTER_INFO resume)		
		{
			if(resume.evt == POINTER_INFO.INPUT_EVENT.TAP || (resume.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE && resume.initialObj == resume.targetObj))
			{
				StartTimeWithSlomo();
				while(lockCount > 0)
				{
					UIManager.instance.UnlockInput();
					lockCount--;
				}
				m_IsOptionsScreenOpen = false;
				if(OnOptionsScreenClosed != null)
				{
					OnOptionsScreenClosed();
				}
				Destroy(panel.gameObject);
				{
					foreach(AudioSource source in muted)
					{
						// Sources destroyed while the menu was open compare null and are skipped.
						if(source != null)
							source.mute = false;
					}
				}
			}
		});
		panel.transform.Find("Restart").GetComponent<UIButton>().AddInputDelegate(delegate(ref POINTER_INFO restart)		
		{
			if(restart.evt == POINTER_INFO.INPUT_EVENT.TAP || restart.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
			{
				UIPanel quitPrompt = Instantiate(m_QuitPrompt, m_QuitPrompt.transform.position, m_QuitPrompt.transform.rotation) as UIPanel;
				quitPrompt.transform.Find("Prompt").GetComponent<SpriteText>().Text = "Are you sure you want to restart?";
				
				// The prompt's Yes button reloads the current scene directly with no loading
				// scene; the extra delegate below only logs the restart event.
				UIBtnLoadScene yesBtn = quitPrompt.transform.Find("Yes").GetComponent<UIBtnLoadScene>();
				yesBtn.scene = Application.loadedLevelName;
				yesBtn.loadingScene = string.Empty;
				yesBtn.AddInputDelegate(delegate(ref POINTER_INFO ptr)
				{
					if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
					{						
						string eventname = "restartLevel";
						Hashtable parameters = new Hashtable();
						parameters.Add("level",SessionManagerInterface.singleton ? SessionManagerInterface.singleton.GetCurrentLevel() : null);
						parameters.Add("wavesSurvived", PlayerInterface.Instance.GetCurrentWave());
						parameters.Add("timePlayed", Time.timeSinceLevelLoad);
						FlurryProxy.LogEvent (eventname, parameters);
					}
				});
				
				quitPrompt.transform.Find("No").GetComponent<UIButton>().AddInputDelegate(
				delegate(ref POINTER_INFO noBtn)
				{
					if(noBtn.evt == POINTER_INFO.INPUT_EVENT.TAP)
					{		
						// Declining brings back the hidden pause menu and discards the prompt.
						panel.gameObject.SetActiveRecursively(true);
						Destroy(quitPrompt.gameObject);
					}
				});
				
				panel.gameObject.SetActiveRecursively(false);
			}
		});
		panel.transform.Find("Quit").GetComponent<UIButton>().AddInputDelegate(delegate(ref POINTER_INFO quit)
		{
			if(quit.evt == POINTER_INFO.INPUT_EVENT.TAP || (quit.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE && quit.initialObj == quit.targetObj))
			{
				UIPanel quitPrompt = Instantiate(m_QuitPrompt, m_QuitPrompt.transform.position, m_QuitPrompt.transform.rotation) as UIPanel;
				// Only in scenes whose name contains "_sur" does Yes stop loading a scene and end
				// the game through GameFinished; elsewhere it keeps the prompt's own settings.
				if(Application.loadedLevelName.IndexOf("_sur") > -1)
				{
					// in surval mode
					UIBtnLoadScene yesBtn = quitPrompt.transform.Find("Yes").GetComponent<UIBtnLoadScene>();
					yesBtn.scene = string.Empty;
					yesBtn.GetComponent<UISwitchPanel>().showPanel = null;
					yesBtn.AddInputDelegate(delegate(ref POINTER_INFO ptr)
					{
						if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE && ptr.initialObj == ptr.targetObj))
						{							
							GameControlInterface.singleton.GameFinished(true);
						}
					});
				}
				
				quitPrompt.transform.Find("No").GetComponent<UIButton>().AddInputDelegate(
				delegate(ref POINTER_INFO noBtn)
				{
					if(noBtn.evt == POINTER_INFO.INPUT_EVENT.TAP || (noBtn.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE && noBtn.initialObj == noBtn.targetObj))
					{		
						panel.gameObject.SetActiveRecursively(true);
						Destroy(quitPrompt.gameObject);
					}
				});
				
				panel.gameObject.SetActiveRecursively(false);
			}
		});
	}
	
	/// <summary>
	/// Waits in unscaled real time, so it keeps running while timeScale is 0, unlike
	/// WaitForSeconds.
	/// </summary>
	static IEnumerator WaitForRealSeconds(float t)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + t)
        {
            yield return new WaitForEndOfFrame();
        }
    }	
	
	
	void BlinkPlayIcon(bool blink)
	{
		// Acts only on a change of state, so repeated calls cannot start a second blink loop.
		if(m_BlinkPlayIcon != blink)
		{
			m_BlinkPlayIcon = blink;
			if(blink)
			{
				StartCoroutine(BlinkPlayIconCoroutine());
			}
			else
			{
				// Stops every coroutine on this behaviour, including the nested waits, then leaves
				// the icon in its resting colour.
				StopAllCoroutines();
				if(m_PauseIcon)
					m_PauseIcon.SetColor(PlayIconColor1);
			}
		}
	}
	
	IEnumerator BlinkPlayIconCoroutine()
	{
		// Loops until BlinkPlayIcon(false) stops it, switching colour every 0.4 real seconds.
		while(true)
		{
			if(m_PauseIcon)
				m_PauseIcon.SetColor(PlayIconColor2);			
			yield return StartCoroutine(WaitForRealSeconds(0.4f));
			if(m_PauseIcon)
				m_PauseIcon.SetColor(PlayIconColor1);			
			yield return StartCoroutine(WaitForRealSeconds(0.4f));
		}
	}
	
	void Update() 
	{
		// Catches timeScale changes made anywhere, including the zeroing in StopTime, which
		// happens after its own UpdateButtonState call.
		if(m_PreviousTime < 0.0f || m_PreviousTime != Time.timeScale)
		{
			m_PreviousTime = Time.timeScale;
			UpdateButtonState();
		}
		
		// A timed slow motion has expired. Ease back to the selected speed, and disarm by resetting
		// startTime to infinity.
		if(Time.realtimeSinceStartup > startTime) //slomo check, resets the slomo after some time has passed
		{
			m_SlomoFactors[(int)(ESlomoReason.SCRIPTED)] = 1.0f;//reset slomo
			m_DestSpeed = GetSpeed();
			m_Easing = true;
			startTime = float.PositiveInfinity;
		}
		
		// Easing is frozen while paused. For example, from 1 toward 0.2 with a 0.02 s delta, steps
		// of 0.3 give 0.7, then 0.4, then the 0.2 clamp; speeding up from 0.2 at 2 per second
		// takes about 0.4 s.
		if(m_Easing && m_PauseCounter <= 0)
		{
			if(m_CurrSpeed > m_DestSpeed)
			{
				m_CurrSpeed = Mathf.Clamp(Time.timeScale - m_Decceleration * RealTimeKeeper.realTimeDelta, m_DestSpeed, 1000.0f);
			}
			else	
			{
				m_CurrSpeed = Mathf.Clamp(Time.timeScale + m_Acceleration * RealTimeKeeper.realTimeDelta, 0.0f, m_DestSpeed);
			}
			
			// Within 0.03 of the target, the speed snaps to it and easing ends.
			if(Mathf.Abs(Time.timeScale - m_DestSpeed) < 0.03f) //clamp speed and end easing
			{
				m_CurrSpeed = m_DestSpeed;
				m_Easing = false;
			}
			
			Time.timeScale = m_CurrSpeed; 
		}
			
		// Escape opens the pause menu through the same path as an application pause.
		if(Input.GetKeyDown(KeyCode.Escape))
			OnApplicationPause(true);		
		
	}
}
