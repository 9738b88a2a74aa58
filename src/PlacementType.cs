using System;

/// <summary>
/// Where a store item may be put on the grid; Bonus stores it as an int.
/// </summary>
[Serializable]
public enum PlacementType
{
    Normal,
    Attack,
    Ground,
    Ref,
    Consumable,
    Projectile,
    OnPath
}
