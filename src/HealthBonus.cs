/*
 * Bonus that adds power to the player's health as soon as it is applied and yields nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HealthBonus : Bonus {
	public int power;

	public override IEnumerator apply() {
		Player.instance.addHealth(power);
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
}
