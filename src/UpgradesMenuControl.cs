/*
 * When the upgrades panel is shown, fetches star and upgrade data from the session, works out
 * which turrets the player has reached, and locks or unlocks each turret button to match. The
 * constructor creates the name table and Awake fills it, so it is ready before any panel action.
 * Button updates happen in the retrieveData callback, after the panel call has already returned.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Boo.Lang;

[Serializable]
public class UpgradesMenuControl : MonoBehaviour {
	
	public Transform[] turretButtons;
	
	Dictionary<string,string> upgradeCodes;
	
	
	public UpgradesMenuControl(){
		upgradeCodes = new Dictionary<string,string>();
	}
	
	public virtual void Awake(){
		upgradeCodes.Add("Farm","Farm");
		upgradeCodes.Add("FreezerGun","FreezerGun");
		upgradeCodes.Add("GrenadeGun", "GrenadeGun");
		upgradeCodes.Add("Hammer", "Hammer");
		upgradeCodes.Add("LandMine", "Mine");
		upgradeCodes.Add("LaserGun", "LaserGun");
		upgradeCodes.Add("MachineGun", "MachineGun");
		upgradeCodes.Add("RicochetGun", "RicochetGun");
		upgradeCodes.Add("RocketStrike", "Mine");
		upgradeCodes.Add("SnareTrap", "Mine");
		upgradeCodes.Add("NukeStrike", "Mine");
		upgradeCodes.Add("StarGun", "StarGun");
		upgradeCodes.Add("TeslaGun", "TeslaGun");
	}

	public virtual void OnPanelAction(UIPanelManager.SHOW_MODE mode) {
		if (!Application.isPlaying) return;
		
		var levelInfo = SessionManager.instance.levelInfo;
		string[] turrets = new string[0];
	
		// how many levels between here and the playable levels start?
		int count = Application.levelCount - levelInfo.playableScenesStart;
		
		SessionManager.retrieveData(new string[]{"Stars.*", "Upgrade.*"}, delegate(Hashtable response) {
			bool cheat = SessionManager.instance.isCheat();
			
			var backButtons = GetComponentsInChildren<UIBtnLoadScene>(true);
			
			bool lastScene = true;
			// A level adds its gun pool when cheating, when it has stars, or when the previous
			// counted level had stars; lastScene starts true, so the first enabled level always
			// counts. Example: with A passed, B not passed and C not passed, A and B count but C
			// does not.
			for (int i = 0; i < levelInfo.levels.Length; i++) {
				
				bool levelPassedBefore = response.ContainsKey("Stars."+levelInfo.levels[i].LevelName);
				
				if (levelInfo.levels[i].enabled) {
					if (cheat || levelPassedBefore || lastScene) {
						if (levelInfo.levels[i].LevelGunPool != null)
							turrets = turrets.Concat(levelInfo.levels[i].LevelGunPool.gunNames).ToArray();
						lastScene = levelPassedBefore;
					}
				}
			}
				
			foreach (var t in turretButtons) {
				bool unlocked = false;
				foreach (var nameMask in turrets) {
					// Substring match: a button is unlocked when its name occurs anywhere in a gun
					// name.
					if (nameMask.IndexOf(t.name, 0) > -1) {
						unlocked = true;
						break;
					}
				}
			
				// Each button needs children named Locked, icon and control_text and a
				// TurretDetailsButton component, or the lookups below fail.
				Transform cLocked = t.Find("Locked");
				cLocked.gameObject.SetActiveRecursively(!unlocked);
				
				Transform cIcon = t.Find("icon");
				cIcon.gameObject.SetActiveRecursively(unlocked);
				
				Transform cControlText = t.Find("control_text");
				cControlText.gameObject.SetActiveRecursively(unlocked);
				
				var script = t.GetComponent<TurretDetailsButton>();
				script.unlocked = unlocked;
				
				string UpgradeCode = upgradeCodes[t.name];
				int level = Convert.ToInt32(response["Upgrade."+UpgradeCode]);
			}
		});
	}

	public virtual void Refresh(){
		var script = transform.GetComponent<StarAnimationControl>();
		if (script != null){
			script.OnEnable();
		}
	}
	public virtual void Reset() {
	}
	public virtual void Main() {
		
	}
}
