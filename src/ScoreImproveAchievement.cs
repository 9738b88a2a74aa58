// level score improve
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScoreImproveAchievement : ZalrizoAchievement
{
	/// <summary>
	/// Number of improved level results needed to unlock.
	/// </summary>
	public int improvements;

	public ScoreImproveAchievement()
	{
	}
	public virtual void OnEnable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		if (SessionManager.instance)
			SessionManager.instance.AddLevelFinishedListener(OnLevelFinished);
	}

	public virtual void OnDisable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		if (SessionManager.instance)
			SessionManager.instance.RemoveLevelFinishedListener(OnLevelFinished);
	}

	public virtual void OnLevelFinished() {
		SessionManager.retrieveData(new string[] {originalName}, (System.Collections.Hashtable response) => 
		{
			// The improvedResult flag is read when the stored data arrives; a finish without
			// improvement stores nothing.
			if (!SessionManager.instance.improvedResult)
			{
				return;
			}
			// Adds one to the stored count (0 if missing) for each improved finish.
			int total = System.Convert.ToInt32(response[originalName]);
			total += 1;
			Hashtable toSave = new Hashtable();
			toSave.Add(originalName, total);
			SessionManager.storeData(toSave, (bool stored) =>
			{
				// Progress is a percentage. Example: improvements 5 and total 2 report 40.
				if (total >= improvements)
					unlock();
				else
					progress (total*100f/improvements);
			});
		});
	}
}
