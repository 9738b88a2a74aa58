// event count on kills
using UnityEngine;
using System.Collections;

[System.Serializable]
public class KillCountAchievement : ZalrizoAchievement
{
	public string tag;
	public int threshold;
	int counter;
	bool dirty;
	public KillCountAchievement()
	{
	}

	public virtual void OnEnable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		// Uses Unity's object-to-bool test; with no SessionManager, no listeners are attached and
		// nothing is loaded.
		if (!SessionManager.instance)
		{
			Debug.Log("SESSION MANAGER IS NULL");
			return;
		}
		else
			Debug.Log("SESSION MANAGER NOT NULL");


		SessionManager.instance.AddLevelPauseListener(ApplicationPaused);
		SessionManager.instance.AddLevelFinishedListener(OnLevelFinished);

		dirty = false;

		// A missing stored key reads as null and converts to 0. The kill listener is attached only
		// while the stored count is below threshold.
		SessionManager.retrieveData (new string[]{originalName}, (System.Collections.Hashtable response) => 
		{
			  counter = System.Convert.ToInt32(response[originalName]);
			  if (counter < threshold)
			EventSource.AddKillListener (OnKilled);
		});
	}

	public virtual void OnDisable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		// With no SessionManager, this returns before the kill listener is removed or any count is
		// saved.
		if (!SessionManager.instance)
			return;
		SessionManager.instance.RemoveLevelPauseListener(ApplicationPaused);
		SessionManager.instance.RemoveLevelFinishedListener(OnLevelFinished);

		Debug.Log("Kill Count On Disable");
		Debug.Log("is playing");
		EventSource.RemoveKillListener (OnKilled);
		Debug.Log("dirty " + dirty);
		if (!(dirty))
		{
			return;
		}
		// Here the count is reported and stored without being reset to 0.
		progress(counter);
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}

	public virtual void OnKilled(EventSource source) 
	{
		// Kills from sources without the configured tag are ignored.
		if (!((IList)source.tags).Contains(tag))
		{
			return;
		}
		counter++;
		dirty = true;
		// Example: threshold 10 and count 9; the next tagged kill makes 10, which unlocks and
		// stops listening for kills.
		if (counter >= threshold)
		{
			unlock();
			EventSource.RemoveKillListener (OnKilled);
		}
	}

	public virtual void OnLevelFinished() 
	{
		Debug.Log("dirty " + dirty);
		if (!(dirty))
		{
			return;
		}
		// Reports the raw count, then resets it and stores 0, so a later OnEnable starts from 0.
		progress(counter);
		counter = 0;
		dirty = false;
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}

	public virtual void ApplicationPaused() 
	{
		Debug.Log("dirty " + dirty);
		if (!(dirty))
		{
			return;
		}
		progress(counter);
		counter = 0;
		dirty = false;
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}

}
