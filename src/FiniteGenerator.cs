/*
 * Spawns enemy waves as nested coroutine enumerators, either a fixed run of waves or, when size is
 * zero or less, an endless one. execute yields one enumerable per wave number, and wave sends each
 * number to a boss spawn every bossPeriod waves or to a normal spawn mixing ground, airborne and
 * carrier units. Unit count, HP, speed and their spread are read from animation curves that
 * Extrapolate continues linearly past their last key. Random draws come from chaosSeed, which rnd
 * and rndCircle advance while restoring UnityEngine.Random's global seed. Carriers get a crew
 * enumerator that instantiates ground units only as it is iterated.
 */
#pragma warning disable 109, 114, 219, 618
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class FiniteGenerator : WaveGenerator, System.Collections.ICollection {
	public AttackerChoice attackerChoice;
	public int startWave;
	public int size = 50;
	/// <summary>
	/// Private random state; rnd and rndCircle replace it after every draw, so it changes as waves
	/// play.
	/// </summary>
	public int chaosSeed = 51;
	public int bossPeriod = 10;
	public bool monotonicWaves;
	/// <summary>
	/// Curves are indexed by wave number.
	/// </summary>
	public UnityEngine.AnimationCurve waveSize = UnityEngine.AnimationCurve.Linear(0f, 10f, 50f, 70f);
	public UnityEngine.AnimationCurve averageHP = UnityEngine.AnimationCurve.Linear(0f, 4f, 50f, 35f);
	public UnityEngine.AnimationCurve HpVariance = UnityEngine.AnimationCurve.Linear(0f, 0.5f, 50f, 0.5f);
	public UnityEngine.AnimationCurve averageSpeed = UnityEngine.AnimationCurve.Linear(0f, 2f, 50f, 4f);
	public UnityEngine.AnimationCurve speedVariance = UnityEngine.AnimationCurve.Linear(0f, 0.5f, 50f, 0.5f);
	public int carrierStartWave = 10;
	public float carrierRatio = 0.1f;
	public float avgCarrierCrewSpeed = 6f;
	public float carrierCrewSpeedVariance = 0.5f;
	public float flyingRatio = 0.33f;
	/// <summary>
	/// Within a flying wave, airborne units appear only at indexes above this value.
	/// </summary>
	public int flyingTreshold;
	public int flyingPeriod = 5;
	public float bossHPFactor = 1f;
	public float gap = 0.2f;
	public virtual int Count
	{
		get
		{
			return size;
		}
	}
	public virtual bool IsSynchronized
	{
		get
		{
			return false;
		}
	}
	public virtual object SyncRoot
	{
		[Boo.Lang.DuckTyped()]
		get
		{
			return null;
		}
	}
	public FiniteGenerator() : base()
	{
		startWave = 1;
	}
	public virtual void CopyTo(System.Array target, int index)
	{
	}
	public override IEnumerator execute()
	{
		int i = startWave;
		// Runs waves startWave through size inclusive, so the defaults of 1 and 50 give 50 waves.
		while (size <= 0 || i <= size)
		{
			yield return wave(i);
			i++;
		}
	}
	private IEnumerable wave(int number)
	{
		UnityEngine.Debug.Log("Wave = " + number.ToString());
		int numZombies = GetNumZombies(number);
		float zombiesLife = GetZombiesLive(numZombies, number);
		// With bossPeriod 10, waves 10, 20 and 30 spawn only bosses, and a bossPeriod of zero or
		// less turns bosses off.
		if (bossPeriod > 0 && number % bossPeriod == 0)
		{
			yield return SpawnBoss(number, zombiesLife);
		}
		else
		{
			yield return SpawnWave(number, numZombies, zombiesLife);
		}
	}
	private int GetNumZombies(int wave)
	{
		return (int)Extrapolate(waveSize, wave);
	}
	/// <summary>
	/// Needs at least one key. Past the last key, the value follows a straight line at that key's
	/// in-tangent instead of using Evaluate; the default waveSize has slope 1.2, so wave 60 gives
	/// 70 + 10 * 1.2 = 82.
	/// </summary>
	public virtual float Extrapolate(UnityEngine.AnimationCurve curve, float t)
	{
		Keyframe last = curve[curve.length - 1];
		return ((t > last.time) ? (last.value + (t - last.time) * last.inTangent) : curve.Evaluate(t));
	}
	/// <summary>
	/// The wave's total HP is the per-unit average times the count; for wave 1 that is int(11.2) =
	/// 11 units times 4.62, about 50.8.
	/// </summary>
	private float GetZombiesLive(int num_zombies, int num_wave)
	{
		return (Extrapolate(averageHP, num_wave) * num_zombies);
	}
	private IEnumerator SpawnBoss(int wave, float zombie_life)
	{
		yield return new WaitForSeconds(1f);
		GameObject[] starts = UnityEngine.GameObject.FindGameObjectsWithTag("StartGround");
		int i = 0;
		while (i < starts.Length)
		{
			// selectPrefab overwrites the number it is given, so i does not steer the choice.
			Movement prefab = selectPrefab((UnityScript.Lang.Array)attackerChoice.bossUnits, wave, i);
			// Each start's boss gets an equal share of one total, worked out from zombie_life.
			float boss_life = zombie_life + 350;
			boss_life *= bossHPFactor;
			// For example, zombie_life 500, bossHPFactor 1 and two starts give (500 + 350) / 2 =
			// 425 each.
			boss_life /= starts.Length;
			GameObject boss = spawn(prefab, (WayPoint)starts[i].GetComponent(typeof(WayPoint)));
			// Health is assigned only to an active boss.
			if (boss.active)
			{
				boss.GetComponent<DamageReceiver>().health = boss_life;
			}
			i++;
		}
	}
	private int GetWaveValue(int wave)
	{
		return 50 + 5 * (wave - 1);
	}
	private IEnumerator SpawnWave(int wave, int zombie_num, float zombie_live)
	{
		// Reciprocal ratios act as spacing; carrierRatio 0.1 gives 10, and flyingRatio 0.33 gives
		// about 3.03.
		float flyingInterval = 1f / flyingRatio;
		float carrierInterval = 1f / carrierRatio;
		float unitHP = zombie_live / zombie_num;
		float unitSpeed = Extrapolate(averageSpeed, wave);
		yield return SpawnUnits(wave, zombie_num, flyingInterval, carrierInterval, unitHP, unitSpeed);
	}
	private IEnumerator SpawnUnits(int wave, int zombie_num, float flyingInterval, float carrierInterval, float unitHP, float unitSpeed)
	{
		bool flyingWave = wave % flyingPeriod == 0;
		bool lastWasCarrier = false;
		float hpOffset = 0;
		float speedOffset = 0;
		bool firstFlying = true;
		for (int i = 0; i < zombie_num; i++)
		{
			Movement unit = null;
			// Each offset negates the previous one before adding a fresh draw in [-1, 1] scaled by
			// the variance, so consecutive units swing around the mean. Both values are then
			// floored at 1.
			hpOffset = -hpOffset + rndCircle().x * unitHP * Extrapolate(HpVariance, wave);
			speedOffset = -speedOffset + rndCircle().x * unitSpeed * Extrapolate(speedVariance, wave);
			float hp = UnityEngine.Mathf.Max(1f, unitHP + hpOffset);
			float speed = UnityEngine.Mathf.Max(1f, unitSpeed + speedOffset);
			// With an interval of 10, (i + 2) % 10 < 1 holds for i = 8, 18, 28 and so on. Carriers
			// get double HP, and back-to-back carriers wait an extra 2 s.
			if (wave >= carrierStartWave && (i + 2) % carrierInterval < 1f)
			{
				if (lastWasCarrier)
				{
					yield return new WaitForSeconds(2f);
				}
				lastWasCarrier = true;
				unit = attackerChoice.selectUnit(attackerChoice.carrierUnits, hp * 2f);
			}
			else if (flyingWave && i > flyingTreshold && (i + 2) % flyingInterval < 1f || attackerChoice.groundUnits.Length == 0)
			{
				// Because && binds tighter than ||, an empty groundUnits list forces airborne
				// units on any wave. The flying sound plays only for the wave's first airborne
				// unit.
				unit = attackerChoice.selectUnit(attackerChoice.airborneUnits, hp);
				if (firstFlying)
				{
					AudioManager.PlayClipAtPoint(spawner.flyingSfx, spawner.transform.position);
				}
				firstFlying = false;
				lastWasCarrier = false;
			}
			else
			{
				unit = attackerChoice.selectUnit(attackerChoice.groundUnits, hp, speed);
				lastWasCarrier = false;
			}
			// A null selection skips that unit without any wait.
			if (!unit)
			{
				continue;
			}
			// The pre-spawn delay is (extents.z + 1) / maxSpeed; with 0.5 and 3 that is 0.5 s.
			yield return new WaitForSeconds((float)((unit.collider.bounds.extents.z + 1f) / unit.maxSpeed));
			GameObject spawned = spawn(unit, spawner.getSpawnPoint(unit.gameObject.layer));
			if (!spawned)
			{
				// A failed spawn ends the whole wave.
				yield break;
			}
			Carrier carrier = ((Carrier)spawned.GetComponent(typeof(Carrier)));
			if (carrier)
			{
				setupCarrier(carrier, wave, unitHP);
			}
			Movement movement = spawned.transform.GetComponent<Movement>();
			// The post-spawn delay is gap plus the time to cross the unit's radius at 80% of its
			// max speed.
			yield return new WaitForSeconds((float)(gap + movement.GetComponent<Geometry>().radius / movement.maxSpeed / 0.8f));
		}
	}
	public override void setupCarrier(Carrier carrier, int number, float avgHP)
	{
		carrier.GetComponent<Movement>().healthPenalty = carrier.GetComponent<Movement>().healthPenalty * 4;
		// Crew HP is drawn around the wave's average unit HP, not the carrier's doubled HP.
		carrier.crewEnumerator = SpawnCrew(number, avgHP);
	}
	private IEnumerator<Transform> SpawnCrew(int number, float avgHP)
	{
		// Each MoveNext instantiates one crew member at the origin, for four at most.
		for (int i = 0; i < 4; i++)
		{
			Movement crewPrefab = attackerChoice.selectUnit(attackerChoice.groundUnits, avgHP + rndCircle().x * avgHP * Extrapolate(HpVariance, number), avgCarrierCrewSpeed + rndCircle().x * avgCarrierCrewSpeed * carrierCrewSpeedVariance);
			Transform crew = (Transform)UnityEngine.Object.Instantiate(crewPrefab.transform, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
			yield return crew;
		}
	}
	public override GameObject selectStart(int num, GameObject[] choice)
	{
		// Starts are assigned round-robin, so num 5 with three choices gives index 2. An empty
		// array gives null.
		return ((choice.Length != 0) ? choice[num % choice.Length] : null);
	}
	/// <summary>
	/// Lazily yields every item that Boo equality says differs from objOut, so every match is
	/// dropped.
	/// </summary>
	public override IEnumerable filterOut(object collection, object objOut)
	{
		IEnumerator items = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(collection);
		while (items.MoveNext())
		{
			object item = items.Current;
			if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(item, objOut))
			{
				yield return item;
			}
		}
	}
	public override Movement selectPrefab(int wave, int number)
	{
		return selectPrefab((UnityScript.Lang.Array)attackerChoice.groundUnits, wave, number);
	}
	public override Movement selectPrefab(UnityScript.Lang.Array choice, int wave, int number)
	{
		if (!(choice.length == 0))
		{
			if (monotonicWaves)
			{
				// With monotonicWaves set, the index is 1 % min(wave + 1, length), which is 1, or
				// 0 when wave is 0 or the list has one entry.
				number = 1;
			}
			else
			{
				number = rnd();
			}
			// The modulus limits picks to the first wave + 1 entries.
			return (choice[number % UnityEngine.Mathf.Min(wave + 1, choice.length)] as Movement);
		}
		return null;
	}
	public override int rnd()
	{
		int seed = UnityEngine.Random.seed;
		// The global seed is swapped out, used for one draw, saved back into chaosSeed, and then
		// restored.
		UnityEngine.Random.seed = chaosSeed;
		int number = UnityEngine.Random.Range(0, int.MaxValue);
		chaosSeed = UnityEngine.Random.seed;
		UnityEngine.Random.seed = seed;
		return number;
	}
	public override UnityEngine.Vector2 rndCircle()
	{
		int seed = UnityEngine.Random.seed;
		UnityEngine.Random.seed = chaosSeed;
		UnityEngine.Vector2 circle = UnityEngine.Random.insideUnitCircle;
		chaosSeed = UnityEngine.Random.seed;
		UnityEngine.Random.seed = seed;
		return circle;
	}
}
