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
	
	public virtual void GameFinished(bool immedtiate)
	{
	}
	
	public virtual GameObject GetSummaryScreen()
	{
        return null;
	}
}
