/// <summary>
/// Tracks how many towers and traps are placed in the current level against per-level limits, and
/// mirrors the remaining counts into two GUI labels and the GuiButTurretInterface. Awake registers
/// the instance, finds the labels, reconciles the gun pool and wave count with the level's
/// LevelInfo entry, and hides the trap counter when no trap gun is available. Placement code asks
/// canAddTurret and then calls the add or remove methods, each refreshing its label.
/// </summary>
[System.Serializable]
public class BuyTurret : BuyTurretInterface {
	[UnityEngine.SerializeField()]
	private GunPool guns;
	public LevelInfo levelInfo;
	public int maxTurretsOnLevel;
	public int maxSnareOnLevel;
	private SpriteText turretCounterLabel;
	private SpriteText snareCounterLabel;
	public int turretsCount;
	public int snareCount;
	private bool mouseCounterBlinking;
	private bool snareCounterBlinking;
	/// <summary>
	/// Seconds each color is held while a counter blinks.
	/// </summary>
	private float BlinkDelay;

	public BuyTurret() {
		this.maxTurretsOnLevel = 10;
		this.maxSnareOnLevel = 10;
		this.BlinkDelay = 0.18f;
	}
	public override void Awake() {
		this.turretsCount = 0;
		this.snareCount = 0;
		BuyTurretInterface.Instance = this;
		this.turretCounterLabel = UnityEngine.GameObject.FindWithTag("GuiCamera").transform.Find("TopRightEdge/HideOnMinigames/MouseCounter").GetComponent(typeof(SpriteText)) as SpriteText;
		this.snareCounterLabel = UnityEngine.GameObject.FindWithTag("GuiCamera").transform.Find("TopRightEdge/HideOnMinigames/SnareCounter").GetComponent(typeof(SpriteText)) as SpriteText;
		// The level record is looked up by the loaded scene's name; without one, the serialized
		// gun pool is kept and no level data is updated.
		Level level = this.levelInfo.getLevel(UnityEngine.Application.loadedLevelName);
		if (level != null)
		{
			// A pool already stored on the level overrides the serialized one; otherwise the
			// serialized pool is copied into the level.
			if (level.LevelGunPool != null)
			{
				this.guns = level.LevelGunPool;
			}
			else if (this.guns != null)
			{
				level.LevelGunPool = this.guns;
			}
			// The waves spawner is preferred, and its wave count is written to the level only when
			// it differs.
			UnityEngine.GameObject spawnerObject = UnityEngine.GameObject.Find("AttackerSpawnerWaves");
			if (spawnerObject == null)
			{
				spawnerObject = UnityEngine.GameObject.Find("AttackerSpawner");
			}
			if (spawnerObject != null)
			{
				AttackerSpawner spawner = spawnerObject.GetComponent(typeof(AttackerSpawner)) as AttackerSpawner;
				if (spawner != null && level.WavesCount != spawner.getWaveCount())
				{
					level.WavesCount = spawner.getWaveCount();
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("cannot find attacker spawner by name!");
			}
		}
		this.updateTurretsCounter();
		// The trap counter is shown only if the pool offers SnareTrap or LandMine; otherwise its
		// icon and label are deactivated.
		if (Boo.Lang.Runtime.RuntimeServices.op_Member("SnareTrap", this.guns.gunNames) || Boo.Lang.Runtime.RuntimeServices.op_Member("LandMine", this.guns.gunNames))
		{
			this.updateSnareCounter();
		}
		else
		{
			UnityEngine.GameObject.FindWithTag("GuiCamera").transform.Find("TopRightEdge/HideOnMinigames/SnareIcon").gameObject.SetActiveRecursively(false);
			this.snareCounterLabel.gameObject.SetActiveRecursively(false);
		}
	}
	public override bool isGunUnlocked(string gunName) {
		return Boo.Lang.Runtime.RuntimeServices.op_Member(gunName, this.guns.gunNames);
	}
	public override void OnDestroy() {
		BuyTurretInterface.Instance = null;
	}
	public override int getMaxTurretsOnLevel() {
		return this.maxTurretsOnLevel;
	}
	public override int getMaxSnareOnLevel() {
		return this.maxSnareOnLevel;
	}
	public override string GetTurretCounter() {
		return string.Format("Towers {0}/{1}", this.turretsCount, this.maxTurretsOnLevel);
	}
	public override string GetSnareCounter() {
		return string.Format("Traps {0}/{1}", this.snareCount, this.maxSnareOnLevel);
	}
	/// <summary>
	/// Returns the remaining allowance, not the placed count: with a limit of 10 and 3 towers
	/// placed this gives 7 while GetTurretCounter reads "Towers 3/10".
	/// </summary>
	public override int GetTurretCount() {
		return this.maxTurretsOnLevel - this.turretsCount;
	}
	public override int GetSnareCount() {
		return this.maxSnareOnLevel - this.snareCount;
	}
	/// <summary>
	/// The tower limit is checked first, so an item flagged for both limits is judged only against
	/// towers; items flagged for neither are always allowed.
	/// </summary>
	public override bool canAddTurret(StoreItem item) {
		if (item.CountTowardLimit)
		{
			return this.turretsCount < this.maxTurretsOnLevel;
		}
		if (item.CountTowardTrapsLimit)
		{
			return this.snareCount < this.maxSnareOnLevel;
		}
		return true;
	}
	public override void addSnare() {
		this.snareCount += 1;
		this.updateSnareCounter();
	}
	public override void removeSnare() {
		this.snareCount -= 1;
		this.updateSnareCounter();
	}
	public override void addTurret() {
		this.turretsCount += 1;
		this.updateTurretsCounter();
	}
	public override void removeTurret() {
		this.turretsCount -= 1;
		this.updateTurretsCounter();
	}
	public override void updateTurretsCounter() {
		// The label and the interface both receive the remaining count; true marks the tower
		// counter here, false marks the trap counter in updateSnareCounter.
		this.turretCounterLabel.Text = (this.maxTurretsOnLevel - this.turretsCount).ToString();
		if (GuiButTurretInterface.InterfaceInstance)
		{
			GuiButTurretInterface.InterfaceInstance.OnItemCountChange(true, this.maxTurretsOnLevel - this.turretsCount);
		}
	}
	public override void updateSnareCounter() {
		this.snareCounterLabel.Text = (this.maxSnareOnLevel - this.snareCount).ToString();
		if (GuiButTurretInterface.InterfaceInstance)
		{
			GuiButTurretInterface.InterfaceInstance.OnItemCountChange(false, this.maxSnareOnLevel - this.snareCount);
		}
	}
	public override System.Collections.IEnumerator blinkMouseCounter() {
		// The flag drops repeat calls while a blink runs; four red and white cycles of 0.18 s
		// halves take about 1.44 s and end on white.
		if (!this.mouseCounterBlinking)
		{
			this.mouseCounterBlinking = true;
			for (int i = 0; i < 4; i++)
			{
				this.turretCounterLabel.SetColor(UnityEngine.Color.red);
				yield return new UnityEngine.WaitForSeconds(this.BlinkDelay);
				this.turretCounterLabel.SetColor(UnityEngine.Color.white);
				yield return new UnityEngine.WaitForSeconds(this.BlinkDelay);
			}
			this.mouseCounterBlinking = false;
		}
	}
	public override System.Collections.IEnumerator blinkSnareCounter() {
		if (!this.snareCounterBlinking)
		{
			this.snareCounterBlinking = true;
			for (int i = 0; i < 4; i++)
			{
				this.snareCounterLabel.SetColor(UnityEngine.Color.red);
				yield return new UnityEngine.WaitForSeconds(this.BlinkDelay);
				this.snareCounterLabel.SetColor(UnityEngine.Color.white);
				yield return new UnityEngine.WaitForSeconds(this.BlinkDelay);
			}
			this.snareCounterBlinking = false;
		}
	}
	/// <summary>
	/// Refreshes both counters again once the scene has started, including the trap label even if
	/// Awake hid it.
	/// </summary>
	public override void Start() {
		this.updateTurretsCounter();
		this.updateSnareCounter();
	}
}
