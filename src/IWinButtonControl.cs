/*
 * Logs a win for levelName and stores the value "2" under "Stars.<levelName>" through
 * SessionManager, ignoring the result.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class IWinButtonControl : MonoBehaviour
{
	public string levelName;
	public virtual void  IWin() {
		Debug.Log("you win: " + levelName);
		string key = "Stars." + levelName;
		SessionManager.storeData(new Hashtable() {{key , "2"}}, delegate(bool res) {});
	}

	public virtual void Main ()
	{
		
	}
}
