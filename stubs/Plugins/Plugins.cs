// Stand-ins for the game's native-plugin wrappers (analytics, cloud documents, in-app purchase, device queries, Game Center, iPod music, Play expansion files).
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;

/// Analytics: each event and its values become one log line.
public static class FlurryProxy
{
    public static void StartSession() { Debug.Log("[analytics] session started"); }

    public static void LogEvent(string eventName, Hashtable parameters)
    {
        string values = parameters == null ? "" : " " + string.Join(", ", parameters.Keys.Cast<object>().Select(k => k + "=" + parameters[k]).OrderBy(s => s));
        Debug.Log("[analytics] " + eventName + values);
    }
}

/// The device's cloud document store: one document kept in a file under persistentDataPath.
public static class CloudProxy
{
    static string objectName, readMethod;

    /// The object and methods that hear of a document read or merged on another device.
    static string DocumentPath { get { return Path.Combine(Application.persistentDataPath, "cloud.json"); } }
    static string EnabledPath { get { return Path.Combine(Application.persistentDataPath, "cloud.enabled"); } }

    public static void SetCallback(string gameObjectName, string readDataMethod, string mergeDataMethod)
    {
        objectName = gameObjectName;
        readMethod = readDataMethod;
    }

    /// One device, one document: there is never a conflict to merge.
    public static void ResolveConflicts() { }

    public static bool IsAvailable() { return true; }
    public static bool CanBeUsed() { return true; }
    public static bool IsEnabled() { return File.Exists(EnabledPath) && File.ReadAllText(EnabledPath) == "1"; }
    /// Switching the store reads the document again and hands it to the callback object, as the device does.
    public static void SetEnabled(bool enabled)
    {
        File.WriteAllText(EnabledPath, enabled ? "1" : "0");
        GameObject receiver = objectName == null ? null : GameObject.Find(objectName);
        if (receiver != null) receiver.SendMessage(readMethod, ReadFile(), SendMessageOptions.DontRequireReceiver);
    }

    /// The text of the document version at path (here the one document).
    public static string ReadPath(string path) { return File.Exists(path) ? File.ReadAllText(path) : ""; }

    /// The document's text, or an empty string when none was written.
    public static string ReadFile() { return ReadPath(DocumentPath); }

    public static void WriteFile(string text) { File.WriteAllText(DocumentPath, text); }

    public static void MarkMerged(string path) { }
}

/// In-app purchase on iOS: the products come back without a price, and every payment fails (not paid).
public static class PurchaseProxy
{
    static string receiver, transactionMethod;

    public static void Setup(string objectName, string transactionCompleted, string productsList, string[] productIds)
    {
        receiver = objectName;
        transactionMethod = transactionCompleted;
        GameObject go = GameObject.Find(objectName);
        if (go != null) go.SendMessage(productsList, string.Join("|", productIds.Select(id => id + ":")), SendMessageOptions.DontRequireReceiver);
    }

    public static void MakePayment(string productId, int quantity)
    {
        Debug.Log("[purchase] " + productId + " x" + quantity + ": not paid");
        GameObject go = receiver == null ? null : GameObject.Find(receiver);
        if (go != null) go.SendMessage(transactionMethod, productId + "|0", SendMessageOptions.DontRequireReceiver);
    }
}

public static class SystemInfoProxy
{
    /// From the setting GAME_BUNDLE_ID, else the game's own identifier.
    public static string GetBundleIdentifier()
    {
        string id = Environment.GetEnvironmentVariable("GAME_BUNDLE_ID");
        return string.IsNullOrEmpty(id) ? "com.quadatra.ds" : id;
    }
}

/// Game Center: answers as the signed-in state of UnityEngine.Social says, and logs.
public static class GameKit
{
    public static void NotifyAchievement(string achievementId)
    {
        Social.ReportProgress(achievementId, 100.0, null);
    }

    public static void ShowLeaderboard(string leaderboardId) { Debug.Log("[game kit] leaderboard " + leaderboardId); }
}

public static class IPodMusicChecker
{
    public static bool IsIpodMusicPlaying() { return false; }
    public static float GetVolume() { return 1f; }
}

/// Play expansion files: paths under persistentDataPath.
public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath() { return Path.Combine(Application.persistentDataPath, "obb"); }
    public static string GetMainOBBPath(string expansionFilePath) { return Path.Combine(expansionFilePath, "main.obb"); }
}
