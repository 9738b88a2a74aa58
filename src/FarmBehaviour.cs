/*
 * Income building. After each wave where RemainingWaves() is non-negative, it adds earn plus a
 * bonus to an accumulator. The bonus grows by waveBonus every wave. It then throws as many coins
 * as the accumulator covers and keeps the remainder.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FarmBehaviour : UnityEngine.MonoBehaviour
{
	public int earn;
	public int waveBonus;
	public Collectable coin;
	public float throwDelay;
	
	int currentWaveBonus;
	UnityEngine.Transform source;
	UnityEngine.Animation anim;
	int bonusAccumulator;

	public FarmBehaviour()
	{
		this.waveBonus = 1;
		this.throwDelay = 0.5f;
	}
	public virtual void Start()
	{
		anim = GetComponentInChildren<UnityEngine.Animation>();
		AttackerSpawner.instance.AddWaveFinishedListener(waveFinished);
		source = transform.Find("Source");
	}
	public virtual void OnDestroy()
	{
		if (AttackerSpawner.instance)
			AttackerSpawner.instance.RemoveWaveFinishedListener(waveFinished);
	}
	public virtual void waveFinished(int number )
	{
		if (AttackerSpawner.instance)
		{
			if (AttackerSpawner.instance.RemainingWaves() >= 0)
			{
				StartCoroutine(this.throwCoins());
			}
		}
	}
	public virtual System.Collections.IEnumerator throwCoins()
	{
		currentWaveBonus += waveBonus;
		// With earn 10, waveBonus 1 and coins worth 25, waves add 11, 12 and 13. The third wave
		// reaches 36, throws one coin and keeps 11.
		bonusAccumulator += this.earn + currentWaveBonus;
		int coinValue = coin.GetComponent<Collectable>().cashAmount;
		if (bonusAccumulator >= coinValue)
		{
			anim.Play("farm_coins");
			yield return new UnityEngine.WaitForSeconds(throwDelay);
			// Throw coins
			while (bonusAccumulator >= coinValue) 
			{
				Recycling.Instantiate(coin, source.position, coin.transform.rotation);
				bonusAccumulator -= coinValue;
			}
			// Waits out the rest of the farm_coins clip, then returns to the default animation.
			yield return new UnityEngine.WaitForSeconds(anim["farm_coins"].length - throwDelay);
			anim.Play(anim.clip.name);
			if (this.audio)
			{
				this.audio.Play();
			}
		}
	}

	public virtual void OnUpgrade(UnityEngine.GameObject next)
	{
		FarmBehaviour fb = (FarmBehaviour)next.GetComponent(typeof(FarmBehaviour));
		// Only the grown bonus passes to the upgraded farm; coins not yet thrown from the
		// accumulator do not.
		fb.currentWaveBonus = currentWaveBonus;
	}
}
