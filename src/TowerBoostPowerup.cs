/*
 * Timed powerup with no behavior beyond TimedPowerup's countdown.
 */
using UnityEngine;

[System.Serializable]
public class TowerBoostPowerup : TimedPowerup {
	public TowerBoostPowerup() {
		
	}
}
