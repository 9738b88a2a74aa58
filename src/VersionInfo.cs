/// <summary>
/// The version of the game's package, saved with the player's data and sent with analytics.
/// </summary>
public static class VersionInfo
{
    public const string packageVersion = "1.0";
}
