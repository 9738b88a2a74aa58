/// <summary>
/// Called with the name of the power-up (an EPowerupType) that the player used.
/// </summary>
public delegate void UsePowerupDelegate(string powerupType);
