/*
 * Unlocks the achievement at level end if some object tagged allowTag was instantiated and none
 * tagged disallowTag was. When allowPowerups is false, using a power-up also blocks the unlock. A
 * dead player never unlocks it.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class GunUseAchievement : ZalrizoAchievement
{
    public String allowTag;
    
    public String disallowTag;
    
    public bool allowPowerups;
    
    private bool canUnlock;
    
    private bool cantUnlock;
    
    public virtual void OnEnable() {
		if(!Application.isPlaying)
			return;
		// Without a power-up interface, power-up use is not listened to.
		if(SessionManager.instance)
			SessionManager.instance.AddLevelFinishedListener(OnLevelFinished);
		// Power-up use is listened to only when power-ups are disallowed, so with allowPowerups
		// set, cantUnlock is never set by a power-up.
		if(GuiPowerupManagerInterface.InterfaceInstance != null && !allowPowerups)
			GuiPowerupManagerInterface.InterfaceInstance.OnConsumePowerup += OnUsePowerup;
		EventSource.AddInstantiateListener(OnInstantiate);
    }

	public virtual void OnUsePowerup (string powerup) {
		cantUnlock = true;
	}

	public virtual void OnDisable() {
		if(!Application.isPlaying)
			return;
		if(SessionManager.instance)
			SessionManager.instance.RemoveLevelFinishedListener(OnLevelFinished);
		EventSource.RemoveInstantiateListener(OnInstantiate);
		if(GuiPowerupManagerInterface.InterfaceInstance != null)
			GuiPowerupManagerInterface.InterfaceInstance.OnConsumePowerup -= OnUsePowerup;
	}
	
	public virtual void OnLevelFinished() {
		if(Player.instance.health <= 0)
			return;
		// Both flags only ever become true in this class, so a single disallowed event blocks the
		// unlock even if allowed ones follow.
		if(canUnlock && !cantUnlock)
			unlock();
	}

	public virtual void OnInstantiate(EventSource source) {
		// allowTag is checked first, so a source carrying both tags counts only as allowed.
		if(((IList)source.tags).Contains(allowTag))
			canUnlock = true;
		else if(((IList)source.tags).Contains(disallowTag))
			cantUnlock = true;
	}
}
