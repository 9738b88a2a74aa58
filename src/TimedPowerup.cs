/*
 * Base for powerups that end on their own. Activate starts a countdown from Duration, and each
 * Update lowers it and shows whole seconds on the button. At zero or below, Update asks the
 * manager to deactivate the powerup.
 */
using UnityEngine;

[System.Serializable]
public class TimedPowerup : PowerupBase {
	public GuiPowerupsManager.PowerupButton Button;
	public float Duration = 1;
	float m_TimeLeft;

	public override void Activate() {
		m_TimeLeft = Duration;
		base.Activate();
	}

	public override void Update() {
		if(m_TimeLeft > 0) {
			m_TimeLeft -= Time.deltaTime;
			if(Button != null)
				Button.UpdateIcon(Mathf.FloorToInt(m_TimeLeft));
		} else {
			GuiPowerupsManager.Instance.DeactivatePowerup(this);
			if(Button != null) {
				Button.UpdateIcon(-1);
			}
		}
		base.Update();
	}

	public void IncreaseDuration(float time) {
		m_TimeLeft += time;
	}
}
