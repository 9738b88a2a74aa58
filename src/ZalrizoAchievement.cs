// holds the base class for achievement
using UnityEngine;


[System.Serializable]
public class ZalrizoAchievement : ScriptableObject
{
	public string achievId;
	public ZalrizoAchievement()
	{
	}

	public virtual void unlock() 
	{
		Debug.Log("unlock: " + originalName + achievId);
		// Posts the configured achievId; originalName is used only in the log.
		SessionManager.instance.PostAchievementOnAndroid(achievId);
	}

	public virtual void progress(float p) 
	{
		string idAndValue;
		// Joins the id and the value with a space. Example: p 25 gives achievId followed by " 25".
		idAndValue = achievId + " " + p;
		Debug.Log("progress: " + p + " " + originalName + achievId);
		SessionManager.instance.PostIncrementalAchievementOnAndroid(idAndValue);
	}

	public virtual string originalName {
		get {
			// Unity adds "(Clone)" to copied object names. Example: "Kills(Clone)" gives index 5
			// and returns "Kills". A name with no "(Clone)", or one starting with it, is returned
			// whole.
			int cloneLabelIndex = name.IndexOf("(Clone)");
			if (cloneLabelIndex <= 0)
				return name;
			return name.Substring(0, cloneLabelIndex);
		}
	}
}
