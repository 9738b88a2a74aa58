/*
 * Optional side objectives per level; value 0 means no side objective.
 */
using System;

[Serializable]
public enum ESideObjective {
	_None_ = 0,
	DestroyAllObjects = 1,
	WinFor3Stars = 2,
	Send3WavesBeforeTime = 3,
	BuildEveryTower = 4,
	FinishWithMaxUpgrades = 5,
}
