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
    [NonSerialized]
    public static SessionManagerInterface singleton;
    public string gameMenuReturnPanel;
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
        this.OnReadData = Delegate.Combine(this.OnReadData, @delegate) as Delegate;
    }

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
        if (singleton == null)
        {
            return def;
        }
        // A subclass must return a non-null table from retrieveData, or the indexer throws.
        object value = singleton.retrieveData(new string[] { key })[key];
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
        this.OnReadData = Delegate.Remove(this.OnReadData, @delegate) as Delegate;
    }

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
        if ((bool) singleton)
        {
            singleton.StoreData(new Hash { { key, val } });
        }
    }

    public virtual void addCredits(int val)
    {
    }
}
