/*
 * Drives scripted in-game tutorials and hint dialogs: each tutorial is a list of phase objects
 * whose Execute coroutines are played one after another on the single Instance, showing dialogs
 * and arrows, toggling input flags on other GUI singletons, and waiting for the player to act.
 * Sequences are built in Awake or on demand, and they are started by name from inspector settings,
 * after the intro, when a wave ends, or from the game-finished, powerup-use, attacker-escape and
 * buy-selection events hooked up in Start. Phases reach shared state through the static Instance:
 * the dialog, the pointers, the tower being built and the colliders that were turned off. Game
 * time is paused around a sequence, and some phases briefly resume it so the player can act.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiTutorialManager : GuiTutorialManagerInterface
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; every nested phase class calls back through it, so
	/// phases only run while this component exists.
	/// </summary>
	public static GuiTutorialManager Instance = null;
	
	public Transform TutorialIconDialog;
	
	/// <summary>
	/// Name of a coroutine on this class (for example PlayTutorialSequence1) that is started by
	/// name once the intro has finished or is absent; an empty string disables it.
	/// </summary>
	public string TutorialCoroutineToRun;
	
	/// <summary>
	/// Shared dialog used by every phase; EnsureIconDialogSpawned fills it before each use.
	/// </summary>
	private GuiTutorialDialog m_IconDialog;
	
	public TutorialArrow[] TutorialArrows;
	
	/// <summary>
	/// Built once in PrepareTutorials and played by the PlayTutorialSequenceN coroutines; sequences
	/// 6 and 7 are built on the fly instead.
	/// </summary>
	private List<TutorialPhase> TutorialSequence1 = new List<TutorialPhase>();
	private List<TutorialPhase> TutorialSequence2 = new List<TutorialPhase>();
	private List<TutorialPhase> TutorialSequence3 = new List<TutorialPhase>();
	private List<TutorialPhase> TutorialSequence4 = new List<TutorialPhase>();
	private List<TutorialPhase> TutorialSequence5 = new List<TutorialPhase>();
	
	/// <summary>
	/// Inspector entry pairing a wave number with a coroutine name that OnWaveEnded starts by name.
	/// </summary>
	[System.Serializable]
	public class WaveTutorialInfo
	{
		public int wave_number;
		public string tutorial_coroutine;
	}
	
	public WaveTutorialInfo[] WaveTutorials;
	
	public Transform PlacePointerPrefab;
	public Transform PointerPrefab;
	/// <summary>
	/// Pointer instances created lazily from the prefabs and reused by later phases; they are only
	/// shown and hidden, never destroyed here.
	/// </summary>
	private Transform m_PlacePointer;
	private Transform m_Pointer;
	
	/// <summary>
	/// Target obstacle of sequences 3, 6 and 7; these phases test it against null to find out
	/// whether it has been destroyed.
	/// </summary>
	public Transform ObstackleToKill;
	
	/// <summary>
	/// Item captured by a blocking BuildExactPositionPhase; WaitForBuild keeps running until
	/// OnTurretPlaced sets it back to null.
	/// </summary>
	private StoreItem buildingTower;
	
	/// <summary>
	/// Reuses a dialog object already in the scene under the name TutorialDialogIcon, and only
	/// instantiates the prefab when none exists; either way the dialog starts inactive until
	/// Display is called.
	/// </summary>
	void EnsureIconDialogSpawned()
	{
		if(m_IconDialog)
			return;

		GameObject dlg_icon = GameObject.Find("TutorialDialogIcon");
		Transform tr_icon_dialog = dlg_icon
			? dlg_icon.transform
			: Instantiate(TutorialIconDialog) as Transform;
		m_IconDialog = tr_icon_dialog.GetComponent<GuiTutorialDialog>();
		m_IconDialog.gameObject.SetActiveRecursively(false);
	}

	void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Every WaveTutorials entry and every non-empty CustomSequenceWaves entry that matches the
	/// wave is started without waiting, so several matches for one wave run at the same time.
	/// </summary>
	public override void OnWaveEnded(int wave_number)
	{
		foreach (WaveTutorialInfo wti in WaveTutorials)
		{
			if(wti.wave_number==wave_number)
			{
				StartCoroutine(wti.tutorial_coroutine);
			}
		}
		foreach (WaveCustomSequence wcs in CustomSequenceWaves)
		{
			if(wcs.wave_number == wave_number && wcs.custom_sequence.Length>0)
			{
				StartCoroutine(PlayCustomSequence(wcs.custom_sequence));
			}
		}
	}
	
	/// <summary>
	/// Instance has to be assigned before PrepareTutorials runs, because phases built there rely on
	/// it when they execute.
	/// </summary>
	void Awake ()
	{
		Instance = this;
		GuiTutorialManagerInterface.InterfaceInstance = this;
		
		EnsureIconDialogSpawned();
		
		PrepareTutorials();
	}
	
	/// <summary>
	/// Routes pausing through the shared time-control interface so every sequence stops and starts
	/// time the same way.
	/// </summary>
	void PauseTime(bool pause)
	{
		if(pause) GuiTimeControlInterface.InterfaceInstance.StopTime();
		else      GuiTimeControlInterface.InterfaceInstance.StartTime();
	}
	
	/// <summary>
	/// Returns once the dialog reports IsShown, so a following wait on the button cannot begin
	/// before the dialog is visible.
	/// </summary>
	IEnumerator DisplayDialog(string text,string button_text)
	{
		EnsureIconDialogSpawned();

		m_IconDialog.Display(text,button_text, false);
		while( !m_IconDialog.IsShown )
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// The icon arguments are EIcon names; EIcon._None_.ToString() gives "_None_", so an unused
	/// slot is skipped. Any other name, such as Box, is shown as the sprite "Box_icon" in slot 0, 1
	/// or 2.
	/// </summary>
	IEnumerator DisplayIconDialog(string text,string button_text,string icon,string icon2,string icon3)
	{
		EnsureIconDialogSpawned();
		m_IconDialog.Display(text, button_text, icon != "_None_" || icon2 != "_None_" || icon3 != "_None_");
		if(icon != "_None_")
			m_IconDialog.ShowIcon(icon+"_icon",0);
		if(icon2 != "_None_")
			m_IconDialog.ShowIcon(icon2+"_icon",1);
		if(icon3 != "_None_")
			m_IconDialog.ShowIcon(icon3+"_icon",2);
		while( !m_IconDialog.IsShown )
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Releases every current input lock so the dialog button can be pressed, counting each
	/// UnlockInput call, and replays the same number of LockInput calls after the press. For
	/// example, if blockInput stays true through two unlocks, blocks is 2 and two locks are
	/// restored.
	/// </summary>
	IEnumerator WaitForDialogButton()
	{
		int blocks = 0;
		while(UIManager.instance.blockInput)
		{
			UIManager.instance.UnlockInput();
			blocks++;
		}

		// The flag is cleared first so a press left over from an earlier dialog does not end this
		// wait at once.
		m_IconDialog.IsButtonPressed = false;
		while( !m_IconDialog.IsButtonPressed )
		{
			yield return new WaitForEndOfFrame();
		}
		
		while (blocks-->0)
			UIManager.instance.LockInput();
	}
	
	/// <summary>
	/// Alias that can be reached by name through StartCoroutine; it hands back the same enumerator.
	/// </summary>
	IEnumerator WaitForIconDialogButton()
	{
		return WaitForDialogButton();
	}
	
	/// <summary>
	/// Base phase: it runs the stored routine enumerator if one is set, otherwise the coroutine on
	/// Instance named by action. With the default action a plain phase waits for the dialog button,
	/// and an empty action makes it finish at once.
	/// </summary>
	[System.Serializable]
	public class TutorialPhase
	{
		public string action = "WaitForDialogButton";
		/// <summary>
		/// An enumerator is consumed by one run, so a phase built with routine does real work only
		/// the first time it executes.
		/// </summary>
		public IEnumerator routine;
		
		public virtual IEnumerator Execute()
		{
			if(routine != null)
				yield return Instance.StartCoroutine(routine);
			else if(action != string.Empty)
				yield return Instance.StartCoroutine(action);
		}
	}
	
	/// <summary>
	/// Builds sequences 1 to 5 in playback order. Message phases with an empty button and action
	/// leave their dialog up without waiting, so the phase after them (for example
	/// WaitForSelectionBegin) is what actually holds the sequence.
	/// </summary>
	void PrepareTutorials()
	{
		TutorialSequence1.Add(new TutorialPhase(){action = "BlockBuyPowerups"});
		TutorialSequence1.Add(new TutorialPhase(){action = "BlockTowerConstruction"});
		TutorialSequence1.Add(
			new DisplayMessagePhase(){
				text = "Zombies everywhere!\nI'll build the Towers, you use them to stop the invasion. Let me show you how!",
				icon = CustomTutorialPhase.EIcon.Sign
			});
		
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Mices",
				display = true
			});
		
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Money",
				display = true
			});
		
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Powers",
				display = true
			});
		
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Towers",
				display = true
			});
		
		TutorialSequence1.Add(
			new DisplayMessagePhase(){
				text = "As you can see, you've got a couple of indicators here... These are for stuff and those for something else... It's simple really!",
			});
		
		
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Mices"
			});
		
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Money"
			});
		
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Powers"
			});
		
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Towers"
			});
		
		// Tower placement tutorial
		
		TutorialSequence1.Add(new TutorialPhase(){action = "UnblockTowerConstruction"});
		
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Select",
				display = true
			});
		
		TutorialSequence1.Add(
			new DisplayMessagePhase(){
				text = "Watch out! Zombies are crawling towards my lab! I need to work, so you stop them! Tap on the Tower icon first.",
				button = string.Empty,
				action = string.Empty,
				icon = CustomTutorialPhase.EIcon.Machinegun
			});																		   
		
		TutorialSequence1.Add(new TutorialPhase(){action = "WaitForSelectionBegin"});
		TutorialSequence1.Add(
			new DisplayMessagePhase(){
				text = "Select a spot to place it. You can also build by dragging the Tower icons onto the battlefield. Cool, huh?",
				button = string.Empty,
				action = string.Empty
			});
		TutorialSequence1.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Select"
			});
		// Blocks until the tower picked during WaitForSelectionBegin is placed on cell (5,5).
		TutorialSequence1.Add(new BuildExactPositionPhase(){pos_x=5,pos_y=5});
		
		TutorialSequence1.Add(new TutorialPhase(){action = "BlockTowerConstruction"});
		
		// Sequence 2
		
		// Tower's update tutorial
		
		TutorialSequence2.Add(new TutorialPhase(){action = "TutorialHackMenu"});
		TutorialSequence2.Add(new TutorialPhase(){action = "UnblockTowerSelection"});
		TutorialSequence2.Add(new TutorialPhase(){action = "UnblockTowerUpgrade"});
		TutorialSequence2.Add(
			new DisplayMessagePhase(){
				text = "Tap on a Tower to Upgrade or Sell it!\nBut be quick, more zombies are coming!",
				button = string.Empty,
				action = string.Empty,
				icon = CustomTutorialPhase.EIcon.UpgradeButton
			});
		TutorialSequence2.Add(new TutorialPhase(){action = "BlockTowerDeselection"});
		// Waits for the tower built at (5,5) in sequence 1 to be selected. Deselection is blocked
		// just before this, so the selection stays while the upgrade arrow is shown.
		TutorialSequence2.Add(new WaitForExactTurretSelectionPhase(){pos_x=5,pos_y=5});
		// Runs before WaitForTurretUpgrade and gives 50 coins ahead of that step.
		TutorialSequence2.Add(new TutorialPhase(){action = "AddMoney"});
		TutorialSequence2.Add(new TutorialPhase(){action = "BlockTowerSelection"});
		TutorialSequence2.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Upgrade",
				display = true,
				target = "TowerContextMenuLeft/UpgradeButton"
			});
		TutorialSequence2.Add(new TutorialPhase(){action = "WaitForTurretUpgrade"});
		TutorialSequence2.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Upgrade"
			});
		
		TutorialSequence2.Add(new TutorialPhase(){action = "UnblockTowerSelection"});
		TutorialSequence2.Add(new TutorialPhase(){action = "UnblockTowerDeselection"});
		TutorialSequence2.Add(new TutorialPhase(){action = "TutorialUnHackMenu"});
		
		TutorialSequence2.Add(new TutorialPhase(){action = "UnblockTowerConstruction"});
		
		// Tutorial, how to kill obstackles
		
		TutorialSequence3.Add(new TutorialPhase(){action = "BlockTowerSelection"});
		TutorialSequence3.Add(new TutorialPhase(){action = "BlockTowerConstruction"});

		
		TutorialSequence3.Add(
			new DisplayMessagePhase(){
				text = "Small Obstacles can be destroyed!\nYou'll gain more room to build plus extra Coins!"
			});
		
		TutorialSequence3.Add(new TutorialPhase(){action = "SmoothLookAtObstacle"});
		TutorialSequence3.Add(new TutorialPhase(){action = "BlockSpawnZombies"});
		TutorialSequence3.Add(
			new DisplayMessagePhase(){
				text = "Tap an Obstacle and Towers nearby will target it. Tap anywhere on the ground to de-select it.",
				button = string.Empty,
				action = "WaitForForceTarget",
			});
		// Construction is unblocked only after the first obstacle has been force-targeted.
		TutorialSequence3.Add(new TutorialPhase(){action = "UnblockTowerConstruction"});
		// Hides the dialog and resumes time until ObstackleToKill is destroyed, showing the
		// Box-icon prompt again whenever the forced target is lost.
		TutorialSequence3.Add(new HideAndWaitPhase(){
				routine = WaitForObstackleDestruction("Tap on an Obstacle to target it! Tap on the ground to cancel.")
			});
		TutorialSequence3.Add(new TutorialPhase(){action = "SmoothZoomOut"});
		
		TutorialSequence3.Add(
			new DisplayMessagePhase(){
				text = "Build more towers if you need them, I'll leave the battle in your capable hands now.",
				icon = CustomTutorialPhase.EIcon.Machinegun
			});

		TutorialSequence3.Add(new TutorialPhase(){action = "UnblockSpawnZombies"});
		TutorialSequence3.Add(new TutorialPhase(){action = "UnblockTowerSelection"});
		
		// Tutorial about pickables
		
		TutorialSequence4.Add(new TutorialPhase(){action = "DropCollectables"});
		
		TutorialSequence4.Add(
			new DisplayMessagePhase(){
				text = "The Powers of Science will aid you in battle. You don't find them very often, but you can also buy them with Stars!",
				icon = CustomTutorialPhase.EIcon.Star
			});
		
		TutorialSequence4.Add(new TutorialPhase(){action = "SetForceShowRushButton"});
		
		// Tutorial about start wave immediately
		
		TutorialSequence5.Add(new TutorialPhase(){action = "CancelPowerups"});
		
		TutorialSequence5.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Rush",
				display = true
			});
		
		TutorialSequence5.Add(
			new DisplayMessagePhase(){
				text = "Tap the Rush Button to let the next wave start immediately. You'll earn extra Coins too!"});
		
		TutorialSequence5.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Rush"
			});
	}
	
	/// <summary>
	/// Turns off the collider of every object tagged Obstackle except tr, so taps can only hit tr.
	/// Each call appends to m_DisabledObstackles again, so a collider may be listed more than once,
	/// and enabling it twice has the same effect.
	/// </summary>
	void DisableObstacklesExcept(Transform tr)
	{
		GameObject[] obstackles = GameObject.FindGameObjectsWithTag("Obstackle");
		foreach (GameObject obj in obstackles)
		{
			Collider coll = obj.collider;
			if(coll != null && obj.transform != tr)
			{
				m_DisabledObstackles.Add(coll);
				coll.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Entries are checked for null because colliders may have been destroyed along with their
	/// obstacles while they were turned off.
	/// </summary>
	void EnableObstackles()
	{
		foreach (Collider coll in m_DisabledObstackles)
		{
			if(coll != null)
			{
				coll.enabled = true;
			}
		}
	}
	
	List<Collider> m_DisabledObstackles = new List<Collider>();
	
	/// <summary>
	/// Expects the obstacle to have a collider; it changes only that one collider, with no record
	/// in m_DisabledObstackles.
	/// </summary>
	IEnumerator DisableObstacle(Transform obstacle)
	{
		obstacle.collider.enabled = false;
		yield break;
	}
	
	IEnumerator EnableObstacle(Transform obstacle)
	{
		obstacle.collider.enabled = true;
		yield break;
	}
	
	IEnumerator UnblockTowerUpgrade()
	{
		GuiTowerSelection.Instance.CanUpgradeTurrets = true;
		yield break;
	}
	
	IEnumerator AddMoney()
	{
		PlayerInterface.Instance.addMoney(50);
		yield break;
	}
	
	IEnumerator UnblockTowerSelection()
	{
		GuiTowerSelection.Instance.CanSelectTurrets = true;
		yield break;
	}
	
	IEnumerator BlockTowerSelection()
	{
		GuiTowerSelection.Instance.CanSelectTurrets = false;
		yield break;
	}

	IEnumerator UnblockTowerDeselection()
	{
		GuiTowerSelection.Instance.CanDeselectTurrets = true;
		yield break;
	}
	
	IEnumerator BlockTowerDeselection()
	{
		GuiTowerSelection.Instance.CanDeselectTurrets = false;
		yield break;
	}
	
	IEnumerator DeselectTower()
	{
		GuiTowerSelection.Instance.SelectedTurret = null;
		yield break;
	}
	
	IEnumerator BlockTowerConstruction()
	{
		GuiBuyTurret.Instance.BlockInputWhileTutorial2 = true;
		yield break;
	}
	
	IEnumerator BlockBuyPowerups()
	{
		GuiPowerupsManager.Instance.BlockBuyPowerups = true;
		yield break;
	}
	
	IEnumerator UnblockTowerConstruction()
	{
		GuiBuyTurret.Instance.BlockInputWhileTutorial2 = false;
		yield break;
	}

	IEnumerator UnblockTowerSell()
	{
		GuiTowerSelection.Instance.CanSellTurrets = true;
		yield break;
	}
	
	/// <summary>
	/// Expects a TutorialDropperInterface component on the same GameObject as this manager.
	/// </summary>
	IEnumerator DropCollectables()
	{
		TutorialDropperInterface td = transform.GetComponent<TutorialDropperInterface>();
		td.Drop();
		yield break;
	}
	
	IEnumerator CancelPowerups()
	{
		GuiElectrocuteGameplay.Instance.EndMinigame();
		yield break;
	}
	
	IEnumerator TutorialHackMenu()
	{
		GuiTowerSelection.Instance.TutorialHack = true;
		yield break;
	}
	
	IEnumerator TutorialUnHackMenu()
	{
		GuiTowerSelection.Instance.TutorialHack = false;
		yield break;
	}
	
	/// <summary>
	/// Lets towers take a forced target, limits tapping to ObstackleToKill and puts the pointer
	/// over its top. It prefers a Geometry sphere top, for example center (4,0,6) with radius 1.5
	/// gives (4,1.5,6), then the top centre of its collider bounds, and otherwise its position.
	/// Time stays paused until the forced target is this obstacle.
	/// </summary>
	IEnumerator WaitForForceTarget()
	{
		GuiTowerSelection.Instance.AllowForceTargets = true;
		DisableObstacklesExcept(ObstackleToKill);
		Vector3 indicate = ObstackleToKill.position;
		Geometry geom = ObstackleToKill.GetComponent<Geometry>();
		if(geom)
		{
			indicate = geom.center + geom.radius * Vector3.up;
		}
		else
		{
			Collider c = ObstackleToKill.collider;
			if(c)
			{
				indicate = c.bounds.center + c.bounds.extents.y * Vector3.up;
			}
		}
		if(m_Pointer == null)
		{
			m_Pointer = Instantiate(PointerPrefab) as Transform;
		}
		m_Pointer.gameObject.SetActiveRecursively(true);
		m_Pointer.position = indicate;
		PauseTime(true);
		while(ForceTarget.forcedTarget != ObstackleToKill)
		{
			yield return new WaitForEndOfFrame();
		}
		PauseTime(false);
		m_Pointer.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Moves this object (which also carries the zoom control) so that a camera at the current
	/// pitch looks down at the obstacle. Altitude is max(25, minAltitude) and z is pulled back by
	/// altitude / tan(pitch) plus 2: obstacle z 10, altitude 25, pitch 45° gives z = 10 - 25 - 2 =
	/// -17.
	/// </summary>
	IEnumerator SmoothLookAtObstacle()
	{
		CameraZoomWheelControl zoomControl = GetComponent<CameraZoomWheelControl>();
		
		// Forces the time scale to 1 so that Time.deltaTime is non-zero and MoveTowards advances
		// while the game is otherwise paused.
		Time.timeScale = 1;
		
		const float moveSpd = 30;
		
		Vector3 targetPosition = ObstackleToKill.position;
		
		targetPosition.y = Mathf.Max(25,zoomControl.minAltitude);
		
		float dmin = targetPosition.z;
		
		float alt = targetPosition.y;
		
		Vector3 rot = Camera.main.transform.eulerAngles;
		
		targetPosition.z = dmin - alt / Mathf.Tan(rot.x * Mathf.Deg2Rad);
		targetPosition.z -= 2;
		// Stops within a squared distance of 0.2, about 0.45 units, moving at most 30 units per
		// scaled second.
		while((transform.position - targetPosition).sqrMagnitude > 0.2f)
		{
			transform.position = Vector3.MoveTowards(transform.position,targetPosition,Time.deltaTime*moveSpd);
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Same camera move as SmoothLookAtObstacle, except the aim point is first shifted 3.2 units
	/// back along z before the pitch offset is applied.
	/// </summary>
	IEnumerator SmoothLookAtObstacle2()
	{
		CameraZoomWheelControl zoomControl = GetComponent<CameraZoomWheelControl>();
		
		Time.timeScale = 1;
		
		const float moveSpd = 30;
		
		Vector3 targetPosition = ObstackleToKill.position;
		
		targetPosition.z -= 3.2f;
		
		targetPosition.y = Mathf.Max(25,zoomControl.minAltitude);
		
		float dmin = targetPosition.z;
		
		float alt = targetPosition.y;
		
		Vector3 rot = Camera.main.transform.eulerAngles;
		
		targetPosition.z = dmin - alt / Mathf.Tan(rot.x * Mathf.Deg2Rad);
		targetPosition.z -= 2;
		while((transform.position - targetPosition).sqrMagnitude > 0.2f)
		{
			transform.position = Vector3.MoveTowards(transform.position,targetPosition,Time.deltaTime*moveSpd);
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Input stays locked while the camera zooms out, and ApplyBounds runs every frame. The loop
	/// ends once the height is within 0.01 of maxAltitude.
	/// </summary>
	IEnumerator SmoothZoomOut()
	{
		UIManager.instance.LockInput();
		Time.timeScale = 1;
		CameraZoomWheelControl zoomControl = GetComponent<CameraZoomWheelControl>();
		CameraKeepTerrainInView positionControl = GetComponent<CameraKeepTerrainInView>();
		const float moveSpd2 = 10;
		while(transform.position.y < zoomControl.maxAltitude-0.01)
		{
			zoomControl.zoom(Time.deltaTime*moveSpd2);
			positionControl.ApplyBounds(false);
			yield return new WaitForEndOfFrame();
		}
		UIManager.instance.UnlockInput();
	}
	
	IEnumerator BlockSpawnZombies()
	{
		CanSpawnZombies = false;
		yield return null;
	}

	IEnumerator UnblockSpawnZombies()
	{
		CanSpawnZombies = true;
		yield return null;
	}

	/// <summary>
	/// Calling this only builds the enumerator and nothing runs until the phase executes, which is
	/// why PrepareTutorials can store it during Awake.
	/// </summary>
	IEnumerator WaitForObstackleDestruction(string displayText)
	{
		return WaitForObstackleDestruction(new DisplayMessagePhase(){
			text = displayText,
			button = string.Empty,
			action = "WaitForForceTarget",
			icon = CustomTutorialPhase.EIcon.Box
		});
	}
	
	/// <summary>
	/// Loops until ObstackleToKill compares equal to null (Unity reports destroyed objects that
	/// way). Whenever the forced target is not the obstacle, it replays msg, whose
	/// WaitForForceTarget action holds until the player retargets it. The disabled obstacle
	/// colliders are only restored at the end.
	/// </summary>
	IEnumerator WaitForObstackleDestruction(TutorialPhase msg)
	{
		GuiTowerSelection.Instance.AllowForceTargets = true;
		while(ObstackleToKill != null)
		{
			yield return new WaitForEndOfFrame();
			if(ForceTarget.forcedTarget != ObstackleToKill)
			{
				yield return StartCoroutine(msg.Execute());
				Instance.m_IconDialog.Hide();
			}
		}
		EnableObstackles();
	}
	
	/// <summary>
	/// Searches by tag again every frame and ends once no CollectablePowerup object is left.
	/// </summary>
	IEnumerator WaitForPickCollectables()
	{
		GameObject[] collectables = GameObject.FindGameObjectsWithTag("CollectablePowerup");
		Debug.Log("waiting for colectables " + collectables.Length.ToString());
		while(collectables.Length>0)
		{
			yield return new WaitForEndOfFrame();
			collectables = GameObject.FindGameObjectsWithTag("CollectablePowerup");
		}
		yield break;
	}
	
	IEnumerator BlockCoinInputs()
	{
		PointerManager.instance.BlockInputs = true;
		yield break;
	}
	
	IEnumerator BlockCoinInputsAndWait()
	{
		yield return StartCoroutine(GuiTutorialDialog.WaitForRealSeconds(0.5f));
		PointerManager.instance.BlockInputs = true;
		yield break;
	}
	
	IEnumerator UnblockCoinInputs()
	{
		PointerManager.instance.BlockInputs = false;
		yield break;
	}
	
	/// <summary>
	/// Ends on any change in money, whether up or down, measured from the amount at the start.
	/// </summary>
	IEnumerator WaitForMoneyIncome()
	{
		int money = PlayerInterface.Instance.getMoney();
		while(PlayerInterface.Instance.getMoney()==money)
		{
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}
	
	/// <summary>
	/// Clears UpgradeFinished so an earlier upgrade cannot count. Selling is off until the upgrade
	/// completes, and afterwards both deselection and selling are allowed.
	/// </summary>
	IEnumerator WaitForTurretUpgrade()
	{
		GuiTowerSelection.Instance.UpgradeFinished = false;
		GuiTowerSelection.Instance.SetCanSell = false;
		while(!GuiTowerSelection.Instance.UpgradeFinished)
		{
			yield return new WaitForEndOfFrame();
		}
		GuiTowerSelection.Instance.CanDeselectTurrets = true;
		GuiTowerSelection.Instance.SetCanSell = true;
		yield break;
	}
	
	IEnumerator EnableSellTurrets()
	{
		GuiTowerSelection.Instance.SetCanSell = true;
		yield break;
	}
	
	IEnumerator WaitForTurretSelection()
	{
		GuiTowerSelection.Instance.CanDeselectTurrets = false;
		GuiTowerSelection.Instance.CanSelectTurrets = true;
		GuiTowerSelection.Instance.SelectedTurret = null;
		while(GuiTowerSelection.Instance.SelectedTurret == null)
		{
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}
	
	/// <summary>
	/// Place hints and dragging stay off until a buy item is selected, so the first selection has
	/// to be a tap on the icon; dragging is allowed again after that.
	/// </summary>
	IEnumerator WaitForSelectionBegin()
	{
		GuiBuyTurret.Instance.CanShowPlaces = false;
		GuiBuyTurret.Instance.DragMethodAllowed = false;
		while(GuiBuyTurret.Instance.CurrentSelectedItem == null)
		{
			yield return new WaitForEndOfFrame();
		}
		GuiBuyTurret.Instance.DragMethodAllowed = true;
		yield break;
	}
	
	/// <summary>
	/// Any selected item whose name is not StarGun_00 is cancelled at once. The check starts one
	/// frame after entry.
	/// </summary>
	IEnumerator WaitForStarGunSelection()
	{
		GuiBuyTurret.Instance.CanShowPlaces = false;
		while(true)
		{
			yield return new WaitForEndOfFrame();
			if(GuiBuyTurret.Instance.CurrentSelectedItem != null)
			{
				if(GuiBuyTurret.Instance.CurrentSelectedItem.getName() == "StarGun_00")
				{
					break;
				} else
				{
					GuiBuyTurret.Instance.CancelPlacement();
				}
			}
		}
	}
	
	/// <summary>
	/// Runs while buildingTower is set. If the player switches to another item, the placement is
	/// cancelled, the pointer is hidden and the select arrow is shown until buildingTower is chosen
	/// again. If nothing was selected when the build phase started, buildingTower is null and this
	/// ends immediately.
	/// </summary>
	IEnumerator WaitForBuild()
	{
		DisplayArrow disp = new DisplayArrow(){arrow = "TutorialArrow_Select",display = true};
		TutorialPhase waitForSelect = new TutorialPhase(){action = "WaitForSelectionBegin"};
		while(buildingTower != null)
		{
			if(GuiBuyTurret.Instance.CurrentSelectedItem != buildingTower)
			{
				m_PlacePointer.gameObject.SetActiveRecursively(false);
				GuiBuyTurret.Instance.CancelPlacement();
				while(buildingTower != GuiBuyTurret.Instance.CurrentSelectedItem)
				{
					disp.display = true;
					yield return StartCoroutine(disp.Execute());
					yield return StartCoroutine(waitForSelect.Execute());
					disp.display = false;
					yield return StartCoroutine(disp.Execute());
				}
				m_PlacePointer.gameObject.SetActiveRecursively(true);
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Each phase must finish before the next one starts; the list is read by index, so it is not
	/// copied.
	/// </summary>
	IEnumerator PlayTutorial(List<TutorialPhase> tutorial)
	{
		for(int i=0;i < tutorial.Count; i++)
		{
			yield return StartCoroutine(tutorial[i].Execute());
		}
	}
	
	/// <summary>
	/// Public one-shot message: stops time, shows a single-icon dialog, waits for the button, then
	/// hides the dialog and restarts time.
	/// </summary>
	public IEnumerator DisplayAndWait(string text,string button_text,string icon)
	{
		GuiTimeControlInterface.InterfaceInstance.StopTime();
		yield return StartCoroutine(DisplayIconDialog(text,button_text,icon,"_None_","_None_"));
		yield return StartCoroutine(WaitForDialogButton());
		Instance.m_IconDialog.Hide();
		GuiTimeControlInterface.InterfaceInstance.StartTime();
	}
	
	IEnumerator PlayTutorialSequence1()
	{
		// Waits half a second of real time before pausing; real time is used because game time may
		// already be stopped.
		yield return StartCoroutine(GuiTutorialDialog.WaitForRealSeconds(0.5f));
		PauseTime(true);
		yield return StartCoroutine(PlayTutorial(TutorialSequence1));
		PauseTime(false);
		m_IconDialog.Hide();
		CustomSequenceFinished = true;
	}
	
	IEnumerator SetForceShowRushButton()
	{
		ForceShowRushButton = true;
		yield break;
	}
	
	IEnumerator PlayTutorialSequence2()
	{
		PauseTime(true);
		yield return StartCoroutine(PlayTutorial(TutorialSequence2));
		PauseTime(false);
		m_IconDialog.Hide();
	}
	
	IEnumerator PlayTutorialSequence3()
	{
		CanSpawnZombies = false;
		PauseTime(true);
		yield return StartCoroutine(PlayTutorial(TutorialSequence3));
		PauseTime(false);
		m_IconDialog.Hide();
	}
	
	IEnumerator PlayTutorialSequence4()
	{
		PauseTime(true);
		yield return StartCoroutine(PlayTutorial(TutorialSequence4));
		PauseTime(false);
		m_IconDialog.Hide();
	}
	
	IEnumerator PlayTutorialSequence5()
	{
		PauseTime(true);
		yield return StartCoroutine(PlayTutorial(TutorialSequence5));
		PauseTime(false);
		m_IconDialog.Hide();
	}
	
	/// <summary>
	/// Built at run time because DisableObstacle is bound to ObstackleToKill when the list is made.
	/// Selling is turned off here and turned back on at the end of sequence 7.
	/// </summary>
	IEnumerator PlayTutorialSequence6()
	{
		PauseTime(true);
		GuiTowerSelection.Instance.CanSellTurrets = false;
		
		List<TutorialPhase> sequence = new List<TutorialPhase>();

		sequence.Add(new TutorialPhase(){action = "BlockTowerConstruction"});
		
		sequence.Add(new TutorialPhase(){routine = DisableObstacle(ObstackleToKill)});
		
		sequence.Add(
			new DisplayMessagePhase(){
				text = "Holy mackerel! More creatures trying for the door to the lab!",
			});
		
		// This non-blocking copy only marks cell (7,3) and leaves placement limited to it; the
		// blocking copy added later captures the Star Gun selection and waits for the build.
		BuildExactPositionPhase phase = new BuildExactPositionPhase(){pos_x=7,pos_y=3};
		phase.block = false;
		sequence.Add(phase);
		
		sequence.Add(new TutorialPhase(){action = "SmoothLookAtObstacle2"});
		
		sequence.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Select",
				display = true
			});
		
		sequence.Add(
			new DisplayMessagePhase(){
				text = "I finished building a new weapon for you. It can shoot in every direction at once! Place it at a U shaped bend in the path now!",
				button = string.Empty,
				action = string.Empty,
				icon = CustomTutorialPhase.EIcon.Stargun
			});	
		
		sequence.Add(new TutorialPhase(){action = "UnblockTowerConstruction"});
		
		sequence.Add(new TutorialPhase(){action = "WaitForStarGunSelection"});
		
		sequence.Add(new DisplayArrow(){
				arrow = "TutorialArrow_Select"
			});
		
		// With an empty action this only hides the dialog; time is resumed and then paused again
		// straight away.
		sequence.Add(new HideAndWaitPhase(){action = string.Empty});
		
		sequence.Add(new BuildExactPositionPhase(){pos_x=7,pos_y=3});
		
		sequence.Add(new TutorialPhase(){action = "SmoothZoomOut"});
		
		yield return StartCoroutine(PlayTutorial(sequence));
		
		CustomSequenceFinished = true;
		PauseTime(false);
		m_IconDialog.Hide();
	}
	
	/// <summary>
	/// Wrappers reachable by name, so a phase whose action names them calls them afresh each time,
	/// unlike a stored routine that is used up after one run. The replayed subsequence in sequence
	/// 7 relies on this.
	/// </summary>
	IEnumerator DisableObstacleToKill()
	{
		return DisableObstacle(ObstackleToKill);
	}
	
	IEnumerator EnableObstacleToKill()
	{
		return EnableObstacle(ObstackleToKill);
	}
	
	/// <summary>
	/// Teaches retargeting from the Star Gun at (7,3) to the box. If the box stops being the forced
	/// target before it is destroyed, the subsequence (collider off, reselect the tower, collider
	/// on, retarget) is replayed.
	/// </summary>
	IEnumerator PlayTutorialSequence7()
	{
		List<TutorialPhase> sequence = new List<TutorialPhase>();
		
		sequence.Add(new DisplayMessagePhase(){
				text = "There are supplies in the box behind your new Tower! To mark it as a target, first you need to select the Star Gun...",
				icon = CustomTutorialPhase.EIcon.SecondBox,
				icon2 = CustomTutorialPhase.EIcon.SecondStargun,
				button = string.Empty,
				action = string.Empty
			});	
		
		sequence.Add(new WaitForExactTurretSelectionPhase(){pos_x=7,pos_y=3});
		
		sequence.Add(new TutorialPhase(){action = "BlockTowerDeselection"});
		
		sequence.Add(new TutorialPhase(){routine = EnableObstacle(ObstackleToKill)});
		
		sequence.Add(
			new DisplayMessagePhase(){
				text = "...and tap again on the upper part of the Tower. This will switch the selection to the box!",
				icon = CustomTutorialPhase.EIcon.Box,
				button = string.Empty,
				action = "WaitForForceTarget"
			});
		
		sequence.Add(new TutorialPhase(){action = "UnblockTowerDeselection"});
		
		sequence.Add(new TutorialPhase(){action = "DeselectTower"});
		
		List<TutorialPhase> subsequence = new List<TutorialPhase>();
		
		// Hides the prompt and turns the box collider off while time briefly runs; the collider is
		// turned back on only after the tower has been selected.
		subsequence.Add(new HideAndWaitPhase(){action="DisableObstacleToKill"});		
		
		subsequence.Add(
			new DisplayMessagePhase(){
				text = "You've got to destroy the box to get to the supplies! First select the Star Gun...",
				icon = CustomTutorialPhase.EIcon.SecondBox,
				icon2 = CustomTutorialPhase.EIcon.SecondStargun,
				button = string.Empty,
				action = string.Empty
			});	
		
		// unpause lets time run again once the tower is selected, because the earlier hide phase
		// paused it.
		subsequence.Add(new WaitForExactTurretSelectionPhase(){pos_x=7,pos_y=3,unpause=true});
		
		subsequence.Add(new TutorialPhase(){action = "BlockTowerDeselection"});
		
		subsequence.Add(new TutorialPhase(){action = "EnableObstacleToKill"});
		
		subsequence.Add(
			new DisplayMessagePhase(){
				text = "...and tap again the upper part of the Tower to switch selection to the box!",
				icon = CustomTutorialPhase.EIcon.Box,
				button = string.Empty,
				action = "WaitForForceTarget"
			});
		
		subsequence.Add(new TutorialPhase(){action = "UnblockTowerDeselection"});
		
		subsequence.Add(new TutorialPhase(){action = "DeselectTower"});
		
		sequence.Add(new HideAndWaitPhase(){
				routine = WaitForObstackleDestruction(new MultiTutorialPhase(){
						subphases = subsequence.ToArray()
					})
			});
		
		yield return StartCoroutine(PlayTutorialOnPause(sequence));
		GuiTowerSelection.Instance.CanSellTurrets = true;
		CustomSequenceFinished = true;
		m_IconDialog.Hide();
	}
	
	IEnumerator PlayTutorialOnPause(List<TutorialPhase> tutorial)
	{
		PauseTime(true);
		yield return StartCoroutine(PlayTutorial(tutorial));
		PauseTime(false);
		m_IconDialog.Hide();
	}
	
	/// <summary>
	/// Dialog phase: a non-empty text is shown with up to two icons. A non-empty button enables the
	/// dialog collider and blocks turret-buy input, then the inherited action (by default waiting
	/// for the button) runs. Both flags are cleared afterwards.
	/// </summary>
	[System.Serializable]
	public class DisplayMessagePhase : TutorialPhase
	{
		public CustomTutorialPhase.EIcon icon;
		public CustomTutorialPhase.EIcon icon2;
		public string text = "TODO: fill the text!";
		public string button = "OK";
		
		public override IEnumerator Execute()
		{
			if(text != string.Empty)
			{
				Instance.m_IconDialog.transform.collider.enabled = button != string.Empty;
				GuiBuyTurret.Instance.BlockInputWhileTutorial = button != string.Empty;
				yield return Instance.StartCoroutine(Instance.DisplayIconDialog(text,button,icon.ToString(),icon2.ToString(),"_None_"));
			}
			yield return Instance.StartCoroutine(base.Execute());
			Instance.m_IconDialog.transform.collider.enabled = false;
			GuiBuyTurret.Instance.BlockInputWhileTutorial = false;
		}
	}
	
	/// <summary>
	/// Wraps its action or routine with a hidden dialog and running time, then pauses time again,
	/// so the player can play while the phase waits.
	/// </summary>
	[System.Serializable]
	public class HideAndWaitPhase : TutorialPhase
	{
		public override IEnumerator Execute()
		{
			Instance.m_IconDialog.Hide();
			Instance.PauseTime(false);
			yield return Instance.StartCoroutine(base.Execute());
			Instance.PauseTime(true);
		}
	}
	
	/// <summary>
	/// Clearing buildingTower here is what ends WaitForBuild.
	/// </summary>
	void OnTurretPlaced(GameObject instance)
	{
		buildingTower = null;
	}
	
	/// <summary>
	/// Health read in Start; OnAttackerEscape compares current health against it.
	/// </summary>
	private float originalHealth = 1;
	
	// Use this for initialization
	void Start ()
	{
		GuiBuyTurret.Instance.OnTurretPlaced += OnTurretPlaced;
		GuiBuyTurret.Instance.OnSelectItem += OnSelectTurretToBuy;
		
		// Marked finished straight away when there is no custom sequence and no coroutine name, so
		// nothing waits on a tutorial that never runs.
		CustomSequenceFinished = CustomSequence.Length == 0 && TutorialCoroutineToRun == string.Empty;
		
		// If an IntroAnim object is present, scheduled tutorials are held back until
		// OnIntroFinished.
		if(GameObject.Find("IntroAnim") == null)
		{
			RunScheduletTutorials();
		}
		
		GuiPowerupsManager.Instance.OnUsePowerup += OnUsePowerup;
		
		originalHealth = PlayerInterface.Instance.getHealth();
		PlayerInterface.Instance.AddAtackerEscapedListener(OnAttackerEscape);
	}
	
	public override void OnIntroFinished()
	{
		RunScheduletTutorials();
	}
	
	/// <summary>
	/// The named coroutine and the custom sequence are started together and may overlap.
	/// </summary>
	void RunScheduletTutorials()
	{
		if(TutorialCoroutineToRun != string.Empty)
		{
			StartCoroutine(TutorialCoroutineToRun);
		}
		if(CustomSequence.Length > 0)
		{
			StartCoroutine(PlayCustomSequence(CustomSequence));
		}
	}
	
	[System.Serializable]
	public class CustomTutorialPhase
	{
		/// <summary>
		/// Names double as sprite base names (Name + "_icon"); _None_ is 0, so a field left at its
		/// default shows nothing.
		/// </summary>
		public enum EIcon
		{
			_None_=0,
			Machinegun=1,
			Mine,
			Ricochet,
			SnareTrap,
			Stargun,
			Laser,
			Tesla,
			Nuke,
			Airstrike,
			Freezer,
			Cannon,
			Turret,
			Upgrade,
			Hammer,
			Farm,
			UpgradeButton,
			Bird,
			Box,
			Sunflower,
			Sign,
			Star,
			Freeze,
			Electro,
			Heroism,
			SlowAll,
			SecondStargun,
			SecondBox,
			Teleport,
		}
		
		/// <summary>
		/// Each name besides WaitForDialogButton is started by name as a coroutine on the manager,
		/// so it must match a method there.
		/// </summary>
		public enum EAction
		{
			WaitForDialogButton,
			WaitForBuild,
		}
		public string TextToDisplay;
		public string ButtonText = "OK";
		public float ommitProbability;
		public EIcon IconToDisplay;
		public EIcon IconToDisplay2;
		public EIcon IconToDisplay3;
		public EAction ActionToMake;
		
		[System.NonSerialized]
		public bool suppressLooseSequence;
		
		/// <summary>
		/// Repeats may be skipped. The first run with a non-zero ommitProbability stores "Hint." +
		/// text in session data and always shows. Later runs skip with that probability, so 0.7
		/// skips about 70% of repeats. A probability of 0 stores nothing and always shows.
		/// </summary>
		public virtual IEnumerator Execute()
		{
			object storedValue;
			
			if((storedValue = SessionManagerInterface.GetData("Hint." + TextToDisplay,null)) != null)
			{
				if(Random.value < ommitProbability) yield break;
			}
			else if(ommitProbability != 0)
			{
				SessionManagerInterface.StoreData("Hint." + TextToDisplay,true);
			}
			
			// Empties CustomSequenceLooseAny so that a later loss with no more specific sequence
			// plays nothing.
			if(suppressLooseSequence)
			{
				GuiTutorialManager.Instance.CustomSequenceLooseAny = new CustomTutorialPhase[0];
			}
			
			Instance.m_IconDialog.transform.collider.enabled = ActionToMake == EAction.WaitForDialogButton;
			GuiBuyTurret.Instance.BlockInputWhileTutorial = ActionToMake == EAction.WaitForDialogButton;
			
			if(IconToDisplay != EIcon._None_ || IconToDisplay2 != EIcon._None_ || IconToDisplay3 != EIcon._None_)
			{
				// For WaitForDialogButton the button text is ButtonText, or "OK" when that is
				// empty; any other action gets no button and is waited on by name instead.
				yield return Instance.StartCoroutine(Instance.DisplayIconDialog(TextToDisplay,ActionToMake==EAction.WaitForDialogButton?(ButtonText==string.Empty?"OK":ButtonText):string.Empty,IconToDisplay.ToString(),IconToDisplay2.ToString(),IconToDisplay3.ToString()));
				if(ActionToMake==EAction.WaitForDialogButton)
					yield return Instance.StartCoroutine("WaitForDialogButton");
				else
					yield return Instance.StartCoroutine(ActionToMake.ToString());
			}
			else
			{
				yield return Instance.StartCoroutine(Instance.DisplayDialog(TextToDisplay,ActionToMake==EAction.WaitForDialogButton?(ButtonText==string.Empty?"OK":ButtonText):string.Empty));
				if(ActionToMake==EAction.WaitForDialogButton)
					yield return Instance.StartCoroutine("WaitForDialogButton");
				else
					yield return Instance.StartCoroutine(ActionToMake.ToString());
			}

			Instance.m_IconDialog.transform.collider.enabled = false;
			GuiBuyTurret.Instance.BlockInputWhileTutorial = false;
		}
	}
	
	/// <summary>
	/// Sets the tutorial cell on GuiBuyTurret and puts the place pointer there at height 0.1. When
	/// block is set it captures the selected item, waits for it to be built, then hides the pointer
	/// and resets the cell to -1,-1. Without block the limit and pointer stay in place.
	/// </summary>
	[System.Serializable]
	public class BuildExactPositionPhase : TutorialPhase
	{
		public int pos_x;
		public int pos_y;
		public bool block = true;
		
		public override IEnumerator Execute()
		{
			GuiBuyTurret.Instance.HidePlaces();
			GuiBuyTurret.Instance.CanShowPlaces = false;
			GuiBuyTurret.Instance.TutorialPlaceX = pos_x;
			GuiBuyTurret.Instance.TutorialPlaceY = pos_y;
			Vector3 pos = Grid.instance.toWorldPos(pos_x,pos_y);
			pos.y = 0.1f;
			if(Instance.m_PlacePointer == null)
			{
				Instance.m_PlacePointer = Instantiate(Instance.PlacePointerPrefab) as Transform;
			}
			Instance.m_PlacePointer.gameObject.SetActiveRecursively(true);
			Instance.m_PlacePointer.transform.position = pos;
			if(block)
			{
				Instance.buildingTower = GuiBuyTurret.Instance.CurrentSelectedItem;
				yield return Instance.StartCoroutine(Instance.WaitForBuild());
				if(Instance.m_PlacePointer != null)
				{
					Instance.m_PlacePointer.gameObject.SetActiveRecursively(false);
				}
				GuiBuyTurret.Instance.CanShowPlaces = true;
				GuiBuyTurret.Instance.TutorialPlaceX = -1;
				GuiBuyTurret.Instance.TutorialPlaceY = -1;
			}
		}
	}
	
	/// <summary>
	/// Shows or hides every TutorialArrows entry whose name matches. Screens narrower than 1024
	/// pixels use the "_iPhones" variant, so a width of 960 turns TutorialArrow_Rush into
	/// TutorialArrow_Rush_iPhones. When target is set, GameObject.Find must find it.
	/// </summary>
	[System.Serializable]
	public class DisplayArrow : TutorialPhase
	{
		public string arrow;
		public bool display;
		public string target;
		
		public override IEnumerator Execute()
		{
			string arrow_name = Screen.width < 1024? arrow + "_iPhones" : arrow; 
			
			foreach (TutorialArrow a in Instance.TutorialArrows)
			{
				if(a.name == arrow_name)
				{
					if(display)
					{
						if(target != null)
						{
							a.target = GameObject.Find(target).transform;
						}
						a.Activate();
						a.enabled = true;
					}
					else
					{
						a.HideMe();
					}
				}
			}
			yield break;
		}
	}
	
	/// <summary>
	/// Runs its subphases in order each time it executes; used as the replayed prompt in
	/// WaitForObstackleDestruction.
	/// </summary>
	private class MultiTutorialPhase : TutorialPhase
	{
		public TutorialPhase[] subphases;
		
		public override IEnumerator Execute()
		{
			foreach (TutorialPhase phase in subphases)
			{
				yield return Instance.StartCoroutine(phase.Execute());
			}
		}
	}
	
	/// <summary>
	/// Expects a StoreItem-bearing object in the grid cell. The pointer is placed 1.5 above it (0.1
	/// + 1.4) and the selection is cleared, so only a fresh selection of that exact item ends the
	/// wait.
	/// </summary>
	public class WaitForExactTurretSelectionPhase : TutorialPhase
	{
		public int pos_x;
		public int pos_y;
		public bool unpause;
		
		public override IEnumerator Execute()
		{
			Vector3 pos = Grid.instance.toWorldPos(pos_x,pos_y);
			Transform obj = Grid.instance.getObjectFromGrid(pos_x,pos_y); 
			StoreItem item = obj.GetComponent<StoreItem>();
			pos.y = 0.1f;
			if(Instance.m_Pointer == null)
			{
				Instance.m_Pointer = Instantiate(Instance.PointerPrefab) as Transform;
			}
			Instance.m_Pointer.gameObject.SetActiveRecursively(true);
			pos.y += 1.4f;
			Instance.m_Pointer.transform.position = pos;
			GuiTowerSelection.Instance.SelectedTurret = null;
			while(GuiTowerSelection.Instance.SelectedTurret != item)
			{
				yield return new WaitForEndOfFrame();
			}
			Instance.m_Pointer.gameObject.SetActiveRecursively(false);
			if(unpause) Instance.PauseTime(false);
		}
	}
	
	/// <summary>
	/// Inspector sequences: CustomSequence runs at start, the Win/Loose sets after the game ends,
	/// and each set may be empty.
	/// </summary>
	public CustomTutorialPhase[] CustomSequence;
	public CustomTutorialPhase[] CustomSequenceWinAny;
	public CustomTutorialPhase[] CustomSequenceWin3;
	public CustomTutorialPhase[] CustomSequenceWin2;
	public CustomTutorialPhase[] CustomSequenceWin1;
	public CustomTutorialPhase[] CustomSequenceWin0;
	public CustomTutorialPhase[] CustomSequenceLooseAny;
	public CustomTutorialPhase[] CustomSequenceLooseDeath;
	public CustomTutorialPhase[] CustomSequenceLooseOther;
	
	public WaveCustomSequence[] CustomSequenceWaves;
	
	/// <summary>
	/// Waits one frame before pausing, plays each phase, then resumes time, hides the dialog and
	/// marks the custom sequence finished.
	/// </summary>
	IEnumerator PlayCustomSequence(CustomTutorialPhase[] sequence)
	{
		yield return new WaitForEndOfFrame();
		PauseTime(true);
		foreach (CustomTutorialPhase ctp in sequence)
		{
			yield return StartCoroutine(ctp.Execute());
		}
		PauseTime(false);
		if(m_IconDialog != null)
		{
			m_IconDialog.Hide();
		}
		m_IconDialog.Hide();
		CustomSequenceFinished = true;
	}
	
	/// <summary>
	/// Picks the win sequence for the star count and falls back to WinAny when it is empty or the
	/// count is outside 0 to 3; for example 2 stars with an empty Win2 plays WinAny. Losses prefer
	/// Death or Other and fall back to LooseAny. Anything played is followed by one real second of
	/// waiting.
	/// </summary>
	public override IEnumerator OnGameFinishedActions(bool win, int stars_count, bool killed)
	{
		CustomTutorialPhase[] sequence;
		
		if(win)
		{
			switch(stars_count)
			{
			case 0:
				sequence = CustomSequenceWin0;
				break;
			case 1:
				sequence = CustomSequenceWin1;
				break;
			case 2:
				sequence = CustomSequenceWin2;
				break;
			case 3:
				sequence = CustomSequenceWin3;
				break;
			default:
				sequence = CustomSequenceWinAny;
				break;
				
			}
			if(sequence.Length <= 0)
			{
				sequence = CustomSequenceWinAny;
			}
		}
		else if(killed)
		{
			if(CustomSequenceLooseDeath.Length > 0)
			{
				sequence = CustomSequenceLooseDeath;
			}
			else
			{
				sequence = CustomSequenceLooseAny;
			}
		}
		else if(CustomSequenceLooseOther.Length > 0)
		{
			sequence = CustomSequenceLooseOther;
		}
		else
		{
			sequence = CustomSequenceLooseAny;
		}
		if(sequence.Length > 0)
		{
			yield return StartCoroutine(PlayCustomSequence(sequence));
			yield return StartCoroutine(GuiTutorialDialog.WaitForRealSeconds(1));
		}
	}
	
	public CustomTutorialPhase electroPowerHint;
	public CustomTutorialPhase freezePowerHint;
	public CustomTutorialPhase heroPowerHint;
	public CustomTutorialPhase slowPowerHint;
	public CustomTutorialPhase teleportPowerHint;
	
	/// <summary>
	/// A PlayerPrefs flag per powerup name shows its hint once per device. The flag is set before
	/// the lookup, so names without a hint are marked too.
	/// </summary>
	void OnUsePowerup(string powerup)
	{
		if(PlayerPrefs.GetInt(powerup + "Explained",0)==1)
		{
			return;
		}
		PlayerPrefs.SetInt(powerup + "Explained",1);
		CustomTutorialPhase hint = null;
		switch(powerup)
		{
		case "Electrocute":
			hint = electroPowerHint;
			break;
			
		case "Freeze":
			hint = freezePowerHint;
			break;
			
		case "Heroism":
			hint = heroPowerHint;
			break;
			
		case "SlowAll":
			hint = slowPowerHint;
			break;
			
		case "Teleport":
			hint = teleportPowerHint;
			break;
			
		default:
			break;
		}
		if(hint == null)
			return;

		StartCoroutine(PlayCustomSequence(new CustomTutorialPhase[]{hint}));
	}
												  
	public CustomTutorialPhase attackerEscape;
	
	bool escapeHintShown = false;
	
	/// <summary>
	/// Shown at most once per manager, only when hint text exists and health is above 0 but no more
	/// than half the start value: from 20, health 10 gives 0.5 and shows; health 11 gives 0.55 and
	/// does not.
	/// </summary>
	void OnAttackerEscape()
	{
		if(escapeHintShown)
		{
			return;
		}
		if(attackerEscape.TextToDisplay == string.Empty)
		{
			return;
		}
		if(PlayerInterface.Instance.getHealth()<=0)
		{
			return;
		}
		if(PlayerInterface.Instance.getHealth()/originalHealth > 0.5f)
		{
			return;
		}
		// Marks the phase so that, when it runs, the generic losing sequence is emptied.
		attackerEscape.suppressLooseSequence = true;
		StartCoroutine(PlayCustomSequence(new CustomTutorialPhase[]{attackerEscape}));
		escapeHintShown = true;
	}
	
	[System.Serializable]
	public class WaveCustomSequence
	{
		public int wave_number;
		public CustomTutorialPhase[] custom_sequence;
	}
	
	private static Dictionary<string,int> hr = null;
	/// <summary>
	/// Shows a buy item's hint once per session, keyed by "GunHint." + item name. The icon name
	/// drops trailing '_' and '0' characters, then a trailing "Gun", so Cannon_00 becomes Cannon.
	/// Enum.Parse throws when the result names no EIcon.
	/// </summary>
	void OnSelectTurretToBuy(StoreItem obj)
	{
		if(obj.hint == string.Empty)
		{
			return;
		}
		if(SessionManagerInterface.singleton == null)
		{
			return;
		}
		if(SessionManagerInterface.GetData("GunHint." + obj.getName(),null) != null)
		{
			return;
		}
		SessionManagerInterface.StoreData("GunHint." + obj.getName(),1);
		
		string IconName = obj.getName();
		IconName = IconName.TrimEnd("_0".ToCharArray());
		if(IconName.EndsWith("Gun"))
		{
			IconName = IconName.Substring(0,IconName.Length-3);
		}
		
		CustomTutorialPhase phase = new CustomTutorialPhase()
		{
			TextToDisplay = obj.hint,
			IconToDisplay = (CustomTutorialPhase.EIcon)System.Enum.Parse(typeof(CustomTutorialPhase.EIcon),IconName)
		};
		
		StartCoroutine(PlayCustomSequence(new CustomTutorialPhase[]{phase}));
	}
}
