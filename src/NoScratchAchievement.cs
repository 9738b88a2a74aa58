// complete x level with health

using UnityEngine;
using System.Collections;

[System.Serializable]
public class NoScratchAchievement : ZalrizoAchievement
{
	/// <summary>
	/// minLevels is how many levels must count; minStars is the lowest star value at which a level
	/// counts.
	/// </summary>
	public int minLevels, minStars;
	public NoScratchAchievement()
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

	public virtual void OnLevelFinished() 
	{
		// A finish with zero or negative health is ignored and reports no progress.
		if (Player.instance.health <= 0)
		{
			return;
		}
		// Asks for keys matching "Stars.*" and counts each returned entry whose key starts with
		// "Stars." and whose value is at least minStars. Example: minStars 3 and values 3, 2, 3
		// give 2, which unlocks with minLevels 2 and reports progress 2 with minLevels 3.
		SessionManager.retrieveData(new string[] {"Stars.*"}, (System.Collections.Hashtable response) => 
		{
			int total=0;
			foreach (DictionaryEntry ito in (response as Hashtable))
			{
				if (System.Convert.ToString(ito.Key).StartsWith("Stars.") && System.Convert.ToInt32(ito.Value) >=  minStars)
					total++;
			}
			if (total >= minLevels)
				unlock();
			else
				progress(total);
		});
	}

}
