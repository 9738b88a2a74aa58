/*
 * A drop rule for one item: a cooldown in seconds of played time, plus a chance scaled by a boost.
 * The last drop time is kept in SessionManager under "<item name>_dropped".
 */
using UnityEngine;
using System;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class Droppable
{
		    public float period;
    
    public float probability;
    
    public UnityEngine.Object item;
    
    private float lastDrop;
    
        public virtual void Awake() {
		if(!SessionManager.instance)
			return;

		SessionManager.retrieveData(							new string[] { item.name + "_dropped" },
			delegate( Hashtable response ) { lastDrop = Convert.ToSingle(response[item.name + "_dropped"]); } );
	}
	
	public virtual bool CanDrop(float boost, float timePlayed) {
		// Example: with period 60, lastDrop 100 and timePlayed 150, 160 > 150, so there is no
		// drop. A period of 0 or less turns the cooldown off.
		if(period > 0 && lastDrop + period > timePlayed)
			return false;
		// Random.value lies in 0..1, so a boosted chance of 1 or more always passes; for example,
		// 0.05 × 20 = 1.
		if(probability * boost < UnityEngine.Random.value)
			return false;
		lastDrop = timePlayed;
		if(SessionManager.instance) {
			Hashtable vars = new Hashtable();
			vars.Add(item.name + "_dropped", lastDrop);
			SessionManager.storeData(vars, null);
		}
		return true;
	}
}
