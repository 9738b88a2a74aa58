/*
 * Game-flow base with virtual hooks for finishing the game, building the summary screen, reacting
 * to placed turrets and used powerups, and Unity lifecycle calls. Each default does nothing or
 * returns null or 0.
 */
using System;
using UnityEngine;

#pragma warning disable 168
#pragma warning disable 219
/// <summary>
/// Game flow hooks. The static singleton is not set here.
/// </summary>
[Serializable]

public class GameControlInterface : MonoBehaviour
{
    [NonSerialized]
    public static GameControlInterface singleton;
    
	public virtual void GameFinished()
	{
	}
	
	/// <summary>
	/// The parameterless overload does not forward to this one, so overriding only one of them
	/// leaves the other as a no-op.
	/// </summary>
	public virtual void GameFinished(bool immedtiate)
	{
	}
	
	public virtual GameObject GetSummaryScreen()
	{
        return null;
	}

    public virtual System.Collections.IEnumerator showSummary(bool immediate)
    {
        return null;
    }

    public virtual System.Collections.IEnumerator SetupSummary(bool alive, bool won)
    {
        return null;
    }

    public virtual void Start()
    {
    }

    public virtual void HandleTurretPlaced(GameObject turret)
    {
    }

    public virtual void HandleConsumePowerup(string powerName)
    {
    }

    public virtual void Awake()
    {
    }

    public virtual string SerializeDict(System.Collections.Generic.SortedDictionary<string, int> dict)
    {
        // The default returns null, not an empty string.
        return null;
    }

    public virtual void OnApplicationQuit()
    {
    }

    public virtual void OnLevelWasLoaded(int level)
    {
    }

    public virtual int getWaveCount()
    {
        return 0;
    }
}
