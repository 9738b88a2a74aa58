/*
 * Turret detail screen, reached through a static instance. It shows a turret's display name,
 * description and icon, and activates the upgrade group that turret belongs to. Awake registers
 * the instance and fills three lookup tables keyed by internal turret id, and OnDestroy clears the
 * instance. DisplayData remembers the id so Refresh can redraw the same turret.
 */
using System;
using UnityEngine;

public class TurretDetailsMenu : MonoBehaviour {
	[NonSerialized]
	public static TurretDetailsMenu instance;
	System.Collections.Generic.Dictionary<String, String> desc = new System.Collections.Generic.Dictionary<String, String>(); 
	System.Collections.Generic.Dictionary<String, String> names = new System.Collections.Generic.Dictionary<String, String>(); 
	/// <summary>
	/// Maps each turret id to the name of its upgrade group child; LandMine, RocketStrike,
	/// SnareTrap and NukeStrike all share the Mine group.
	/// </summary>
	System.Collections.Generic.Dictionary<String, String> upgradeCodes = new System.Collections.Generic.Dictionary<String, String>(); 
	public SpriteText nameText;
	public SpriteText descText;
	public Transform turretsIcons;
	public Transform turretsUpgrades;
	public SpriteText starsCounter;
	private String turretName;
	public SpriteText improvementText;
	public virtual void Awake () {
		instance = this;
		names.Add("Farm", "Money Farm");
		names.Add("FreezerGun", "Freezer");
		names.Add("GrenadeGun", "Cannon");
		names.Add("Hammer", "Hammer");
		names.Add("LandMine", "Mine");
		names.Add("LaserGun", "Laser");
		names.Add("MachineGun", "Machine Gun");
		names.Add("RicochetGun", "Ricochet Gun");
		names.Add("RocketStrike", "Rocket Strike");
		names.Add("SnareTrap", "Snare Trap");
		names.Add("StarGun", "Star Gun");
		names.Add("TeslaGun", "Tesla");
		names.Add("NukeStrike", "Nuke");
		
		upgradeCodes.Add("Farm", "Farm");
		upgradeCodes.Add("FreezerGun", "FreezerGun");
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
		
		desc.Add("Farm", "Generates money at end of each wave");
		desc.Add("FreezerGun", "Freezes enemy for a short period of time");
		desc.Add("GrenadeGun", "Tosses grenades dealing area damage");
		desc.Add("Hammer", "Single target, powerful but slow");
		desc.Add("LandMine", "Last line of defense, deals area damage");
		desc.Add("LaserGun", "Beam that penetrates enemies");
		desc.Add("MachineGun", "Basic kind of weapon dealing small amount of damage to one target at time.");
		desc.Add("RicochetGun", "Projectile bounces few target");
		desc.Add("RocketStrike", "Volley of unguided missiles");
		desc.Add("SnareTrap", "Catches enemy for a short period of time");
		desc.Add("StarGun", "Area damage to all nearby targets");
		desc.Add("TeslaGun", "Up to 3 targets receives increasing damage over time");
		desc.Add("NukeStrike", "Kills all zombies on the level");
	}
	
	public virtual void OnDestroy() {
		instance = null;
	}
	
	public virtual void Refresh() {
		// Refresh works only after DisplayData has set turretName; with a null name the dictionary
		// lookups throw.
		DisplayData(turretName);
	}
	
	public virtual void DisplayData(String turret_name) {
		turretName = turret_name;
		// turret_name must be a key in all three tables, or the indexers throw
		// KeyNotFoundException.
		nameText.Text = names[turret_name];
		descText.Text = desc[turret_name];
		foreach (Transform child in turretsIcons.transform) {
			child.gameObject.SetActiveRecursively(child.name == turret_name);
			// Every icon, including the visible one, has its button input turned off.
			child.GetComponent<UIButton>().controlIsEnabled = false;
		}
		
		Transform upgradeDone = null;
		var sourceName = upgradeCodes[turret_name];
		// Without an upgrades root this step is skipped; otherwise only children named by the
		// upgrade code stay active, e.g. SnareTrap leaves the child named Mine active.
		if (turretsUpgrades != null) {
			foreach (Transform child in turretsUpgrades.transform) {
				if (child.name == sourceName) {
					child.gameObject.SetActiveRecursively(true);
					upgradeDone = child;
				} else {
					child.gameObject.SetActiveRecursively(false);		
				}
			}	
		}
	}
}
