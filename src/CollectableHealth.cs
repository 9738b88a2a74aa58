/*
 * Adds amount to the player's health when destroyed, if a player exists, and plays the pickup
 * sound at the player.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CollectableHealth : MonoBehaviour
{
    public int amount;
    
        public AudioClip collectedSfx;
    
	public virtual void OnDestroy() {
		if(Player.instance)
		{
			Player.instance.addHealth(amount);
        
			if(collectedSfx)
					AudioManager.PlayClipAtPoint(collectedSfx, Player.instance.transform.position);
		}
	}
    
    public virtual float getProbabilityBoost()
    {
        // The boost grows as health falls: health 6 gives 1, health 5 gives 20.8 and health 1
        // gives 100.
        return Mathf.Lerp(1,100, (6 - Player.instance.getHealth()) / 5.0f);
    }
}
