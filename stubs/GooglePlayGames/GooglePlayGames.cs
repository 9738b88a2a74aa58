// Stand-in for the Google Play Games plugin: the player is signed in only when the host or a test signed in through UnityEngine.Social; reports answer by callback and are logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("[play games] activated");
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void ShowLeaderboardUI() { Social.ShowLeaderboardUI(); }

        public void ShowLeaderboardUI(string leaderboardId) { Debug.Log("[play games] leaderboard " + leaderboardId + (user.authenticated ? "" : ": not signed in")); }

        public void ShowAchievementsUI() { Social.ShowAchievementsUI(); }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Social.ReportProgress(achievementID, progress, callback); }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Debug.Log("[play games] increment " + achievementID + " by " + steps + (user.authenticated ? "" : ": not signed in"));
            callback?.Invoke(user.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback) { Social.ReportScore(score, board, callback); }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get { return Social.localUser.authenticated; } }
        public string userName { get { return Social.localUser.userName; } }
        public string id { get { return Social.localUser.id; } }
        public void Authenticate(Action<bool> callback) { Social.localUser.Authenticate(callback); }

        public class PlayerStats
        {
            public int NumberOfPurchases, DaysSinceLastPlayed, NumberOfSessions;
            public float AvgSessonLength, SessionPercentile, SpendPercentile;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { Success = 0, SignInRequired = 4, InternalError = 8, NetworkError = 7 }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
        public int statusCode;
        public bool isSuccess() { return statusCode == 0; }
    }

    public class GoogleApiClient { }

    public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
