/*
 * Runs an endless sequence of enemy waves of rising difficulty. Every tenth wave is a single boss
 * and the others are level waves. A level wave spawns a batch of ground units and one or more
 * batches of airborne units, and from wave 11 on it also sends a carrier. Enemy prefabs and start
 * waypoints are picked at random from the inspector arrays. Health and count multipliers grow with
 * the wave number.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InfiniteGenerator : WaveGenerator
{
	
	public WayPoint[] groundStartPoints;
	public Movement[] groundPrefabs ;
   	public WayPoint[] airborneStartPoints;
	public Movement[] airbornePrefabs ;
	public Carrier[] carrierPrefabs ;
    
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
    /// length-1.
    /// </summary>
    public override object randomSelect (UnityScript.Lang.Array choice)
    {
        return choice[UnityEngine.Random.Range(0, choice.length)];
    }  
    
	public override IEnumerator  execute ()
	{
		// Wave numbers start at 1 and are never reset, so every scaling formula keeps growing.
		int number = 1;
		while (true) {
			if (number % 10 == 0)
				yield return boss (number) ; else
				yield return level (number) ;
			number++;
		}
	}

	public virtual IEnumerable  boss (int number)
	{
		yield return new WaitForSeconds(2);
		Movement[] prefabs = groundPrefabs ;
		WayPoint[] starts = groundStartPoints ;
		GameObject inst = spawn (randomSelect (prefabs), (WayPoint) randomSelect (starts));
		
		inst.GetComponent<Movement>().maxSpeed *= 0.66f;
		// The boss value grows with the wave, e.g. wave 20 gives 100.
		inst.GetComponent<DamageReceiver>().value = 5 * number;
		inst.AddComponent<DeathFocus>();
		
		inst.transform.localScale = Vector3.Scale(inst.transform.localScale, Vector3.one * 1.5f);
	}
		
	public override void spawnCarrier (int number)
	{
		GameObject inst = spawn (randomSelect (carrierPrefabs), (WayPoint) randomSelect (groundStartPoints));
		// The health multiplier is number*0.2, so wave 15 gives 3x; carriers only come from waves
		// above 10, so this is always more than 2x.
		inst.GetComponent<DamageReceiver>().health *= number * 0.2f;
		inst.GetComponent<Movement>().healthPenalty = 4;
		inst.GetComponent<Carrier>().crewEnumerator = spawnCrew (number);
	}

	/// <summary>
	/// Builds four ground units at the origin, scaled by health like the carrier. Each unit is only
	/// created when the carrier advances this enumerator.
	/// </summary>
	private IEnumerator<Transform> spawnCrew (int number)
	{
		for (int i = 0; i < 4; i++) {
			Transform inst = (Transform) Instantiate((randomSelect (groundPrefabs) as Movement).transform, Vector3.zero, Quaternion.identity);
			inst.GetComponent<DamageReceiver>().health *= number * 0.2f;
			yield return inst;
		}
	}
	
	public virtual IEnumerable  level (int number)
	{
		yield return new WaitForSeconds(1);
		
		// For wave 3 the count is (int)(3.99+4) = 7 and the health multiplier is 1.4.
		yield return spawnBatch ((int) (number * 1.33f + 4), 0.8f + number * 0.2f, groundPrefabs, groundStartPoints);
		if (number > 10)
			yield return delayedCarrier (number);
		// Integer division sets the number of airborne batches: one below wave 6, two for waves 6
		// to 11, and so on.
		for (int i = 1; i < 2 + number / 6; i++) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 3f + number / 2));
			// Airborne batches hold number-1 units, so wave 1 spawns none.
			yield return spawnBatch( number - 1, 1f + number * 0.05f, airbornePrefabs, airborneStartPoints);
			
		}
	}

	private IEnumerator delayedCarrier (int number)
	{
		// Integer division gives whole seconds, e.g. wave 11 waits 5 seconds.
		yield return new WaitForSeconds(number / 2);
		spawnCarrier(number);
	}
	
	public override IEnumerator  spawnBatch (int count, float hpBoost, Movement[] prefabChoice, WayPoint[] startChoice)
	{
		for (int i = 0; i < count; i++) {
			GameObject inst = spawn (randomSelect (prefabChoice), (WayPoint) randomSelect (startChoice));
			inst.GetComponent<DamageReceiver>().health *= hpBoost;
			// Waits long enough for the unit to cover 1.2 times its own length at top speed, so
			// the next spawn does not overlap it.
			yield return new WaitForSeconds((float)(1.2f * inst.collider.bounds.size.z / inst.GetComponent<Movement>().maxSpeed));

			yield return new WaitForSeconds(UnityEngine.Random.value * 4f);
		}
	}
	
}
