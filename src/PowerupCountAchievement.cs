// event on powerup usage
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PowerupCountAchievement : ZalrizoAchievement
{
	/// <summary>
	/// Number of powerup uses needed to unlock.
	/// </summary>
	public int minUseCount;
	/// <summary>
	/// Use count loaded from storage; it is set back to 0 whenever a dirty count is saved.
	/// </summary>
	int counter;
	bool dirty;

	public PowerupCountAchievement()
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
			counter = System.Convert.ToInt32(response[originalName]);
			// A missing key converts to 0. No consume listener is attached once the stored count
			// has reached minUseCount.
			if (counter < minUseCount)
				SessionManager.instance.AddPowerupConsumeListener(OnUsePowerup);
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

		SessionManager.instance.RemovePowerupConsumeListener(OnUsePowerup);
		if (!(dirty))
		{
			return;
		}
		// On disable the count is reported, then reset, and 0 is stored.
		progress(counter);
		counter = 0;
		dirty = false;
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}

	/// <summary>
	/// There is no filter; each consume event counts as one use.
	/// </summary>
	public virtual void OnUsePowerup() 
	{
		counter++;
		dirty = true;
		// Example: minUseCount 5 and count 4; the next use unlocks and removes the consume
		// listener.
		if (counter >= minUseCount)
		{
			unlock();
			SessionManager.instance.RemovePowerupConsumeListener(OnUsePowerup);
		}
	}

	public virtual void OnLevelFinished() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		if (!(dirty))
		{
			return;
		}
		// Reports the raw count, then resets it and stores 0.
		progress(counter);
		counter = 0;
		dirty = false;
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}

	public virtual void ApplicationPaused() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		if (!(dirty))
		{
			return;
		}
		// A pause takes the same report, reset and save path as level end.
		progress(counter);
		counter = 0;
		dirty = false;
		Hashtable data = new Hashtable();
		(data as Hashtable).Add(originalName,counter);
		SessionManager.storeData(data, null);
	}
}
