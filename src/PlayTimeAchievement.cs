// total play time
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayTimeAchievement : ZalrizoAchievement
{
	/// <summary>
	/// Seconds of play needed to unlock.
	/// </summary>
	public float time;
	/// <summary>
	/// Level time already added by an earlier save in this level, so each save adds only the span
	/// since then.
	/// </summary>
	private float counted;
	public PlayTimeAchievement()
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
	}

	public virtual void OnDisable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		SessionManager.instance.RemoveLevelPauseListener(ApplicationPaused);
		SessionManager.instance.RemoveLevelFinishedListener(OnLevelFinished);
		// Without a Player instance, no time is saved on disable.
		if (Player.instance == null)
			return;
		
		SessionManager.retrieveData(new string[]{originalName}, (System.Collections.Hashtable response) =>
		{
			float total = System.Convert.ToSingle(response[originalName]);
			// Adds the time since the level loaded that no earlier save in this level added.
			total+= Time.timeSinceLevelLoad - counted;
			counted = Time.timeSinceLevelLoad;
			Hashtable toSave = new Hashtable();
			toSave.Add(originalName, total);
			SessionManager.storeData(toSave, (bool success) => {
				// Progress is a percentage. Example: time 600 and total 150 report 25.
				if (total >= time)
					unlock();
				else
					progress (total*100/time);
			});
		});
	}

	public virtual void OnLevelFinished() 
	{
		if (!Application.isPlaying)
			return;
		
		SessionManager.retrieveData(new string[]{originalName}, (System.Collections.Hashtable response) =>
		{
			// Reads the stored seconds (0 if none) and adds the unsaved span. Example: stored 100,
			// timeSinceLevelLoad 40 and counted 10 give 130, and counted becomes 40.
			float total = System.Convert.ToSingle(response[originalName]);
			total+= Time.timeSinceLevelLoad - counted;
			counted = Time.timeSinceLevelLoad;
			Hashtable toSave = new Hashtable();
			toSave.Add(originalName, total);
			SessionManager.storeData(toSave, (bool success) => {
				if (total >= time)
					unlock();
				else
					progress (total*100/time);
				total = 0;
			});
		});
	}

	public virtual void ApplicationPaused() 
	{
		if (!Application.isPlaying)
			return;
		
		SessionManager.retrieveData(new string[]{originalName}, (System.Collections.Hashtable response) =>
		{
			float total = System.Convert.ToSingle(response[originalName]);
			// Uses the same accumulation as level end, so a pause followed by level end does not
			// add the same seconds twice.
			total+= Time.timeSinceLevelLoad - counted;
			counted = Time.timeSinceLevelLoad;
			Hashtable toSave = new Hashtable();
			toSave.Add(originalName, total);
			SessionManager.storeData(toSave, (bool success) => {
				if (total >= time)
					unlock();
				else
					progress (total*100/time);
				total = 0;
			});
		});
	}

}
