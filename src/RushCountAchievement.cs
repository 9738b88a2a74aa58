// event count on rushes
using UnityEngine;
using System.Collections;

[System.Serializable]

public class RushCountAchievement : ZalrizoAchievement
{
	/// <summary>
	/// Number of rushes needed to unlock.
	/// </summary>
	public int threshold;
	/// <summary>
	/// Rush count loaded from storage and reset to 0 after a level-end or pause save.
	/// </summary>
	int counter;
	bool dirty;
	public RushCountAchievement()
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

		SessionManager.retrieveData (new string[]{originalName}, (System.Collections.Hashtable response) => 
		{
			// A missing key converts to 0. The rush listener is attached only while the count is
			// below threshold.
			counter = System.Convert.ToInt32(response[originalName]);
			if (counter < threshold)
				EventSource.AddRushListener(OnRush);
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

		// The listener is removed before the dirty check, so it is detached even when nothing is
		// saved.
		EventSource.RemoveRushListener(OnRush);

		if (!(dirty))
		{
			return;
		}
		// Like level end and pause, the raw count is reported.
		progress(counter);
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}

	/// <summary>
	/// The rush event carries no source, so every rush counts.
	/// </summary>
	public virtual void OnRush() 
	{
		Debug.Log("ON RUSH " + counter);
		dirty = true;
		counter++;
		// Example: threshold 5 and count 4; this rush unlocks and detaches the listener.
		if (counter >= threshold)
		{
			unlock();
			EventSource.RemoveRushListener (OnRush);
		}
	}

	public virtual void OnLevelFinished() 
	{

		if (!(dirty))
		{
			return;
		}
		Debug.Log("Rushed waves " + counter);
		// Reports the raw count, then resets it and stores 0, so the next OnEnable starts at 0.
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
		Debug.Log("Rushed waves " + counter);
		// Same report, reset and save path as level end.
		progress(counter);
		counter = 0;
		dirty = false;
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}

}
