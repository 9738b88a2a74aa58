/// <summary>
/// Runs one campaign page of the level map. ResetContent runs on enable and whenever the session
/// reads data; it restores the last page from PlayerPrefs and fetches all stored stars.
/// OnStarsRetrieved then unlocks the page's ten level buttons in sequence, sets the leaderboards
/// and hands over to PrepareSurvival for the page's survival button. Right after the page's last
/// level is won, the survival button plays an unlock sequence, and the map scrolls to the next
/// campaign and enables it. The page lives in currentPage and in a PlayerPrefs entry named "Last"
/// plus the object name.
/// </summary>
[System.Serializable]
public class LevelsManager : UnityEngine.MonoBehaviour {

	public System.Int32 firstLevelIndex;
	/// <summary>
	/// Compared with button indices in OnStarsRetrieved and used by IsLastCampaign to spot the
	/// final page.
	/// </summary>
	[UnityEngine.HideInInspector]
	public System.Int32 sceneCount;
	public System.Int32 playableScenesStart;
	public System.Int32 nonPlayableScenesAtEnd;
	public SpriteText starCounter;
	public UnityEngine.Animation starAnimation;
	public System.String sceneNamePattern;
	public System.Boolean unlockAll;
	[System.NonSerialized]
	public static System.String lastCampaignLevel;
	public UIPanelManager panelManager;
	public UIScrollList mapScroll;
	public SpriteText header;
	public System.Boolean firstTime = true;
	/// <summary>
	/// Stays -1 until ResetContent, OnPanelAction or ShowPage sets it. It indexes the per-page
	/// arrays such as Leaderboards, LeaderboardsIds, SurvivalLevels and FinishNotices.
	/// </summary>
	private System.Int32 currentPage = -1;
	/// <summary>
	/// A pending scroll target; LateUpdate applies it once the scroll list holds enough items and
	/// then resets it to -1.
	/// </summary>
	public System.Int32 page_to_select = -1;
	public SpriteText chapterName;
	public System.String[] ChapterNames;
	public System.String[] SurvivalLevels;
	public System.String[] FinishNotices;
	public System.String[] Leaderboards;
	public System.String[] LeaderboardsIds;
	public UIButton playIntroButton;
	public UnityEngine.GameObject finishPrompt;
	public UnityEngine.AudioClip unlockSurvivalClip;
	public UnityEngine.AudioClip unlockCampaignClip;

	/// <summary>
	/// Skipped in edit mode and when there is no session. The listener refreshes the page whenever
	/// session data is read, and OnDisable removes it again.
	/// </summary>
	public virtual void OnEnable() {
		if (!UnityEngine.Application.isPlaying || SessionManager.instance == null)
			return;
		ResetContent();
		SessionManager.instance.AddReadDataListener(ResetContent);
	}

	public virtual void OnDisable() {
		if (SessionManager.instance != null)
			SessionManager.instance.RemoveReadDataListener(ResetContent);
	}

	public virtual void ResetContent() {
		// PlayerPrefs.GetInt returns 0 when no entry exists, so the first page is the default.
		currentPage = UnityEngine.PlayerPrefs.GetInt("Last" + name);
		SessionManager.retrieveData(new System.String[] { "Stars.*" }, OnStarsRetrieved);
	}

	private void OnStarsRetrieved(System.Collections.Hashtable response) {
		System.Boolean cheat = SessionManager.instance.isCheat();
		UIBtnLoadScene[] buttons = GetComponentsInChildren<UIBtnLoadScene>(true);
		System.Boolean unlocked = true;
		System.String lastScene = System.String.Empty;
		// Walks buttons currentPage*10 through currentPage*10+9, capped by the button count; for
		// example, page 2 covers indices 20 to 29. A button is enabled when the one before it was
		// unlocked and has stars (or cheat mode or unlockAll holds), its index is below sceneCount
		// and it has a scene. With unlockAll off and stars on the first two levels only, buttons
		// one to three are enabled and the rest stay locked.
		for (System.Int32 i = currentPage * 10; i < currentPage * 10 + 10 && i < buttons.Length; i++) {
			UIBtnLoadScene button = buttons[i];
			unlocked = unlocked && i < sceneCount && button.scene_info != System.String.Empty;
			button.controlIsEnabled = unlocked;
			lastScene = button.scene_info;
			// Reached levels show their number, and their Stars child moves to local z -1. Other
			// buttons move the Stars child to world z -200.
			if (unlocked && (cheat || response.ContainsKey("Stars." + button.scene_info))) {
				button.Text = (button.level_index + 1).ToString();
				UnityEngine.Transform stars = button.transform.Find("Stars");
				UnityEngine.Vector3 localPosition = stars.transform.localPosition;
				localPosition.z = -1;
				stars.transform.localPosition = localPosition;
				// Stars child s gets state 0 for each s below the stored count; for example, 2
				// stars sets children 0 and 1. Under cheat mode with no entry, null converts to 0
				// and none are set.
				for (System.Int32 s = 0; s < System.Convert.ToInt32(response["Stars." + button.scene_info]); s++)
					stars.GetChild(s).GetComponent<UIStateToggleBtn>().SetState(0);
			} else {
				// Locked buttons show no number; unlocked buttons without stars still show
				// level_index + 1.
				if (!unlocked)
					button.Text = System.String.Empty;
				else
					button.Text = (button.level_index + 1).ToString();
				unlocked = unlockAll;
				UnityEngine.Transform stars = button.transform.Find("Stars");
				UnityEngine.Vector3 position = stars.transform.position;
				position.z = -200;
				stars.transform.position = position;
			}
			if (button.scene_info != System.String.Empty) {
				Level level = SessionManager.instance.levelInfo.getLevel(button.scene_info);
				// Only the button at overall index 29 gets Outro as its post-win level; any other
				// level with info has it cleared.
				if (i == 29)
					level.PostWinLevel = "Outro";
				else if (level != null)
					level.PostWinLevel = System.String.Empty;
			}
		}
		// After the loop, unlocked tells whether the button after the last one would be unlocked.
		// PrepareSurvival treats this as every level on the page having been played.
		lastCampaignLevel = lastScene;
		if (!System.String.IsNullOrEmpty(lastScene))
			PrepareSurvival(unlocked, lastScene);
		// Leaderboard names and ids are indexed by page, so each array needs an entry for every
		// page.
		transform.Find("LeaderboardsBtn").GetComponent<CrystalButton>().leaderboard = Leaderboards[currentPage];
		SessionManager.instance.campaignLeaderboard = Leaderboards[currentPage];
		SessionManager.instance.campaignLeaderboardId = LeaderboardsIds[currentPage];
	}

	/// <summary>
	/// Persists the page under "Last" plus this object's name, which ResetContent and OnPanelAction
	/// read back. Acts are numbered from 1 in the header.
	/// </summary>
	public virtual void ShowPage(System.Int32 page) {
		firstTime = false;
		currentPage = page;
		UnityEngine.PlayerPrefs.SetInt("Last" + name, page);
		if (header != null)
			header.Text = "Act " + (page + 1).ToString();
		panelManager.BringIn(name);
		mapScroll.ScrollToItem(page, 0f);
	}

	/// <summary>
	/// Uses the persisted page rather than currentPage. Only while firstTime holds (no ShowPage
	/// yet) does it scroll to that page and queue it for LateUpdate.
	/// </summary>
	public virtual void OnPanelAction(UIPanelManager.SHOW_MODE mode) {
		System.Int32 lastPage = UnityEngine.PlayerPrefs.GetInt("Last" + name);
		if (header != null)
			header.Text = "Act " + (lastPage + 1).ToString();
		if (chapterName != null) {
			if (lastPage >= ChapterNames.Length)
				chapterName.Text = "_missing_name_";
			else
				chapterName.Text = ChapterNames[lastPage];
		}
		if (firstTime) {
			mapScroll.ScrollToItem(lastPage, 0f);
			page_to_select = lastPage;
			currentPage = lastPage;
		}
		System.Boolean cheat = SessionManager.instance.isCheat();
		if (playIntroButton != null) {
			// The intro button shows on the first page, and on the last campaign page once
			// OutroSeen is stored or cheat mode is on. OnPlayIntro plays Intro on page 0 and Outro
			// on any other page.
			System.Boolean showButton = currentPage == 0
				|| (IsLastCampaign(currentPage) && (SessionManagerInterface.GetData("OutroSeen", null) != null || cheat));
			playIntroButton.gameObject.SetActiveRecursively(showButton);
		}
	}

	/// <summary>
	/// A page is the last when sceneCount equals (page + 1) * 10; for example, 30 scenes makes page
	/// 2 the last. With 40 scenes and Campaign4 at 0, the page is shifted up by one, so page 2 also
	/// counts as the last.
	/// </summary>
	public virtual System.Boolean IsLastCampaign(System.Int32 number) {
		if (sceneCount == 40 && UnityEngine.PlayerPrefs.GetInt("Campaign4") == 0)
			number++;
		return sceneCount == (number + 1) * 10;
	}

	public virtual void LateUpdate() {
		// Retried each frame until the scroll list has more items than the target page index.
		if (mapScroll != null && page_to_select != -1 && mapScroll.Count > page_to_select) {
			mapScroll.ScrollToItem(page_to_select, 0f);
			page_to_select = -1;
		}
	}

	public virtual void OnPlayIntro() {
		if (currentPage == 0) {
			IntroPresenterInterface.FromPlayButton = true;
			UnityEngine.Application.LoadLevel("Intro");
		} else {
			IntroPresenterInterface.FromPlayButton = true;
			UnityEngine.Application.LoadLevel("Outro");
		}
	}

	public virtual void ShowUnlockNotice() {
		// Skipped when there is no notice text for the page. When the prompt's back listener
		// fires, the survival unlock sequence starts.
		if (FinishNotices.Length <= currentPage)
			return;
		finishPrompt.transform.Find("Text").GetComponent<SpriteText>().Text = FinishNotices[currentPage];
		finishPrompt.transform.position = new UnityEngine.Vector3(0f, 0f, -30f);
		finishPrompt.SetActiveRecursively(true);
		HidePanel hidePanel = finishPrompt.GetComponent<HidePanel>();
		hidePanel.AddBackListener(() => { StartCoroutine(PlayUnlockSequence(transform.Find("SurvivalBtn"))); });
	}

	/// <summary>
	/// Consumes the session's wonLevel: it is cleared on every call, so the sequence plays at most
	/// once per win of the page's last level.
	/// </summary>
	public virtual System.Boolean ShouldPlayUnlockSequence(System.String lastLevel) {
		System.Boolean shouldPlay = SessionManager.instance.wonLevel == lastLevel;
		SessionManager.instance.wonLevel = System.String.Empty;
		return shouldPlay;
	}

	/// <summary>
	/// Points the survival button at this script, then fetches the survival level's stars. The
	/// button is enabled only if every page level was played and the survival level exists and is
	/// enabled. Right after the last level is won, the button starts locked and the unlock notice
	/// is shown instead.
	/// </summary>
	public virtual void PrepareSurvival(System.Boolean everyone_played, System.String lastLevel) {
		UnityEngine.Transform survivalBtn = transform.Find("SurvivalBtn");
		survivalBtn.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
		System.String survivalLevel = SurvivalLevels[currentPage];
		System.Boolean cheat = SessionManager.instance.isCheat();
		SessionManager.retrieveData(new System.String[] { "Stars." + survivalLevel }, response => {
			System.Int32 stars = 0;
			if (cheat || response.ContainsKey("Stars." + survivalLevel))
				stars = System.Convert.ToInt32(response["Stars." + survivalLevel]);
			Level level = SessionManager.instance.levelInfo.getLevel(survivalLevel);
			if (level == null)
				everyone_played = false;
			else
				everyone_played = everyone_played && level.enabled;
			if (ShouldPlayUnlockSequence(lastLevel)) {
				SetEnabledSurvival(survivalBtn, false, stars);
				ShowUnlockNotice();
			} else {
				SetEnabledSurvival(survivalBtn, everyone_played, stars);
			}
		});
	}

	/// <summary>
	/// Input stays locked until UnlockNextCampaign ends. The Locked animation and the sound play,
	/// then the button is enabled with no stars. After one more second the panel moves back, and
	/// the maps scroll runs the rest on its own coroutine.
	/// </summary>
	public virtual System.Collections.IEnumerator PlayUnlockSequence(UnityEngine.Transform survivalBtn) {
		UIManager.instance.LockInput();
		UnityEngine.Animation anim = survivalBtn.Find("Locked").animation;
		anim.Play();
		UnityEngine.AudioSource.PlayClipAtPoint(unlockSurvivalClip, UnityEngine.Vector3.zero);
		yield return new UnityEngine.WaitForSeconds(anim.clip.length);
		SetEnabledSurvival(survivalBtn, true, 0);
		yield return new UnityEngine.WaitForSeconds(1f);
		UIPanelManager.instance.MoveBack();
		UIScrollList mapsScroll = UIPanelManager.instance.CurrentPanel.transform.Find("MapsScroll").GetComponent<UIScrollList>();
		mapsScroll.StartCoroutine(UnlockNextCampaign(mapsScroll));
	}

	/// <summary>
	/// Scrolls to the current page. If a next map item exists, its button is disabled, the list
	/// scrolls to it over one second, and the button is re-enabled with the unlock sound.
	/// </summary>
	private System.Collections.IEnumerator UnlockNextCampaign(UIScrollList mapsScroll) {
		mapsScroll.ScrollToItem(currentPage, 0f);
		if (mapsScroll.sceneItems.Length > currentPage + 1) {
			UIButton nextBtn = mapsScroll.GetItem(currentPage + 1).gameObject.GetComponentInChildren<UIButton>();
			nextBtn.controlIsEnabled = false;
			yield return new UnityEngine.WaitForSeconds(0.1f);
			mapsScroll.ScrollToItem(currentPage + 1, 1f, EZAnimation.EASING_TYPE.Linear);
			yield return new UnityEngine.WaitForSeconds(1f);
			UnityEngine.AudioSource.PlayClipAtPoint(unlockCampaignClip, UnityEngine.Vector3.zero);
			nextBtn.controlIsEnabled = true;
		}
		UIManager.instance.UnlockInput();
	}

	/// <summary>
	/// When enabled, the lock is hidden and Star0 to Star2 are shown with state 0 for earned stars
	/// and 1 for the rest; for example, 1 star gives states 0, 1, 1. When disabled, the lock is
	/// shown and all stars are hidden.
	/// </summary>
	public virtual void SetEnabledSurvival(UnityEngine.Transform survivalBtn, System.Boolean enabled, System.Int32 stars) {
		UIButton button = survivalBtn.GetComponent<UIButton>();
		UnityEngine.Transform locked = survivalBtn.Find("Locked");
		button.controlIsEnabled = enabled;
		locked.renderer.enabled = !enabled;
		for (System.Int32 i = 0; i < 3; i++) {
			UnityEngine.Transform star = survivalBtn.Find("Stars/Star" + i);
			if (enabled) {
				star.renderer.enabled = true;
				UIStateToggleBtn toggle = star.GetComponent<UIStateToggleBtn>();
				System.Int32 state;
				if (i < stars)
					state = 0;
				else
					state = 1;
				toggle.SetState(state);
			} else {
				star.renderer.enabled = false;
			}
		}
	}

	public virtual void OnTapSurvival() {
		// Opens the dialog for the page's survival level with level index 0 and campaign index
		// page + 1. The page is remembered under LastPlayedSurvival.
		LevelInfoDialogJs.Instance.Show(SurvivalLevels[currentPage], false, 0, currentPage + 1);
		UnityEngine.PlayerPrefs.SetInt("LastPlayedSurvival", currentPage);
	}

	public virtual void Main() {}
}
