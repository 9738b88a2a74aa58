// unlock on level won for a level name

using UnityEngine;


[System.Serializable]
public class LevelWonAchievement : ZalrizoAchievement
{
	public string levelName;
	public LevelWonAchievement()
	{
	}

	public virtual void OnEnable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}

		// With no SessionManager, the listener is never attached and this achievement never
		// unlocks.
		if(SessionManager.instance != null)
			SessionManager.instance.AddLevelFinishedListener(OnLevelFinished);
	}

	public virtual void OnDisable() 
	{
		if (!(Application.isPlaying))
		{
			return;
		}
		if(SessionManager.instance != null)
			SessionManager.instance.RemoveLevelFinishedListener(OnLevelFinished);
	}

	public virtual void OnLevelFinished() 
	{
		// Unlocks only if the player is alive at level end and the loaded scene name matches
		// levelName exactly. Nothing is counted or stored.
		if (Player.instance.health > 0 && Application.loadedLevelName == levelName)
			unlock();
	}

}
