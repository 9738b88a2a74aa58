// event on instantiate
using UnityEngine;
using System.Collections;

[System.Serializable]
public class InstantiateCountAchievement : ZalrizoAchievement
{
	/// <summary>
	/// Only sources whose tags list contains this exact string are counted; the check casts
	/// source.tags to IList and calls Contains.
	/// </summary>
	public string tag;
	public int threshold;
	/// <summary>
	/// Running instantiate count for this achievement, stored under originalName; it is loaded in
	/// OnEnable and set back to 0 after a level-end or pause save.
	/// </summary>
	int counter;
	/// <summary>
	/// Set by each counted event; while it is false, OnDisable, level end and pause neither report
	/// nor store.
	/// </summary>
	bool dirty;
	public InstantiateCountAchievement()
	{
	}

	public virtual void OnEnable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		SessionManager.instance.AddLevelPauseListener(ApplicationPaused);
		SessionManager.instance.AddLevelFinishedListener(OnLevelFinished);

		dirty = false;

		// A Hashtable returns null for a missing key and Convert.ToInt32(null) gives 0, so an
		// unsaved count starts at 0. The listener is attached only below threshold, so a count
		// that already reached it adds none.
		SessionManager.retrieveData (new string[]{originalName}, (System.Collections.Hashtable response) => 
		{
			  counter = System.Convert.ToInt32(response[originalName]);
			  if (counter < threshold)
			EventSource.AddInstantiateListener (OnInstantiate);
		});
	}

	public virtual void OnDisable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		SessionManager.instance.RemoveLevelPauseListener(ApplicationPaused);
		SessionManager.instance.RemoveLevelFinishedListener(OnLevelFinished);

		EventSource.RemoveInstantiateListener (OnInstantiate);

		if (!(dirty))
		{
			return;
		}
		progress(counter);
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}

	public virtual void OnInstantiate(EventSource source) 
	{
		if (!((IList)source.tags).Contains(tag))
		{
			return;
		}
		// Example: threshold 3 and stored count 2; one matching event makes 3, which unlocks and
		// detaches the listener so that later events are not counted.
		counter++;
		dirty = true;
		if (counter >= threshold)
		{
			unlock();
			EventSource.RemoveInstantiateListener (OnInstantiate);
		}
	}

	public virtual void OnLevelFinished() 
	{
		if (!(dirty))
		{
			return;
		}
		// Reports the raw count, then resets it and stores 0 under originalName, so the next
		// OnEnable reads 0.
		progress(counter);
		counter = 0;
		dirty = false;
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}

	public virtual void ApplicationPaused() 
	{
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
