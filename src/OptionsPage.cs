/// <summary>
/// Handlers for option buttons. Reset clears the session and deletes every PlayerPrefs entry,
/// including saved map pages and DevKeys. CheatAddCredits adds 20 credits and stores them at once.
/// Achievements can be reset through the session, or unlocked one by one from the achievements
/// manager's list.
/// </summary>
[System.Serializable]
public class OptionsPage : UnityEngine.MonoBehaviour {

	public UnityEngine.Transform vibrateButton;

	public virtual void Awake() {}

	public virtual void Reset() {
		SessionManager.instance.Reset();
		UnityEngine.PlayerPrefs.DeleteAll();
	}

	public virtual void CheatAddCredits() {
		SessionManager.instance.addCredits(20);
		SessionManager.instance.StoreData();
	}

	public virtual void ResetAchievements() {
		SessionManager.instance.ResetAchievements();
	}

	public virtual void UnlockAchievements() {
		UnityEngine.ScriptableObject[] achievements = AchievementsManager.instance.achievements;
		for (System.Int32 i = 0; i < achievements.Length; i++)
			(achievements[i] as ZalrizoAchievement).unlock();
	}

	public virtual void Main() {}
}
