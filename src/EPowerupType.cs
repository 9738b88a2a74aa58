/// <summary>
/// Member names double as icon, button and PlayerPrefs keys, so renaming one breaks those lookups.
/// </summary>
public enum EPowerupType {
	Heroism = 0,
	SlowAll = 1,
	Freeze = 2,
	Electrocute = 3,
	Teleport = 4,
}
