/*
 * Provides do-nothing defaults for save data, credits, purchases, levels, social features,
 * achievements and web requests, and a subclass supplies real behaviour by overriding the virtual
 * members. The static GetData and StoreData helpers reach the active object through the static
 * singleton field, which this class only reads. Read-data listeners are kept as one multicast
 * delegate that is rebuilt on every add or remove. The defaults log a message, return null, false
 * or zero, or report failure through a callback, so callers must handle those values.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

/// <summary>
/// Base for save data and purchases; by default nothing is stored and purchases report failure.
/// </summary>
[Serializable]
public class SessionManagerInterface : MonoBehaviour
{
    /// <summary>
    /// Static and NonSerialized, so it is shared by every instance and not saved with the
    /// component; both static helpers treat a null or destroyed value as having no session.
    /// </summary>
    [NonSerialized]
    public static SessionManagerInterface singleton;
    public string gameMenuReturnPanel;
    /// <summary>
    /// Null while no listener is registered; no member of this class invokes it.
    /// </summary>
    protected Delegate OnReadData;

    static SessionManagerInterface()
    {
    }

    public virtual void addCredits()
    {
        Debug.Log("addCredits");
    }

    public virtual void AddReadDataListener(Delegate @delegate)
    {
        // Combine with a null field returns the added delegate itself, so the first registration
        // stores it directly; later ones append to the invocation list, and a delegate added twice
        // is called twice.
        this.OnReadData = Delegate.Combine(this.OnReadData, @delegate) as Delegate;
    }

    /// <summary>
    /// The callback runs synchronously with false before this method returns; a null callback makes
    /// the call a no-op.
    /// </summary>
    public virtual void BuyCredits(string identifier, Action<bool> callback)
    {
        if (callback != null)
        {
            callback(false);
        }
    }

    public virtual void EnableCampaignFinishedMessage()
    {
    }

    public virtual void FirePowerup()
    {
        Debug.Log("FirePowerup SMI");
    }

    /// <summary>
    /// Returns def when there is no singleton or the stored value is null.
    /// </summary>
    [DuckTyped]
    public static object GetData(string key, object def)
    {
        // The UnityEngine.Object equality operator is used here, so a destroyed singleton also
        // counts as missing and def is returned.
        if (singleton == null)
        {
            return def;
        }
        // A subclass must return a non-null table from retrieveData, or the indexer throws.
        object value = singleton.retrieveData(new string[] { key })[key];
        // A Hashtable indexer returns null for a missing key, so a missing key and a stored null
        // both give def; for example GetData("x", 3) against a table without "x" returns 3.
        return ((value == null) ? def : value);
    }

    public virtual string GetCurrentLevel()
    {
        Debug.LogWarning("Not Implemented");
        return null;
    }

    public virtual int getCredits()
    {
        return 0;
    }

    public virtual bool isCheat()
    {
        return false;
    }

    public virtual void OnQuitToMenu()
    {
    }

    public virtual void OptionsShown()
    {
        Debug.Log("Options are shown");
    }

    public virtual void RemoveReadDataListener(Delegate @delegate)
    {
        // Remove takes out the last matching entry; if the delegate was never added the field is
        // unchanged, and removing the only listener sets it back to null.
        this.OnReadData = Delegate.Remove(this.OnReadData, @delegate) as Delegate;
    }

    /// <summary>
    /// GetData passes a one-element key array and reads the result back by that same key, so an
    /// override must use the requested strings as table keys.
    /// </summary>
    public virtual Hashtable retrieveData(string[] values)
    {
        return null;
    }

    public virtual void SetupPrices(string b1, string b2, string b3)
    {
        Debug.Log("SMInterface prices setup");
    }

    public virtual void spendCredits(int val)
    {
    }

    public virtual void StoreData()
    {
        Debug.Log("StoreDataInterface");
    }

    /// <summary>
    /// The static StoreData(key, val) helper routes here through virtual dispatch, so by default
    /// every stored value is dropped after the warning.
    /// </summary>
    public virtual void StoreData(Hashtable values)
    {
        Debug.LogWarning("Not Implemented");
    }

    /// <summary>
    /// Wraps one key and value in a table and passes it to the instance overload; does nothing
    /// without a singleton.
    /// </summary>
    public static void StoreData(string key, object val)
    {
        // The implicit bool conversion of UnityEngine.Object is false for a destroyed object as
        // well as null, so nothing is stored in either case.
        if (singleton)
        {
            // Hash is the Boo Hashtable subclass, and the initializer builds a one-entry table
            // that reaches the Hashtable overload, which a subclass can override.
            singleton.StoreData(new Hash { { key, val } });
        }
    }

    public virtual void addCredits(int val)
    {
    }

    public virtual void Reset()
    {
    }

    public virtual void Awake()
    {
    }

    public virtual void ui(Hashtable @params, Boo.Lang.ICallable callback)
    {
    }

    public virtual void uiCallback(string serialParams)
    {
    }

    public virtual long appId
    {
        get
        {
            return 0;
        }
    }

    public virtual bool isConnected()
    {
        return false;
    }

    public virtual void OnGameOver(ICallable callback)
    {
    }

    public virtual void loadLevelsWon()
    {
    }

    public virtual bool isLevelWon(string name)
    {
        return false;
    }

    public virtual bool isLevelPlayed(string name)
    {
        return false;
    }

    public virtual bool isLevelWon(int index)
    {
        return false;
    }

    public virtual UnityScript.Lang.Array getAllies()
    {
        return null;
    }

    public virtual void loadAllies()
    {
    }

    public virtual void loadPicture(AllyInfo ally, object url)
    {
    }

    /// <summary>
    /// Returns null rather than a running coroutine, and the callback is never invoked by this
    /// default.
    /// </summary>
    public virtual Coroutine pay(int amount, ICallable callback)
    {
        return null;
    }

    public virtual void loadMap(string bundleUrl)
    {
    }

    public virtual void loadMapOfTheWeek()
    {
    }

    public virtual void buyAllWeeklyMaps()
    {
    }

    public virtual UnityScript.Lang.Array getExtraMaps()
    {
        return null;
    }

    public virtual void setServerURL(string url)
    {
    }

    public virtual string baseUrl
    {
        get
        {
            return null;
        }
    }

    public virtual string hostUrl
    {
        get
        {
            return null;
        }
    }

    public virtual void promptToBuyCredits()
    {
    }

    public virtual void setSession(string sessionId)
    {
    }

    /// <summary>
    /// The default supplies no enumerator, and startTime is ignored.
    /// </summary>
    public virtual IEnumerator retrieveChunk(float startTime)
    {
        return null;
    }

    public virtual void setSessionParam(string sessionParam)
    {
    }

    public virtual void setFacebookAccessToken(string token)
    {
    }

    public virtual void refreshStatus()
    {
    }

    public virtual void deleteRequest(Hashtable request, ICallable callback)
    {
    }

    public virtual void acceptAlly(Hashtable request, ICallable callback)
    {
    }

    public virtual void acceptMap(Hashtable request, ICallable callback)
    {
    }

    public virtual void PostAchievement(string achievement, float progress)
    {
    }

    public virtual void PostAchievementOnAndroid(string achievementId)
    {
    }

    public virtual void PostIncrementalAchievementOnAndroid(string achievementId)
    {
    }

    public virtual void EnqueueAsyncRequest(string request, Hashtable data)
    {
    }

    public virtual void StartRequestProcessing()
    {
    }

    public virtual IEnumerator ProcessAsyncRequests()
    {
        return null;
    }

    public virtual IEnumerator ProcessRequest(string request, Hashtable data)
    {
        return null;
    }

    public virtual void ResetAchievements()
    {
    }

    public virtual void ProcessAchievement(string id, float progress, System.Action<bool> callback)
    {
    }

    public virtual void ReportProgress(string id, float progress, System.Action<bool> callback)
    {
    }

    public virtual void ReadData(string text)
    {
    }

    public virtual void MergeReadData(string text)
    {
    }

    public virtual void MergeData(string path)
    {
    }

    public virtual Hashtable GetStore(string id)
    {
        return null;
    }

    public virtual Hashtable CreditsStore
    {
        get
        {
            return null;
        }
    }

    public virtual Hashtable SpentCreditsStore
    {
        get
        {
            return null;
        }
    }

    public virtual string DeviceId
    {
        get
        {
            return null;
        }
    }

    public virtual void AddToStore(int val, Hashtable store)
    {
    }

    public virtual void AddCreditsListener(System.Action<int> action)
    {
    }

    public virtual void RemoveCreditsListener(System.Action<int> action)
    {
    }

    public virtual void TransactionCompleted(string message)
    {
    }

    /// <summary>
    /// Returns null for every identifier, so callers must treat a null product as not found.
    /// </summary>
    public virtual SessionManager.Product FindProduct(string identifier)
    {
        return null;
    }

    public virtual void ProductsList(string message)
    {
    }

    public virtual void OnEnable()
    {
    }

    public virtual void TestTest()
    {
    }

    public virtual void OnDisable()
    {
    }

    public virtual void ProcessDataQueue()
    {
    }

    public virtual void OnLevelWasLoaded(int level)
    {
    }

    public virtual void ShowCampaingFinished(UIPanelBase panel, EZTransition transition)
    {
    }

    public virtual void ShowGameCenterMigrationWarning()
    {
    }

    public virtual GameObject ShowPrompt(string objectName, string text)
    {
        return null;
    }

    public virtual void ShowGameCenterAnonymousWarning()
    {
    }

    public virtual GameObject ShowPrompt(string objectName)
    {
        return null;
    }

    public virtual void SetupDefaults()
    {
    }

    public virtual void SetupPurchases()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void OnApplicationPause(bool pause)
    {
    }

    public virtual void OnApplicationQuit()
    {
    }

    public virtual string currentPlayer
    {
        get
        {
            return null;
        }
        // The setter is empty, so assignments from subclasses are discarded unless it is
        // overridden, and the getter still returns null.
        protected set
        {
        }
    }

    public virtual void TryAuthenticateUser(System.Action<bool> callback)
    {
    }

    public virtual void AuthenticateUser(System.Action<bool> callback)
    {
    }

    public virtual IEnumerator PlayerChanged()
    {
        return null;
    }

    public virtual Hashtable playerData
    {
        get
        {
            return null;
        }
    }

    public virtual void StoreIfDirty()
    {
    }

    /// <summary>
    /// Returns false by default, so any code that waits for this to become true waits until a
    /// subclass overrides it.
    /// </summary>
    public virtual bool ready()
    {
        return false;
    }

    public virtual void Cheat()
    {
    }

    public virtual Level CurrentLevel
    {
        get
        {
            return null;
        }
    }

    public virtual void AddLevelFinishedListener(System.Action action)
    {
    }

    public virtual void RemoveLevelFinishedListener(System.Action action)
    {
    }

    public virtual void AddLevelPauseListener(System.Action action)
    {
    }

    public virtual void RemoveLevelPauseListener(System.Action action)
    {
    }

    public virtual void AddPowerupConsumeListener(System.Action action)
    {
    }

    public virtual void RemovePowerupConsumeListener(System.Action action)
    {
    }

    public virtual void SaveTimePlayed()
    {
    }

    public virtual void SaveWavesSurvived()
    {
    }

    public virtual void SaveScore()
    {
    }

    /// <summary>
    /// This property and getCredits are separate virtual members that both return 0 here, so a
    /// subclass overriding only one leaves the other at zero.
    /// </summary>
    public virtual int Credits
    {
        get
        {
            return 0;
        }
    }

    public virtual void ReportScore(string leaderboard, long score, string leaderboardId)
    {
    }

    public virtual void ShowAchievements()
    {
    }

    public virtual void ShowLeaderboards()
    {
    }

    public virtual void ShowLeaderboards(String leaderboardId)
    {
    }

    public virtual void resetCache(string query, Hashtable @params)
    {
    }

    /// <summary>
    /// Returns null and does not invoke the callback, so code relying on a callback from rawApi
    /// gets none from this default.
    /// </summary>
    public virtual Coroutine rawApi(string url, ICallable callback)
    {
        return null;
    }

    public virtual void handleException(string url, Exception e)
    {
    }

    public virtual string getUrl(string query, Hashtable @params)
    {
        return null;
    }

    public virtual Coroutine api(string query, Hashtable @params, ICallable callback)
    {
        return null;
    }

    /// <summary>
    /// This overload differs from the Coroutine overload above only by omitting the callback; both
    /// return null here, so callers get neither a request nor a coroutine.
    /// </summary>
    public virtual WWW api(string query, Hashtable @params)
    {
        return null;
    }
}
