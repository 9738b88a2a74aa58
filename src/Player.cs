/*
 * Holds the level's money, health and scoring state as a singleton registered in Awake and cleared
 * in OnDestroy. Spending, escaped attackers, killed zombies and destroyed obstacles accumulate
 * during play. CalculateScore turns them into a final score and a text log, and points runs it
 * lazily. All health changes pass through healthChanged, which clamps at zero and ends the game
 * there. Start subscribes to the spawner's wave-finished event to pay wave bonuses.
 */
using UnityEngine;

public class Player : PlayerInterface {
	public int money = 200;
	public int health = 30;
	public AudioClip sellSfx;
	public int waveBonus = 100;
	public int waveCountBonus = 1;
	[System.NonSerialized]
	private float pointsAggregator;
	[System.NonSerialized]
	public int kills;
	/// <summary>
	/// Escape thresholds: the star score outside survival is the number of entries still left.
	/// </summary>
	public int[] starLimits = new int[] { 1, 3, 5 };
	private int attackersEscaped;
	/// <summary>
	/// Starts at 1000, so the score divisor is never zero from spending alone.
	/// </summary>
	private float spentMoney = 1000f;
	[System.NonSerialized]
	public bool isCrypt;
	[System.NonSerialized]
	public bool isSurvivialLevel;
	public int lastSurvivedWave;
	public static Player instance;
	private float zombiePoints;
	private float obstaclePoints;
	public float moneyFactor = 2f;
	public float zombieFactor = 0.1f;
	public float obstacleFactor = 5f;
	public float escapeFactor = -100;
	public float cryptFactor = 25f;
	private string pointsLog;

	public override int getMoney() {
		return money;
	}

	public override int getHealth() {
		return health;
	}

	public override void setHealth(int val) {
		health = val;
		healthChanged();
	}

	public override void levelWasBought() {
		// Records 100 escapes and leaves zero stars.
		attackersEscaped = 100;
		starLimits = new int[0];
	}

	public override int getCredits() {
		return !SessionManager.instance ? 0 : SessionManager.instance.getCredits();
	}

	public override void SpendMoney(int val) {
		spentMoney += val;
	}

	public override void addMoney(int val) {
		// Negative amounts count as spending before the balance changes.
		if (val < 0) SpendMoney(-val);
		money += val;
		MoneyChanged = true;
		MoneyChanged2 = true;
		MoneyChanged3 = true;
		EventSource.FireOnMoneyAdd(val);
	}

	public override void KillWave() {
		AttackerSpawner.instance.KillWave();
	}

	public override int getStarsScore() {
		if (isSurvivialLevel) {
			// Survival stars by last survived wave: above 40 gives 3, above 30 gives 2, above 20
			// gives 1.
			if (lastSurvivedWave > 40) return 3;
			if (lastSurvivedWave > 30) return 2;
			if (lastSurvivedWave > 20) return 1;
			return 0;
		}
		return starLimits.Length;
	}

	public override void addHealth(int val) {
		// Outside survival levels, any loss of health counts as one escaped attacker.
		if (val < 0 && !isSurvivialLevel) {
			attackersEscaped++;
			// With {1,3,5}, the first escape leaves {3,5} (2 stars) and the third leaves {5}. The
			// last entry is never removed, so escapes alone cannot drop the score below one star.
			if (starLimits.Length > 1 && attackersEscaped >= starLimits[0]) {
				int[] remaining = new int[starLimits.Length - 1];
				System.Array.Copy(starLimits, 1, remaining, 0, remaining.Length);
				starLimits = remaining;
			}
			if (OnAttackerEscaped != null) OnAttackerEscaped.DynamicInvoke();
		}
		health += val;
		healthChanged();
	}

	public void Start() {
		AttackerSpawner.instance.AddWaveFinishedListener(waveFinished);
		if (SessionManager.instance) SessionManager.instance.AddCreditsListener(creditsChanged);
	}

	public void creditsChanged(int credits) {
		CreditsChanged = true;
	}

	public void waveFinished(int number) {
		addMoney(waveBonus + number * waveCountBonus);
	}

	public void Awake() {
		instance = this;
		PlayerInterface.Instance = this;
		// IndexOf must be above 0, so a tag at the very start of the scene name does not count.
		isSurvivialLevel = Application.loadedLevelName.IndexOf("_sur") > 0;
		isCrypt = Application.loadedLevelName.IndexOf("_crypt") > 0;
	}

	public void OnDestroy() {
		if (SessionManager.instance) SessionManager.instance.RemoveCreditsListener(creditsChanged);
		instance = null;
		PlayerInterface.Instance = null;
	}

	public override void UpdateSurvivedWave() {
		// Records the wave only while the player is alive.
		if (health > 0) lastSurvivedWave = AttackerSpawner.instance.currentWave;
	}

	public void healthChanged() {
		if (health < 0) health = 0;
		// GameFinished is called on every health change that leaves health at zero, not only the
		// first.
		if (health == 0) GameControl.instance.GameFinished();
		HealthChanged = true;
	}

	public override void kill() {
		setHealth(0);
		// Also removes all stars.
		starLimits = new int[0];
	}

	public override void MovementKilled(Movement zombie) {
		// Weight runs from 0.75 to 1.25 over normalized distance 0 to 1. For example, health 100,
		// speed 2 and distance 0.5 gives 100×2×1.0 = 200.
		zombiePoints += zombie.originalHealth * zombie.getOriginalSpeed() * (0.75f + zombie.normalizedDistanceToGoal * 0.5f);
	}

	public override void DamageReceiverKilled(DamageReceiver dr) {
		// Only receivers tagged "Obstackle" add their original health.
		if (dr.CompareTag("Obstackle")) obstaclePoints += dr.originalHealth;
	}

	public override string PointsLog {
		get { return pointsLog; }
	}

	public void Aggregate(string compound, float val) {
		pointsLog += compound + " : " + val.ToString("0.##") + "\n";
		pointsAggregator += val;
	}

	public override void CalculateScore() {
		pointsLog = string.Empty;
		pointsAggregator = 0;
		Aggregate("Obstacles", obstaclePoints * obstacleFactor);
		Aggregate("Escape", attackersEscaped * escapeFactor);
		Aggregate("Zombie", zombiePoints * zombieFactor);
		// A negative total falls back to a tenth of the raw zombie points.
		if (pointsAggregator < 0) pointsAggregator = zombiePoints * 0.1f;
		pointsLog += "MoneyFactor : " + (1000f / (moneyFactor * spentMoney)).ToString("0.##") + "\n";
		// With moneyFactor 2 and spentMoney 1000 the divisor is 2, so 400 points become 200. The
		// logged MoneyFactor, 1000/(2×1000) = 0.5, is this multiplier.
		pointsAggregator /= 0.001f * moneyFactor * spentMoney;
		if (isCrypt) {
			pointsLog += "Crypt Score : " + pointsAggregator.ToString("0.##") + "\n";
			// With cryptFactor 25 the multiplier is 25/(12.5+wave). It is 1 at wave 12.5, and wave
			// 5 gives about 1.43.
			pointsAggregator *= cryptFactor / (cryptFactor * 0.5f + AttackerSpawner.instance.currentWave);
		}
		string summary = "Final Score : " + pointsAggregator.ToString("00");
		summary += "\n" + "Stars : " + getStarsScore() + "\n";
		LogEvent(pointsLog + summary);
	}

	public override void LogEvent(string log) {
		Debug.Log(log);
		string header = System.DateTime.Now.ToString() + " " + Application.loadedLevelName + "\n";
		// Appends a header with the current time and scene name, followed by the log, to score.log
		// in the persistent data folder.
		System.IO.File.AppendAllText(System.IO.Path.Combine(Application.persistentDataPath, "score.log"), header + log);
	}

	public override int GetCurrentWave() {
		return AttackerSpawner.instance.currentWave;
	}

	public override int points {
		get {
			// Computed on first read. A total of exactly zero is recalculated on each read.
			if (pointsAggregator == 0) CalculateScore();
			return Mathf.RoundToInt(pointsAggregator);
		}
	}
}
