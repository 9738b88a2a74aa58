/*
 * Where a tip is placed: at the mouse, above, or to the right.
 */
using System;

[Serializable]
public enum TipPosition {
	Mouse = 0,
	Above = 1,
	Right = 2,
}
