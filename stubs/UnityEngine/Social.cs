// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms, GameCenter): not signed in until the host or a test signs in; reports answer by callback and are logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        void ReportProgress(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    /// The local player of the stand-in platform.
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
        public string userName { get; internal set; } = "";
        public string id { get; internal set; } = "0";

        /// <summary>
        /// Only reports the current sign-in state in this stub, unlike Unity, which tries to sign
        /// the player in on the platform before calling back.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("[social] authenticate: " + (authenticated ? "signed in as " + userName : "not signed in"));
            callback?.Invoke(authenticated);
        }
    }

    public class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100.0; } }

        public void ReportProgress(Action<bool> callback) { Social.ReportProgress(id, percentCompleted, callback); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ResetAllAchievements(Action<bool> callback)
        {
            Social.achievementsStore.Clear();
            Debug.Log("[social] reset achievements");
            callback?.Invoke(Social.localUser.authenticated);
        }

        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static LocalUser user = new LocalUser();
        internal static readonly Dictionary<string, double> achievementsStore = new Dictionary<string, double>();

        public static ILocalUser localUser { get { return user; } }

        /// The host's `signin` command and the tests sign the player in here.
        public static void SignIn(string userName, string id)
        {
            user.authenticated = true;
            user.userName = userName;
            user.id = id;
            Debug.Log("[social] signed in as " + userName);
            // The platform tells the game's session object that its player changed, by name and on
            // the next frame, as a native plugin's message arrives.
            Engine.AddTimer(Time.time, () => GameObject.Find("SessionManager")?.SendMessage("PlayerChanged", SendMessageOptions.DontRequireReceiver));
        }

        internal static void Reset()
        {
            user = new LocalUser();
            achievementsStore.Clear();
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[social] report score " + score + " to " + board + (user.authenticated ? "" : ": not signed in"));
            callback?.Invoke(user.authenticated);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated) achievementsStore[achievementID] = progress;
            Debug.Log("[social] report progress " + achievementID + " " + progress + (user.authenticated ? "" : ": not signed in"));
            callback?.Invoke(user.authenticated);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] list = user.authenticated
                ? achievementsStore.Select(p => (IAchievement) new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray()
                : new IAchievement[0];
            callback?.Invoke(list);
        }

        public static IAchievement CreateAchievement() { return new Achievement(); }

        /// <summary>
        /// Both UI calls only log in this stub, unlike Unity, which opens the platform's
        /// leaderboard or achievements screen.
        /// </summary>
        public static void ShowLeaderboardUI() { Debug.Log("[social] leaderboard" + (user.authenticated ? "" : ": not signed in")); }

        public static void ShowAchievementsUI() { Debug.Log("[social] achievements" + (user.authenticated ? "" : ": not signed in")); }
    }
}
