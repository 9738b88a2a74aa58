/*
 * Declares three client operations: creating a token client, creating a platform configuration,
 * and fetching player stats through a callback that gets a status code and the stats.
 */
namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;

    interface IClientImpl
    {
        TokenClient CreateTokenClient();

        PlatformConfiguration CreatePlatformConfiguration();

        void GetPlayerStats(IntPtr apiClient, Action<CommonStatusCodes, PlayGamesLocalUser.PlayerStats> callback);
    }
}
