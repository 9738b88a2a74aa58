/*
 * Lists the kinds of mission with fixed integer values from 0 to 6.
 */
using System;

[Serializable]
public enum EMissionType {
	Waves = 0,
	Crypt = 1,
	Survival = 2,
	PvZ = 3,
	Run = 4,
	Rocket = 5,
	Tutorial = 6,
}
