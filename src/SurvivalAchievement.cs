// survival achievement
using UnityEngine;

[System.Serializable]
public class SurvivalAchievement : ZalrizoAchievement
{
	public int threshold;

	public SurvivalAchievement()
	{
	}

	public virtual void OnEnable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		// Only an infinite spawner qualifies; without one, no wave listener is attached.
		if (!(AttackerSpawner.instance) || !(AttackerSpawner.instance.isInfinite()))
		{
			return;
		}
		GameObject gate = GameObject.FindWithTag("Gate");
		// Continues only if a Gate-tagged object exists and has either no DamageReceiver or a
		// disabled one.
		if (!(gate) || (gate.GetComponent<DamageReceiver>()) && (gate.GetComponent<DamageReceiver>().enabled))
		{
			return;
		}
		AttackerSpawner.instance.AddWaveFinishedListener(OnWaveFinished);
	}

	public virtual void OnDisable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		if (!(AttackerSpawner.instance))
		{
			return;
		}
		AttackerSpawner.instance.RemoveWaveFinishedListener(OnWaveFinished);
	}

	public virtual void OnWaveFinished(int number) 
	{
		// Example: with threshold 20, wave 20 or any later wave unlocks and removes the listener.
		if (number >= threshold)
		{
			unlock();
			AttackerSpawner.instance.RemoveWaveFinishedListener(OnWaveFinished);
		}
	}
}
