/*
 * Keeps a running coin count for an achievement, stored through SessionManager under originalName.
 * OnEnable loads the saved count and then listens for money gains. OnAddMoney adds each positive
 * amount and unlocks once the count reaches threshold. Pausing, finishing a level or disabling
 * writes the count back, and the first two also report progress and reset the count when it has
 * changed.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CoinCountAchievement : ZalrizoAchievement
{
    private int counter;
    
    public int threshold;
    
    private bool dirty;
    
    public virtual void OnEnable() {		
		if(!Application.isPlaying)
			return;
		SessionManager.instance.AddLevelPauseListener(ApplicationPaused);
		SessionManager.instance.AddLevelFinishedListener(OnLevelFinished);
		Debug.Log("PLAYER INSTANCE EXISTS ");
		
		dirty = false;
		
		// The money listener is attached only inside this callback, once the saved count is known,
		// so a count already at or past threshold never starts listening.
		SessionManager.retrieveData(							new String[] { originalName },
				delegate(Hashtable response) { 
					counter = Convert.ToInt32(response[originalName]);
					if(counter < threshold)
						EventSource.AddMoneyListener(OnAddMoney);
					});
    }

	public virtual void OnDisable() {
		if(!Application.isPlaying)
			return;
		SessionManager.instance.RemoveLevelPauseListener(ApplicationPaused);
		SessionManager.instance.RemoveLevelFinishedListener(OnLevelFinished);
		EventSource.RemoveMoneyListener(OnAddMoney);
		if(dirty)
			progress(counter);
		SessionManager.storeData(new Hashtable { { originalName, counter.ToString() } }, null);
	}

	public virtual void OnAddMoney(int val) {
		Debug.Log("ON COIN PICKUP "+counter);
		// Negative amounts are ignored, so the count only grows between resets. With threshold 100
		// and counter 95, a gain of 10 gives 105, which unlocks and stops listening.
		if(val < 0)
			return;
		dirty = true;
		counter += val;
		
		if(counter >= threshold) {
			unlock();
			EventSource.RemoveMoneyListener(OnAddMoney);			
		}
	}

	public virtual void OnLevelFinished() {
		if(!Player.instance)
			return;
		Debug.Log("Coins count "+counter);

		// Progress is reported only when coins arrived since the last report; the count then
		// restarts from 0 and that 0 is what gets stored.
		if(dirty)
		{
			progress(counter);
			counter = 0;
			dirty = false;
		}
		SessionManager.storeData(new Hashtable { { originalName, counter.ToString() } }, null);
	}

	public virtual void ApplicationPaused() {
		if(!Player.instance)
			return;
		Debug.Log("Coins count "+counter);
		
		if(dirty)
		{
			progress(counter);
			counter = 0;
			dirty = false;
		}
		
		SessionManager.storeData(new Hashtable { { originalName, counter.ToString() } }, null);
	}
}
