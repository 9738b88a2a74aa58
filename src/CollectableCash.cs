/*
 * When the component is disabled, adds amount to the player's money and plays the pickup sound at
 * the player's position, but only if a player exists.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class CollectableCash : MonoBehaviour
{
    public AudioClip collectedSfx;
    
	public int amount;

	public virtual void OnDisable() {
		if(Player.instance != null)
		{
			Player.instance.addMoney(amount);
			if(collectedSfx)
				AudioManager.PlayClipAtPoint(collectedSfx, Player.instance.transform.position);
		}
	}
}
