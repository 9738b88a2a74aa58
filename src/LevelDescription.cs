/*
 * Fills the level name, objective, details and act labels once at Start from the session's record
 * for the loaded scene. Nothing is set when there is no session or no matching level.
 */
using UnityEngine;

public class LevelDescription : MonoBehaviour {
	public SpriteText nameLabel;
	public SpriteText objectiveLabel;
	public SpriteText detailsLabel;
	public SpriteText campaignNameLabel;
	public string[] chapterNames;

	public void Start() {
		if (!SessionManager.instance) return;
		Level level = SessionManager.instance.levelInfo.getLevel(Application.loadedLevelName);
		if (level == null) return;
		nameLabel.Text = level.DisplayedName;
		objectiveLabel.Text = level.ObjectiveDescription;
		if (detailsLabel != null) {
			// Falls back to wave 1 when no spawner exists.
			int wave = 1;
			if (AttackerSpawner.instance) wave = AttackerSpawner.instance.currentWave;
			EMissionType missionType = level.MissionType;
			if (missionType == EMissionType.Crypt) {
				// For example, 125 seconds since the level loaded is shown as "2:05".
				System.TimeSpan elapsed = System.TimeSpan.FromSeconds(Time.timeSinceLevelLoad);
				detailsLabel.Text = string.Format("Elapsed time: {0}", ((int)elapsed.TotalMinutes).ToString("0") + ":" + elapsed.Seconds.ToString("00"));
			} else if (missionType == EMissionType.Survival) {
				detailsLabel.Text = string.Format("Wave: {0}", wave);
			} else {
				detailsLabel.Text = string.Format("Wave: {0}/{1}", wave, level.WavesCount);
			}
		}
		if (campaignNameLabel != null) {
			// Ten levels make one act. Level index 23 gives chapter 2, which is shown as "Act 3".
			int chapter = LoadingScene.levelIndex / 10;
			// An index past chapterNames shows a placeholder name instead of throwing.
			if (chapter < chapterNames.Length) campaignNameLabel.Text = "Act " + (chapter + 1).ToString() + ": " + chapterNames[chapter];
			else campaignNameLabel.Text = "Act " + (chapter + 1).ToString() + ": _missing!_";
		}
	}
}
