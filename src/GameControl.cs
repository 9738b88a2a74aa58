/*
 * Runs a level's start and end flow. Awake registers this object as the static instance, logs a
 * start event when a session exists, and hides all terrain renderers. Start restarts time and
 * subscribes to turret-placement and powerup events, whose handlers count uses per name.
 * GameFinished starts showSummary once. showSummary stops play, logs a complete or fail event with
 * those counts, then waits on SetupSummary, which builds the win or loss screen, picks the next
 * scene through a game-over callback and reveals stars one by one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;

[System.Serializable]
public class GameControl : GameControlInterface
{
	public AudioClip winAudioClip;
	public AudioClip loseAudioClip;
	public AudioClip starSound;
	public GameObject summaryScreen;
	public string leaderboard;
	public RateThisApp rateThisApp = null;

	/// <summary>
	/// Set to true inside the game-over callback passed to SessionManager.OnGameOver.
	/// </summary>
	private bool scoreStored = false;

	private AttackerSpawner spawner;


	[System.NonSerialized]
	public static GameControl instance;
	/// <summary>
	/// Guards GameFinished so the summary coroutine starts at most once per instance.
	/// </summary>
	private bool summaryShown = false;
	
	/// <summary>
	/// Holds the copy of the summaryScreen prefab; it is null until SetupSummary instantiates it.
	/// </summary>
	private GameObject m_SummaryScreen = null;
	private AudioStreaming musicPlayer;

	/// <summary>
	/// Keys are sorted, so SerializeDict lists each name in key order.
	/// </summary>
	private SortedDictionary<string, int> usedGuns = new SortedDictionary<string, int>();
	private SortedDictionary<string, int> usedPowers = new SortedDictionary<string, int>();

	/// <summary>
	/// Reset to false in Start and set to true on application quit or on any level load.
	/// </summary>
	[System.NonSerialized]
	public static bool quitting = false;
	
	public override void Awake ()
	{
		instance = this;
		GameControlInterface.singleton = this;
		
		// Don't run the game while we're in the background.
		Application.runInBackground = false;
		
		Transform guiCamera = transform.Find("GuiCamera");
		if (guiCamera)
		{
			// Make sure the GUI camera is looking straight down since we're only doing ortho projection.
			guiCamera.parent = null;
			guiCamera.rotation = Quaternion.Euler(90, 0, 0);
		}

		if (SessionManager.instance)
		{
			FlurryProxy.LogEvent("startLevel", new Hash
			{
				{ "level",         SessionManager.instance.GetCurrentLevel()     },
				{ "fxVolume",      PlayerPrefs.GetFloat("AudioVolume")           },
				{ "musicVolume",   PlayerPrefs.GetFloat("MusicVolume")           },
				{ "deviceVolume",  IPodMusicChecker.GetVolume()                  },
				{ "iPodPlaying",   IPodMusicChecker.IsIpodMusicPlaying()         },
				{ "version",       VersionInfo.packageVersion                    }
			});
		}
		
		// Dissable all terrains
		foreach( GameObject terrain in GameObject.FindGameObjectsWithTag("Terrain") )
			terrain.renderer.enabled = false;
	}
	
	public override int getWaveCount()
	{
		if (!spawner)
			spawner = (AttackerSpawner)FindObjectOfType(typeof(AttackerSpawner));
		return spawner.getWaveCount();
	}
	
	public override void GameFinished()
	{
		GameFinished(false);
	}
	
	/// <summary>
	/// When immediate is true, showSummary skips its 1.5 second pause.
	/// </summary>
	public override void GameFinished(bool immediate)
	{
		if (!summaryShown)
		{
			summaryShown = true;
			StartCoroutine(showSummary(immediate));
		}
	}
	
	public override GameObject GetSummaryScreen()
	{
		return m_SummaryScreen;
	}

	
	public override System.Collections.IEnumerator showSummary(bool immediate)
	{
		// Music fades to zero over 1.5 s, which matches the default pause below.
		Transform mp = transform.Find("MusicPlayer");
		if (mp)
		{
			AudioStreaming audio = mp.GetComponent<AudioStreaming>();
			if (audio)
				audio.FadeVolume(0, 1.5f);
		}
		UIManager.instance.LockInput();

		if (!immediate)
			yield return StartCoroutine(SmartCoroutine.WaitForRealSeconds(1.5f));

		// UnlockInput is repeated until blockInput reads false, so earlier LockInput calls don't
		// leave input blocked during the tutorial actions.
		while(UIManager.instance.blockInput)
			UIManager.instance.UnlockInput();

		if( GuiPowerupManagerInterface.InterfaceInstance != null )
			GuiPowerupManagerInterface.InterfaceInstance.RefundPowerups();
		GuiTimeControlInterface.InterfaceInstance.StopTime();
		GuiPowerupManagerInterface.InterfaceInstance.OnGameFinished();

		// A survival level counts as won even at zero health; for example, health 0 on a survival
		// level gives alive false and won true.
		var alive = Player.instance.getHealth() > 0;
		var won = alive || Player.instance.isSurvivialLevel;
		yield return StartCoroutine(GuiTutorialManagerInterface.InterfaceInstance.OnGameFinishedActions(won,
		    Player.instance.starLimits.Length, alive));

		// Time is stopped again after the tutorial actions have run.
		GuiTimeControlInterface.InterfaceInstance.StopTime();
		
		// Only looping sources that exist at this moment are muted; one-shot sounds keep playing.
		var audioSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		for (var i = 0; i < audioSources.Length; i++)
			if (audioSources[i].loop)
				audioSources[i].mute = true;
		
		// Input stays locked through the analytics and the summary setup, and is released after
		// SetupSummary finishes.
		UIManager.instance.LockInput();
		if( SessionManager.instance )
		{
			var eventParams = new Hash
			{
				{ "level",     SessionManager.instance.GetCurrentLevel() },
				{ "timePlayed", Time.timeSinceLevelLoad                  },
				{ "score",     Player.instance.points                    },
				{ "wave",      Player.instance.lastSurvivedWave          },
				{ "coinsLeft", Player.instance.getMoney()                },
				{ "usedPowers", SerializeDict(usedPowers)                },
				{ "usedGuns",  SerializeDict(usedGuns)                   }
			};

			// The stars entry is added only for a won level.
			if (won)
			{
				eventParams["stars"] = Player.instance.getStarsScore();
				FlurryProxy.LogEvent("completeLevel", eventParams);
			}
			else
			{
				FlurryProxy.LogEvent("failLevel", eventParams);
			}
		}
		
		// The caller waits for the whole summary, including the star reveal, before input is
		// unlocked.
		yield return StartCoroutine(SetupSummary(alive, won));
		
		while(UIManager.instance.blockInput)
			UIManager.instance.UnlockInput();
		
		// The prompt appears only on a win, and only if the game-over callback has not cleared
		// rateThisApp.
		if (rateThisApp)
		{
			if (won)
				rateThisApp.Prompt();
		}
		
		// The improved-result marker is shown only when the session reports an improved result and
		// the level was won.
		Transform improvedResult = m_SummaryScreen.transform.Find("ImprovedResult") as Transform;
		if (SessionManager.instance != null)
			improvedResult.gameObject.SetActiveRecursively(SessionManager.instance.improvedResult && won);
	}
	
	public override System.Collections.IEnumerator SetupSummary(bool alive, bool won)
	{
		m_SummaryScreen = Instantiate(summaryScreen, summaryScreen.transform.position, summaryScreen.transform.rotation) as GameObject;

		Transform image_win = m_SummaryScreen.transform.Find("Background_Win") as Transform;
		Transform image_loose = m_SummaryScreen.transform.Find("Background_Loose") as Transform;
		Transform ribbon_win = m_SummaryScreen.transform.Find("Ribbon_win") as Transform;
		Transform ribbon_loose = m_SummaryScreen.transform.Find("Ribbon_loose") as Transform;
		SpriteText result_text = m_SummaryScreen.transform.Find("ResultText").GetComponent<SpriteText>() as SpriteText;
		Transform next_btn = m_SummaryScreen.transform.Find("Next") as Transform;
		SpriteText menu_btn = next_btn.Find("control_text").transform.GetComponent<SpriteText>() as SpriteText;
		Transform improvedResult = m_SummaryScreen.transform.Find("ImprovedResult") as Transform;

		// Level info is looked up by the loaded scene name; it is null when there is no session.
		var currentLevelInfo = SessionManager.instance != null
			? SessionManager.instance.levelInfo.getLevel(Application.loadedLevelName)
			: null;
		UIBtnLoadScene uiButtonLoadScene = next_btn.GetComponent<UIBtnLoadScene>();
		
		// All three stars and their backs start hidden and are revealed after the delay below.
		improvedResult.gameObject.SetActiveRecursively(false);
		
		for(int i=0; i<3; i++)
			m_SummaryScreen.transform.Find("Star_"+i+"_Back").renderer.enabled=false;

		for(int i=0; i<3; i++)
			m_SummaryScreen.transform.Find("Star_"+i).renderer.enabled=false;
		
		
		m_SummaryScreen.transform.Find("Puchar_left").renderer.enabled=won;
		m_SummaryScreen.transform.Find("Puchar_right").renderer.enabled=won;

		var waves = m_SummaryScreen.transform.Find("Score/Waves");
		if (waves)
		{
			// The wave counter is visible only on a loss, and only when a spawner exists.
			waves.renderer.enabled = !won && AttackerSpawner.instance != null;
			if (AttackerSpawner.instance)
				waves.GetComponent<SpriteText>().Text = AttackerSpawner.instance.GetWaveCounter();
		}
		
		if (won)
		{
			image_win.gameObject.SetActiveRecursively(true);
			image_loose.gameObject.SetActiveRecursively(false);
			ribbon_win.gameObject.SetActiveRecursively(true);
			ribbon_loose.gameObject.SetActiveRecursively(false);

			if (Player.instance.isSurvivialLevel)
				result_text.Text = "Waves: " + Player.instance.lastSurvivedWave;
			else
				result_text.Text = "You Win!";
			AudioManager.PlayClipAtPoint(winAudioClip, transform.position);
			
			if (Player.instance.isSurvivialLevel)
				menu_btn.Text = "Menu";
			else
				menu_btn.Text = "Continue";
		}else{
			image_win.gameObject.SetActiveRecursively(false);
			image_loose.gameObject.SetActiveRecursively(true);
			ribbon_win.gameObject.SetActiveRecursively(false);
			ribbon_loose.gameObject.SetActiveRecursively(true);
			result_text.Text = "Defeat!";
			AudioManager.PlayClipAtPoint(loseAudioClip, transform.position);

			menu_btn.Text = "Menu";
		}

		if( SessionManager.instance )
		{
			// The delegate is wrapped in a GameOverCallback so that OnGameOver can invoke it. It
			// points Next at the level's PostWinLevel when both that and wonLevel are non-empty,
			// and otherwise at "gameMenu". It also clears rateThisApp after the last campaign
			// level is won or when a post-win level follows.
			SessionManager.instance.OnGameOver(new GameOverCallback(delegate
			{
				if(LevelsManager.lastCampaignLevel == SessionManager.instance.wonLevel)
					rateThisApp = null;
				scoreStored = true;
				if(currentLevelInfo.PostWinLevel != string.Empty && SessionManager.instance.wonLevel != string.Empty)
				{
					LoadingScene.hintPattern = null;
					uiButtonLoadScene.scene = currentLevelInfo.PostWinLevel;
				    rateThisApp = null;
				} else {
					uiButtonLoadScene.scene = "gameMenu";
				}
			}));
		}
		
		m_SummaryScreen.transform.Find("Score").GetComponent<SpriteText>().Text = Player.instance.points.ToString();
		
		// Only when the DevKeys preference is 1 is the points log shown under the score.
		if (PlayerPrefs.GetInt("DevKeys") == 1)
			m_SummaryScreen.transform.Find("Score/Scores").GetComponent<SpriteText>().Text = Player.instance.PointsLog;
		
		// Replay reloads the current scene by name.
		m_SummaryScreen.transform.Find("Replay").GetComponent<UIBtnLoadScene>().scene = Application.loadedLevelName;
		
		// Real-time waits are used because time is stopped at this point.
		yield return StartCoroutine(SmartCoroutine.WaitForRealSeconds(1.8f));
		
		Transform star = null;
		if (won)
		{
			// Stars filled per earned star; for example, a score of 2 shows Star_0 and Star_1 with
			// a sound each, then Star_2_Back, 0.33 s apart.
			for (int i=0; i<3; i++)
			{
				if (i < Player.instance.getStarsScore())
				{
					star = m_SummaryScreen.transform.Find("Star_"+i);
					if (starSound != null)
						AudioManager.PlayClipAtPoint(starSound, transform.position);
				}
				else
					star = m_SummaryScreen.transform.Find("Star_"+i+"_Back"); 
				star.renderer.enabled = true;
				star.animation.Play();
				
				yield return StartCoroutine(SmartCoroutine.WaitForRealSeconds(0.33f));
			}
		}
	}
	
	public override void Start ()
	{
		quitting = false;
		musicPlayer = (AudioStreaming)transform.Find("MusicPlayer").GetComponent(typeof(AudioStreaming)); // initialised at runtime
		
		GuiTimeControlInterface.InterfaceInstance.StartTime();
		// The speed scale is reset so a value left from an earlier level does not carry over.
		MovementInterface.speedScale = 1.0f; // Good measure
		
		// These two subscriptions feed usedGuns and usedPowers, which showSummary reports.
		GuiButTurretInterface.InterfaceInstance.OnTurretPlaced += HandleTurretPlaced;
		GuiPowerupManagerInterface.InterfaceInstance.OnConsumePowerup += HandleConsumePowerup;
	}

	public override void HandleTurretPlaced(GameObject turret)
	{
		// "(Clone)" is stripped before "_00" because the clone suffix comes last; for example,
		// "Cannon_00(Clone)" becomes "Cannon_00" and then "Cannon".
		var name = turret.name;
		if (name.EndsWith("(Clone)"))
			name = name.Substring(0, name.Length - "(Clone)".Length);
		if (name.EndsWith("_00"))
			name = name.Substring(0, name.Length - "_00".Length);
		if (usedGuns.ContainsKey(name))
			usedGuns[name] += 1;
		else
			usedGuns.Add(name, 1);
	}

	public override void HandleConsumePowerup(string powerName)
	{
		// The first use of a name adds it with a count of 1, and each later use increments it.
		if (usedPowers.ContainsKey(powerName))
			usedPowers[powerName] += 1;
		else
			usedPowers.Add(powerName, 1);
	}

	/// <summary>
	/// Produces "name:count" pairs joined by ", ", such as "A:2, B:1"; an empty dictionary gives an
	/// empty string.
	/// </summary>
	public override string SerializeDict(SortedDictionary<string, int> dict)
	{
		var retval = string.Empty;
		foreach (var pair in dict)
		{
			if (retval != string.Empty)
				retval += ", ";
			retval += pair.Key + ":" + pair.Value;
		}
		return retval;
	}

	public override void OnApplicationQuit()
	{
		quitting = true;
	}

	public override void OnLevelWasLoaded(int level)
	{
		quitting = true;
	}

	/// <summary>
	/// Adapts a System.Action to Boo's ICallable; Call ignores its arguments and returns null.
	/// </summary>
	private class GameOverCallback : ICallable
	{
		private readonly System.Action action;

		public GameOverCallback(System.Action action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}
}
