/*
 * Runs the level's attacker waves: a coroutine plays the fixed waves, then the waves of an
 * optional generator. For each wave it waits until the tutorial allows spawning and pauses time if
 * set. It then shows a countdown with a rush button, runs the wave's own coroutine and waits until
 * no attackers remain. currentWave is shared by the skip check in execute, the wave label and
 * waveFinished, which advances it. spawn places attackers at tagged start points, and countdown is
 * shared between the countdown coroutines and SkipCountdown, which turns the remaining seconds
 * into reward drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AttackerSpawner : MonoBehaviour
{
	public bool autoPause = true;
	/// <summary>
	/// Countdown seconds before the first fixed wave; every later wave uses waveDelay, and a Wave's
	/// additionalWaveDelay is added to either.
	/// </summary>
	public int hardcodedWaveDelay = 4;
	public int waveDelay = 5;
	/// <summary>
	/// When true, waitForWaveFinished holds the next wave until no object tagged Attacker is left.
	/// </summary>
	public bool waitForWaveKilled = true;

	public AudioClip flyingSfx;

	public float gap = 0.8f;
	
	public bool changeZombieMaterialToElectric;

	public Wave[] fixedWaves = new Wave[0];

	/// <summary>
	/// Seconds left before the current wave spawns: set in execute, recomputed each frame by
	/// waveCountdown, and drained below zero by SkipCountdown.
	/// </summary>
	private int countdown = -1;
	/// <summary>
	/// Set by KillWave and cleared by waitForWaveFinished; while set, spawn gives each new attacker
	/// an infinite pierce hit.
	/// </summary>
	bool killWave;

	public float obstackleHealthMultiplier = 1.0f;

	public bool rushSoundAllowed;
	public AudioClip rushButtonSound;
	public AudioClip rushButtonDropMoneySound;
	/// <summary>
	/// Started by waveCountdown when the rush button shows; OnTimeStart and OnTimeStop resume and
	/// pause it, and SkipCountdown stops and drops it.
	/// </summary>
	private AudioSource rushButtonSource;
	
	public WaveGenerator waveGenerator;

	public bool randomEntries;
	
	/// <summary>
	/// Advanced on each getSpawnPoint call so start points are used in turn; with randomEntries it
	/// is first replaced by a random index.
	/// </summary>
	int counter;
	
	bool isSpawning; 

	public virtual void OnTimeStart ()
	{
		// rushSoundAllowed is true only from showing the rush button until the countdown ends or
		// is skipped.
		if (rushButtonSource != null && rushSoundAllowed)
			rushButtonSource.Play ();
	}

	public virtual void OnTimeStop ()
	{
		if (rushButtonSource != null)
			rushButtonSource.Pause ();
	}

	public virtual void Start ()
	{
		GuiTimeControlInterface.InterfaceInstance.OnTimeStart += OnTimeStart;
		GuiTimeControlInterface.InterfaceInstance.OnTimeStop += OnTimeStop;

		// A fixed seed in debug builds makes random choices such as random entries repeat between
		// runs.
		if (Debug.isDebugBuild)
			UnityEngine.Random.seed = 1;
		
		if (obstackleHealthMultiplier != 1.0f)
			Debug.LogWarning ("Obstackle Helath Multiplier is not 1.0");

		if (waveGenerator)
			waveGenerator.spawner = this;

		var gate = GameObject.FindGameObjectWithTag ("Gate");

		DamageReceiver tempGate = null;

		if (gate)
			tempGate = gate.GetComponent<DamageReceiver> ();

		// Starts the whole wave sequence; see execute().
		SmartCoroutine.Execute(this, execute());	
		showHint();
		

		// Empties the rush progress bar until waveCountdown starts filling it.
		var progressBar = countdownDisplay.Find("Rush/Progress");
		progressBar.renderer.material.SetFloat("_Cutoff", 0);
	}
	
	public virtual WayPoint getSpawnPoint (int layer)
	{
		GameObject[] startPoints = null;
		if (layer == LayerMask.NameToLayer ("Airborne"))
			startPoints = GameObject.FindGameObjectsWithTag ("StartFlying");
		else
			startPoints = GameObject.FindGameObjectsWithTag ("StartGround");
		
		if (startPoints.Length == 0)
			return null;
		
		if (randomEntries)
			counter = UnityEngine.Random.Range (0, startPoints.Length);

		// Example: with three points and counter 4, index 4 % 3 = 1 is used and counter becomes 5.
		return startPoints[(counter++) % startPoints.Length].GetComponent<WayPoint> ();
	}
	
	[ContextMenu ("Create Finite Generator")]
	public virtual void CreateFiniteGenerator ()
	{
		// Replaces any existing generator; the context menu runs this in the editor, where the old
		// one is destroyed at once.
		if (waveGenerator)
			GameObject.DestroyImmediate (waveGenerator);
		
		waveGenerator = ScriptableObject.CreateInstance (typeof(FiniteGenerator)) as WaveGenerator;
		waveGenerator.spawner = this;
	}
	
	public virtual bool IsSpawning ()
	{
		return isSpawning;
	}
	
	public int currentWave = 1;
	
	public virtual IEnumerator execute (IEnumerable generator, bool first)
	{
		// The generator's waves are numbered on from the fixed waves.
		int i = first ? 1 : fixedWaves.Length + 1;
		
		// Each wave is itself an IEnumerable that SmartCoroutine runs as a coroutine further down.
		foreach (IEnumerable wave in generator) {

			//Skip waves that are already played
			if (i++ < currentWave)
				continue;

			//Break wave generation if gate is destroyed
			if (GameObject.FindWithTag ("Gate") == null)
				break;

			// Holds the announcement until the tutorial allows spawning.
			yield return StartCoroutine(waitForCondition());
			
			waveStarted ();

			//Pause progress if this setting is set
			if (autoPause)
				GuiTimeControlInterface.InterfaceInstance.StopTime ();
			
			if (first)
				countdown = hardcodedWaveDelay;
			else
				countdown = waveDelay;

			// add delay to a custom wave
			var fixedWave = wave as Wave;
			// The sum is truncated to whole seconds, so 5 plus 2.5 gives 7.
			if (fixedWave != null)
					countdown = (int) (countdown + fixedWave.additionalWaveDelay);

			// Only the first fixed wave gets the first-wave banner; every later wave gets the rush
			// countdown.
			if (first) {
				first = false;
				yield return StartCoroutine(firstWaveCountdown());
			} else {
				first = false;
				yield return StartCoroutine(waveCountdown());
			}
			
			// Checked again because spawning can be blocked while the countdown runs.
			yield return StartCoroutine(waitForCondition());

			isSpawning = true;
			yield return SmartCoroutine.Execute(this, wave);
			isSpawning = false;
						
			// Waits for the wave to be cleared and undoes the KillWave speed-up before the next
			// wave.
			yield return StartCoroutine (waitForWaveFinished());
						
			// A dead player ends the loop without waveFinished, so the wave is not counted.
			if (Player.instance.health <= 0)
				break;
			
			waveFinished();
		}
	}
	
	/// <summary>
	/// With 10 waves, wave 3 reads "Wave 3/10" and wave 10 "Final Wave"; a single-wave level gets
	/// the crowd text, and an endless generator (count 0) shows only the number.
	/// </summary>
	public virtual string GetWaveCounter ()
	{
		string txt = null;

		int waveCount = getWaveCount();
		
		if (currentWave == waveCount) {

			if (waveCount == 1)
				txt = "Lots of\nZombies!";
			else
				txt = "Final Wave";
			
		} else if (waveCount > 0)
			txt = string.Format ("Wave {0}/{1}", currentWave, waveCount);
		else
			txt = string.Format ("Wave {0}", currentWave);
		
		return txt;
	}
	
	SpriteText waveDisplay;
	
	public virtual void updateWaveDisplay (int wave)
	{
		string txt = GetWaveCounter ();
		
		if (!waveDisplay)
			waveDisplay = GameObject.FindWithTag ("GuiCamera").transform.Find ("TopEdge/WaveLabel/WaveCounter").GetComponent<SpriteText> ();
		
		waveDisplay.Text = txt;
	}

	public virtual void updateTimeDisplay ()
	{
		if (!waveDisplay)
			waveDisplay = GameObject.FindWithTag ("GuiCamera").transform.Find ("TopEdge/WaveLabel/WaveCounter").GetComponent<SpriteText> ();
		
		// Shows elapsed level time as minutes:seconds, so 125.7 seconds gives "2:05".
		TimeSpan t = TimeSpan.FromSeconds (Time.timeSinceLevelLoad);
		waveDisplay.Text = ((int) t.TotalMinutes).ToString () + ":" + t.Seconds.ToString ("00");
	}
	
	Transform countdownDisplay;

	public GameObject rushReward;
	
	/// <summary>
	/// Invoked by name from the rush button wired in waveCountdown. It drops one rushReward per
	/// remaining second at a point 70% along the camera ray from the countdown label to the ground
	/// plane through the origin.
	/// </summary>
	public virtual void SkipCountdown ()
	{
		var count = countdownDisplay.GetComponent<SpriteText> ();

		var zero = count.RenderCamera.WorldToViewportPoint (countdownDisplay.transform.position);
		var ray = Camera.main.ViewportPointToRay (zero);
		float distance;
		new Plane (Vector3.up, Vector3.zero).Raycast (ray, out distance);

		var pos = ray.GetPoint (distance * 0.7f);

		if (countdown > 0 && rushButtonDropMoneySound != null)
			AudioManager.PlayClipAtPoint(rushButtonDropMoneySound, transform.position);

		// Post-decrement: a countdown of 3 spawns three rewards and leaves -1, which ends the
		// countdown loop in waveCountdown.
		while (countdown-- > 0) {
			Recycling.Instantiate (rushReward, pos, rushReward.transform.rotation);
		}
		
		// Clearing rushSoundAllowed keeps OnTimeStart from restarting the sound.
		if (rushButtonSource != null)
		{
			rushButtonSource.Stop();
			rushButtonSource = null;
			rushSoundAllowed = false;
		}
		
		GuiButTurretInterface.InterfaceInstance.OnRushButton();
		
		Debug.Log("Wave rushed");
		
		EventSource.FireOnRush ();
	}

	/// <summary>
	/// Hides the countdown, wave label and banner, then waits for the game to run. It shows the
	/// FirstWave banner for countdown minus 0.4 seconds and hides it over the last 0.4 seconds
	/// while the wave counter appears; a delay of 4 gives 3.6 plus 0.4.
	/// </summary>
	public virtual IEnumerator firstWaveCountdown ()
	{
		updateWaveDisplay (currentWave);

		if (!countdownDisplay)
			countdownDisplay = GameObject.FindWithTag ("GuiCamera").transform.Find ("TopEdge/Countdown");

		var rush = countdownDisplay.gameObject;

		rush.SetActiveRecursively (false);
		
		waveDisplay.gameObject.SetActiveRecursively (false);
		
		var firstWaveText = GameObject.FindWithTag ("GuiCamera").transform.Find ("TopEdge/WaveLabel/FirstWave");
		
		firstWaveText.gameObject.SetActiveRecursively (false);
		
		// Waits while time is stopped or the tutorial's custom sequence is unfinished, unless the
		// tutorial forces the rush button.
		while ((Time.timeScale == 0 || !GuiTutorialManagerInterface.InterfaceInstance.CustomSequenceFinished) && !GuiTutorialManagerInterface.InterfaceInstance.ForceShowRushButton)
			yield return 0;
		
		// Waits while this component is disabled.
		while (!enabled)
			yield return 0;
		
		firstWaveText.gameObject.SetActiveRecursively (true);		
		
		var anim = firstWaveText.GetComponent<RealTimeAnimation> ();
		
		anim.RestartAnimations ();
		
		firstWaveText.animation.Play ("FirstWaveShowAnim");

		firstWaveText.animation.PlayQueued ("FirstWaveLoopAnim");
		
		if (firstWaveSound != null)
			AudioManager.PlayClipAtPoint(firstWaveSound, Player.instance.transform.position);
		
		yield return new WaitForSeconds (countdown - 0.4f); //poor man solution, since wave change is not accounting for anim length, just duration

		firstWaveText.animation.Stop ();
		firstWaveText.animation.Play ("FirstWaveHideAnim");
		
		waveDisplay.gameObject.SetActiveRecursively (true);
		waveDisplay.animation.Play ("WaveCounterShowAnim");
		
		if (wavesSound != null)
			AudioManager.PlayClipAtPoint(wavesSound, Player.instance.transform.position);
		
		yield return new WaitForSeconds (0.4f);

		firstWaveText.gameObject.SetActiveRecursively (false);
	}
	
	/// <summary>
	/// The rush button is shown only when countdown is positive and the player is alive; otherwise
	/// the method just hides it.
	/// </summary>
	public virtual IEnumerator waveCountdown ()
	{
		var firstWaveText = GameObject.FindWithTag ("GuiCamera").transform.Find ("TopEdge/WaveLabel/FirstWave");
		
		firstWaveText.gameObject.SetActiveRecursively (false);
		
		updateWaveDisplay (currentWave);
		
		var rush = countdownDisplay.gameObject;
		
	if (countdown > 0 && Player.instance && Player.instance.health > 0)
	 {
		
		var progressBar = countdownDisplay.Find("Rush/Progress");
		
		rush.SetActiveRecursively(false);
		
		while ((Time.timeScale == 0 || !GuiTutorialManagerInterface.InterfaceInstance.CustomSequenceFinished) && !GuiTutorialManagerInterface.InterfaceInstance.ForceShowRushButton)
			yield return 0;

		rush.SetActiveRecursively(true);
		
		// Starts at 0.011, the same floor the progress clamp keeps below.
		progressBar.renderer.material.SetFloat("_Cutoff", 0.011f);
			
		// Takes the first UIButton under the countdown's parent, inactive ones included, as the
		// rush button.
		var rushButtonObject = countdownDisplay.transform.parent.GetComponentsInChildren<UIButton>(true)[0];
		
		var anim = rushButtonObject.transform.GetComponent<RealTimeAnimation>();
		
		rushButtonObject.animation.Stop();
		anim.RestartAnimations();
		
		
		rushButtonObject.animation.Play("RushButtonShowAnim");
		
		rushSoundAllowed = true;
		rushButtonSource = AudioManager.PlayClipAtPoint(rushButtonSound, Player.instance.transform.position);
		
		// If the game is paused now, the sound waits for OnTimeStart.
		if (Time.timeScale == 0)
			rushButtonSource.Pause();
		
		// Wires the button to SkipCountdown by method name.
		rushButtonObject.scriptWithMethodToInvoke = this;
		rushButtonObject.methodToInvoke = "SkipCountdown";
		
		yield return StartCoroutine(SmartCoroutine.WaitForRealSeconds(0.2f));
		
		while (!enabled)
			yield return 0;

		
		var count = (float) countdown;
		// Time.time does not advance while timeScale is 0, so the countdown stands still during a
		// pause.
		var finishTime = Time.time + count;
		
		while(countdown > 0)
		{
			
			var isZeroScale = (Time.timeScale == 0);
			
			if (!isZeroScale)
			{
				// Example: countdown 5 started at Time.time 10; at 12, progress is 1 - 3/5 = 0.4
				// and countdown becomes ceil(3) = 3.
				var progress = Mathf.Clamp01(1.0f - (finishTime - Time.time) / count);
			
				progressBar.renderer.material.SetFloat("_Cutoff", Mathf.Clamp(progress, 0.011f, 1.0f));
			}

			countdown = Mathf.CeilToInt(finishTime - Time.time);
			
			yield return 0;
		}

		rushButtonObject.animation.Play("RushButtonHideAnim");
		// Advances the hide animation by real time so it finishes even while the game is paused.
		StartCoroutine(playRushButtonHideAnim(rushButtonObject));
		
		if (wavesSound != null)
			AudioManager.PlayClipAtPoint(wavesSound, Player.instance.transform.position);
		yield return StartCoroutine(SmartCoroutine.WaitForRealSeconds(0.2f));
		
	}
	
	// Reached after the countdown ends or is skipped, and when no countdown was shown.
	rush.SetActiveRecursively(false);
	
	rushSoundAllowed = false;
}

	private IEnumerator playRushButtonHideAnim (UIButton rushButtonObject)
	{
		var state = rushButtonObject.animation["RushButtonHideAnim"];
		var rt = Time.realtimeSinceStartup;
		while(state.time < state.length)
		{
			state.time = Time.realtimeSinceStartup - rt;
			yield return 0;
		}
	}

	/// <summary>
	/// Fixed waves run first, then generator waves numbered after them. It then polls every 0.3
	/// seconds until no attackers remain before finishing the game, and quits first when no
	/// SessionManager exists.
	/// </summary>
	public virtual IEnumerator execute ()
	{
		yield return StartCoroutine(execute(fixedWaves, true));
		if (waveGenerator)
			yield return StartCoroutine(execute(waveGenerator, false));
		
		while (GameObject.FindWithTag ("Attacker"))
			yield return new WaitForSeconds (0.3f);
		
		if (!SessionManager.instance)
			Application.Quit ();
		
		GameFinished ();
	}
	
	public virtual void GameFinished ()
	{
		GameControl.instance.GameFinished ();
	}
	
	public virtual IEnumerator waitForCondition ()
	{
		// Without a tutorial manager nothing blocks spawning.
		if (GuiTutorialManagerInterface.InterfaceInstance != null)
			while(!GuiTutorialManagerInterface.InterfaceInstance.CanSpawnZombies)
			yield return new WaitForSeconds(0.1f);
	}

	public virtual IEnumerator waitForWaveFinished ()
	{
		while (waitForWaveKilled && GameObject.FindWithTag ("Attacker"))
			yield return new WaitForSeconds (0.3f);
		
		// Resets the speed only if it is still the 10 set by KillWave.
		if (killWave && Time.timeScale == 10.0f)
			Time.timeScale = 1.0f;
		
		killWave = false;
	}
	
	/// <summary>
	/// Set in Awake, so the last spawner to wake is the one referenced.
	/// </summary>
	[NonSerialized]
	public static AttackerSpawner instance;
	
	public AudioClip firstWaveSound;

	public AudioClip wavesSound;
	
	public virtual void waveFinished ()
	{
		if (GuiTutorialManagerInterface.InterfaceInstance != null)
			GuiTutorialManagerInterface.InterfaceInstance.OnWaveEnded (currentWave);
		
		Player.instance.UpdateSurvivedWave ();

		var w = getWaveCount ();
		// With 5 waves, finishing wave 5 makes currentWave 6 and later calls leave it there; an
		// endless level (w <= 0) always increments.
		if (w <= 0 || currentWave <= w)
			currentWave++;

		GC.Collect ();
		
		// Listeners get the number of the wave that just ended.
		if (OnWaveFinished != null)
			OnWaveFinished (currentWave - 1);
	}
	
	/// <summary>
	/// Example: 10 waves at currentWave 3 leaves 7; an endless level returns int.MaxValue.
	/// </summary>
	public virtual int RemainingWaves ()
	{
		int waveCount = getWaveCount();
		
		if (waveCount > 0)
			return waveCount - currentWave;
		else
			return int.MaxValue;
	}

	public virtual void waveStarted ()
	{
		if (OnWaveStarted != null)
			OnWaveStarted (currentWave);
	}
	
	/// <summary>
	/// Fixed waves plus the generator's Count when it is an ICollection; a Count of 0 or less marks
	/// the level endless and makes the total 0. Example: 3 fixed waves and a generator of 7 give
	/// 10.
	/// </summary>
	public virtual int getWaveCount ()
	{
		int counter = fixedWaves.Length;

		var c = (waveGenerator as System.Collections.ICollection);

		if (c != null)
		{
			if (c.Count > 0)
				counter += c.Count;
			else
				counter = 0;
		}

		return counter;
	}

	public virtual bool isInfinite ()
	{
		var c = (waveGenerator as System.Collections.ICollection);
		return c != null && c.Count <= 0;
	}

	public virtual void showHint ()
	{

	}

	private Action<Movement> instantiateDelegate;

	private int attackerCounter;

	/// <summary>
	/// Returns null without a start point. With instantiateDelegate set it hands the prefab over
	/// and returns the prefab's own object; otherwise it instantiates at the start point, starts
	/// the path there and appends a running number to the name.
	/// </summary>
	public virtual GameObject spawn (Movement prefab, WayPoint pathStart)
	{
		if (!pathStart)
			return null;

		if (instantiateDelegate != null)
		{
			instantiateDelegate(prefab);
			return prefab.gameObject;
		}

		var movement = Recycling.Instantiate(prefab, pathStart.transform.position, Quaternion.identity) as Movement;
		movement.lastPoint = pathStart;
		movement.gameObject.name = movement.gameObject.name + (attackerCounter++);

		if (changeZombieMaterialToElectric)
		{
			var effects = movement.GetComponent<DamageReceiver>();
			effects.SetDefaultMaterial(effects.hitMaterialElectric);
		}

		// Attackers spawned while a wave is being killed die at once.
		if (killWave)
			movement.SendMessage("applyPierce", new DamageInfo(float.PositiveInfinity));

		return movement.gameObject;
	}
	
	public virtual GameObject spawn (Movement prefab)
	{
		return spawn (prefab, getSpawnPoint (prefab.gameObject.layer));
	}
	
	private Action<int> OnWaveFinished = null;
	private Action<int> OnWaveStarted = null;

	public virtual void AddWaveFinishedListener (Action<int> @delegate)
	{
		// Combine and Remove treat a null delegate as empty, and removing the last listener gives
		// null, hence the null checks before invoking.
		OnWaveFinished = (Delegate.Combine (OnWaveFinished, @delegate) as Action<int>);
	}

	public virtual void RemoveWaveFinishedListener (Action<int> @delegate)
	{
		OnWaveFinished = (Delegate.Remove (OnWaveFinished, @delegate) as Action<int>);
	}

	public virtual void AddWaveStartedListener (Action<int> @delegate)
	{
		OnWaveStarted = (Delegate.Combine (OnWaveStarted, @delegate) as Action<int>);
	}

	public virtual void RemoveWaveStartedListener (Action<int> @delegate)
	{
		OnWaveStarted = (Delegate.Remove (OnWaveStarted, @delegate) as Action<int>);
	}

	/// <summary>
	/// Sends an infinite pierce hit to every Attacker and runs time ten times faster until
	/// waitForWaveFinished restores it.
	/// </summary>
	public virtual void KillWave ()
	{
		var attackers = GameObject.FindGameObjectsWithTag("Attacker");
		for (int i = 0, e = attackers.Length; i < e; i++)
		{
			attackers[i].SendMessage("applyPierce", new DamageInfo(float.PositiveInfinity));
		}

		Time.timeScale = 10.0f;

		killWave = true;
	}

	/// <summary>
	/// Hides the countdown, banner and wave counter before the first wave and caches the objects
	/// later methods use. It sets the static instance, clears finish listeners and precaches three
	/// reward copies when rushReward has Recycling.
	/// </summary>
	public virtual void Awake ()
	{
		var guiCamera = GameObject.FindWithTag ("GuiCamera");
		countdownDisplay = guiCamera.transform.Find ("TopEdge/Countdown");
		countdownDisplay.gameObject.SetActiveRecursively (false);

		var firstWaveText = guiCamera.transform.Find ("TopEdge/WaveLabel/FirstWave");
		firstWaveText.gameObject.SetActiveRecursively (false);

		waveDisplay = guiCamera.transform.Find ("TopEdge/WaveLabel/WaveCounter").GetComponent<SpriteText> ();
		waveDisplay.gameObject.SetActiveRecursively (false);

		instance = this;
		OnWaveFinished = null;

		var r = rushReward.GetComponent<Recycling>();

		if (r)
			r.PreCache(3);
	}

	public virtual void Main ()
	{
	}
}
