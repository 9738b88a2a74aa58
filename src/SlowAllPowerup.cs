/*
 * Timed powerup that sets the static MovementInterface.speedScale to Strength while active, then
 * resets it to 1 and clears the slow icons.
 */
using UnityEngine;

[System.Serializable]
public class SlowAllPowerup : TimedPowerup {
	public float Strength;

	public SlowAllPowerup() {
		Duration = 10;
	}

	public SlowAllPowerup(SlowAllPowerup sp) {
		Duration = sp.Duration;
		Strength = sp.Strength;
	}

	public override void Activate() {
		base.Activate();

		MovementInterface.speedScale = Strength;
	}

	public override void Deactivate() {
		base.Deactivate();

		GuiPowerupsManager.Instance.KillSlowIcons();
		
		MovementInterface.speedScale = 1.0f;
	}
}
