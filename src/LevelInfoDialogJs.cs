/// <summary>
/// Drives the pre-level info dialog. Show records the chosen level, picks the loading scene and
/// fetches the stored stars, score and survived waves for it. The fetch callback
/// OnLevelDataRetrieved sets the stars, score, skip button and survived-waves display, then
/// InitWithInfo fills the name, turret list with new-gun signs and mission texts. The static
/// Instance is set in Awake and cleared in OnDestroy, and level buttons open the dialog through it.
/// Skipping spends 10 credits and stores zero stars for the level; playing goes through
/// OnBringCover, which waits a second and then loads the loading scene chosen in Show.
/// </summary>
[System.Serializable]
public class LevelInfoDialogJs : UnityEngine.MonoBehaviour {

	/// <summary>
	/// Holds the most recently awoken dialog; it is null before Awake and after OnDestroy.
	/// </summary>
	[System.NonSerialized]
	public static LevelInfoDialogJs Instance;
	public System.String sceneName;
	public UnityEngine.Transform StarsGroup;
	public UnityEngine.Transform TurretsGroup;
	public UnityEngine.Transform SideMissionGroup;
	public SpriteText SideMissionText;
	public System.Int32 levelIndex;
	public SpriteText LevelNameLabel;
	public SpriteText DebugLevelNameLabel;
	public SpriteText ScoreLabel;
	public PackedSprite[] Starts;
	public UIBtnLoadScene Play;
	public UIBtnLoadScene BigPlay;
	public UIButton Leaderboards;
	private System.String leaderboard;
	public SpriteText MissionText;
	public SpriteText MissionWaves;
	public UIPanelManager panelManager;
	public UnityEngine.Transform newSign;
	private System.Boolean campaignLastLevel;
	private System.Int32 campaignIndex;
	public UIButton buySkipLevelBtn;
	private System.String loadingScene;
	/// <summary>
	/// Captured from the label texts in Awake, before Show overwrites them, and then used as
	/// String.Format patterns for the score and the wave count.
	/// </summary>
	private System.String scorePattern = "";
	private System.String survivedPattern = "";
	private UIPanel m_SkipConfirmPanel;
	public UIPanel CoverPanel;

	/// <summary>
	/// Hides the dialog at once and keeps the skip confirmation panel off until OnBuySkip.
	/// </summary>
	public virtual void Awake() {
		Instance = this;
		Hide();
		// When the field is not already set, the confirmation panel is found by its scene object
		// name, SkipLevel.
		if (m_SkipConfirmPanel == null)
			m_SkipConfirmPanel = UnityEngine.GameObject.Find("SkipLevel").GetComponent<UIPanel>();
		m_SkipConfirmPanel.gameObject.SetActiveRecursively(false);
		scorePattern = ScoreLabel.Text;
		survivedPattern = transform.Find("ResultsGroup/SurvivedWaves/Score").GetComponent<SpriteText>().Text;
	}

	public virtual void OnDestroy() {
		Instance = null;
	}

	/// <summary>
	/// Re-runs Show with the stored arguments so the dialog refreshes; it is skipped while
	/// sceneName is null.
	/// </summary>
	public virtual void ActivatePanel() {
		if (sceneName != null)
			Show(sceneName, campaignLastLevel, levelIndex, campaignIndex);
	}

	public virtual void Show(System.String scene_name, System.Boolean campaign_last_level, System.Int32 level_index, System.Int32 campaign_index) {
		sceneName = scene_name;
		campaignLastLevel = campaign_last_level;
		levelIndex = level_index;
		campaignIndex = campaign_index;
		Level level = SessionManager.instance.levelInfo.getLevel(scene_name);
		// The loading scene's hint is cleared to null when the level has no info.
		LoadingScene.hintPattern = level != null ? level.hintPattern : null;
		panelManager.BringIn(name);
		BigPlay.scene = scene_name;
		BigPlay.level_index = level_index;
		// campaign_index is clamped into 1..4 because it builds the loading scene name; for
		// example, 5 becomes 4 and gives loading4. The clamped value is not written back to
		// campaignIndex, which was stored above.
		if (campaign_index > 4) {
			UnityEngine.Debug.LogError("campaign_index out of range! 4!");
			campaign_index = 4;
		}
		if (campaign_index < 1) {
			UnityEngine.Debug.LogError("campaign_index out of range! 1!");
			campaign_index = 1;
		}
		loadingScene = "loading" + campaign_index.ToString();
		BigPlay.loadingScene = loadingScene;
		LoadingScene.LastLoadingLevel = BigPlay.loadingScene;
		// A null level still reaches OnLevelDataRetrieved, which shows no skip button and no
		// survived waves for it.
		if (level == null) {
			LevelNameLabel.Text = scene_name + " info missing!";
			if (SideMissionGroup != null)
				SideMissionGroup.gameObject.SetActiveRecursively(false);
		}
		// When an IWinButton child exists, it is shown only if the DevKeys preference is positive,
		// and it is then told which level it targets.
		if (transform.Find("IWinButton") != null) {
			if (UnityEngine.PlayerPrefs.GetInt("DevKeys") > 0) {
				transform.Find("IWinButton").gameObject.SetActiveRecursively(true);
				IWinButtonControl iWinControl = transform.Find("IWinButton").GetComponent<IWinButtonControl>();
				iWinControl.levelName = scene_name;
			} else {
				transform.Find("IWinButton").gameObject.SetActiveRecursively(false);
			}
		}
		// The three keys are fetched in one request. The lambda captures scene_name and level, so
		// the callback uses this call's level and not the fields.
		SessionManager.retrieveData(
			new System.String[] { "Stars." + scene_name, "Score." + scene_name, "Waves." + scene_name },
			response => OnLevelDataRetrieved(response, scene_name, level));
	}

	private void OnLevelDataRetrieved(System.Collections.Hashtable response, System.String scene_name, Level level) {
		System.Boolean cheat = SessionManager.instance.isCheat();
		System.Boolean alreadyPlayed = response["Score." + scene_name] != null;
		// A stored Stars entry, or cheat mode, marks the level as reached: stars are lit as
		// earned, the score is shown (0 when none is stored) and the skip button is hidden.
		// Otherwise the stars are hidden and skipping is offered, except for survival levels and
		// levels without info.
		if (response["Stars." + scene_name] != null || cheat) {
			// In cheat mode with no entry, Convert.ToInt32(null) yields 0, so no star is lit.
			System.Int32 stars = System.Convert.ToInt32(response["Stars." + scene_name]);
			System.Int32 score = 0;
			if (alreadyPlayed)
				score = System.Convert.ToInt32(response["Score." + scene_name]);
			StarsGroup.gameObject.SetActiveRecursively(true);
			BigPlay.gameObject.SetActiveRecursively(true);
			// Lights the first stars entries; for example, 2 stars activates Starts[0] and
			// Starts[1] and deactivates Starts[2].
			for (System.Int32 i = 0; i < 3; i++)
				Starts[i].gameObject.SetActiveRecursively(i < stars);
			ScoreLabel.Text = System.String.Format(scorePattern, score.ToString());
			buySkipLevelBtn.gameObject.SetActiveRecursively(false);
		} else {
			StarsGroup.gameObject.SetActiveRecursively(false);
			BigPlay.gameObject.SetActiveRecursively(true);
			buySkipLevelBtn.gameObject.SetActiveRecursively(level != null && level.MissionType != EMissionType.Survival);
		}
		UnityEngine.Transform survivedWaves = transform.Find("ResultsGroup/SurvivedWaves");
		System.Object waves = response["Waves." + scene_name];
		// Survived waves appear only for survival levels that have a stored wave count.
		survivedWaves.gameObject.SetActiveRecursively(level != null && level.MissionType == EMissionType.Survival && waves != null);
		if (waves != null)
			survivedWaves.Find("Score").GetComponent<SpriteText>().Text = System.String.Format(survivedPattern, waves.ToString());
		// alreadyPlayed comes from the presence of a Score entry and suppresses the new-gun signs.
		InitWithInfo(level, alreadyPlayed);
	}

	public virtual void Hide() {
		gameObject.SetActiveRecursively(false);
	}

	public virtual void InitWithInfo(Level info, System.Boolean alreadyPlayed) {
		// Returns at once for a null level, which leaves the missing-info label set by Show.
		if (info == null)
			return;
		leaderboard = info.Leaderboard;
		System.Collections.Generic.HashSet<System.String> newGuns = SessionManager.instance.levelInfo.getNewGuns(info.LevelName);
		// Falls back to the internal level name when no displayed name is set.
		LevelNameLabel.Text = info.DisplayedName != System.String.Empty ? info.DisplayedName : info.LevelName;
		if (UnityEngine.Debug.isDebugBuild)
			DebugLevelNameLabel.Text = info.LevelName;
		else
			DebugLevelNameLabel.Text = System.String.Empty;
		UIScrollList turretList = TurretsGroup.GetComponent<UIScrollList>();
		System.Collections.Generic.HashSet<System.String> levelGuns = info.uniqueGunNames;
		turretList.Start();
		// Only list items named after one of the level's guns are shown. On a first play, guns in
		// the new-gun set get a NewSign child cloned from newSign. That sign is created once and
		// reused on later opens.
		for (System.Int32 i = 0; i < turretList.Count; i++) {
			IUIListObject item = turretList.GetItem(i);
			UnityEngine.Transform sign = item.transform.Find("NewSign");
			if (levelGuns.Contains(item.name)) {
				item.Hide(false);
				// Recursive activation also turns on an existing NewSign child, so the branch
				// below must switch it off again for guns that are not new.
				item.gameObject.SetActiveRecursively(true);
				if (!alreadyPlayed && newGuns.Contains(item.name)) {
					if (sign == null) {
						sign = UnityEngine.Object.Instantiate(newSign, item.gameObject.transform.position, item.gameObject.transform.rotation) as UnityEngine.Transform;
						sign.name = "NewSign";
						sign.parent = item.transform;
					}
				} else if (sign != null) {
					sign.gameObject.active = false;
				}
			} else {
				item.Hide(true);
				item.gameObject.SetActiveRecursively(false);
			}
		}
		turretList.RepositionItems();
		// The placeholder shows only when the level has no guns at all.
		transform.Find("GunPlaceholder").gameObject.SetActiveRecursively(levelGuns.Count == 0);
		MissionText.Text = info.ObjectiveDescription;
		MissionWaves.Text = info.ObjectiveDetails;
		if (SideMissionGroup != null)
			SideMissionGroup.gameObject.SetActiveRecursively(info.SideObjective != ESideObjective._None_);
	}

	public virtual void OnBack() {
		panelManager.MoveBack();
	}

	public virtual void ShowLeaderboard() {
		// Without a level leaderboard, the platform's general leaderboard UI opens; otherwise
		// GameKit shows this level's board.
		if (System.String.IsNullOrEmpty(leaderboard))
			UnityEngine.Social.ShowLeaderboardUI();
		else
			GameKit.ShowLeaderboard(leaderboard);
	}

	public virtual void OnBuySkip() {
		if (SessionManager.instance == null)
			return;
		// The panel is moved to z -30 and shown. Its SkipBtn is enabled only with at least 10
		// credits, the amount OnSkipLevelAccepted spends.
		m_SkipConfirmPanel.transform.position = new UnityEngine.Vector3(0f, 0f, -30f);
		m_SkipConfirmPanel.gameObject.SetActiveRecursively(true);
		m_SkipConfirmPanel.transform.Find("SkipBtn").GetComponent<UIButton>().controlIsEnabled = SessionManager.instance.Credits >= 10;
	}

	public virtual void OnSkipLevelAccepted() {
		if (SessionManager.instance != null) {
			SessionManager.instance.spendCredits(10);
			// Storing a Stars entry of 0 makes the level list treat the level as reached, because
			// it checks only for the key. This unlocks the next level while lighting no stars.
			System.String starsKey = "Stars." + sceneName;
			Boo.Lang.Hash data = new Boo.Lang.Hash();
			data.Add(starsKey, 0);
			// Once the store reports back, the session's StoreData runs whatever the result was.
			SessionManager.storeData(data, (System.Boolean res) => SessionManager.instance.StoreData());
			System.String eventName = "skipLevel";
			System.Collections.Hashtable parameters = new System.Collections.Hashtable();
			parameters.Add("level", levelIndex);
			FlurryProxy.LogEvent(eventName, parameters);
		}
		// The panel closes and the dialog steps back even when no session exists.
		m_SkipConfirmPanel.gameObject.SetActiveRecursively(false);
		OnBack();
	}

	public virtual void OnBringCover() {
		if (CoverPanel != null)
			CoverPanel.BringIn();
		UIPanel panel = transform.GetComponent<UIPanel>();
		panel.Dismiss();
		// The coroutine is hosted by the SessionManager, so it does not depend on this panel,
		// which was just dismissed.
		SessionManager.instance.StartCoroutine(DoLoadLevel());
	}

	/// <summary>
	/// After one second, passes the level name and index to LoadingScene's statics and loads the
	/// loading scene. Show must have run first to set loadingScene.
	/// </summary>
	public virtual System.Collections.IEnumerator DoLoadLevel() {
		yield return new UnityEngine.WaitForSeconds(1f);
		LoadingScene.levelToLoad = sceneName;
		LoadingScene.levelIndex = levelIndex;
		UnityEngine.Application.LoadLevel(loadingScene);
	}
}
