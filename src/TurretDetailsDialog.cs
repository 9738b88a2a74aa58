/*
 * Tower info dialog. Awake fills two tables that map internal turret ids to display names and
 * descriptions. DisplayData writes both texts for one id and leaves only that turret's model
 * active among the children of turretsGroup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TurretDetailsDialog : MonoBehaviour {
	/// <summary>
	/// Both tables share the same thirteen keys, and any id passed to DisplayData must be one of
	/// them.
	/// </summary>
	Dictionary<String, String> desc = new Dictionary<String, String>(); 
	Dictionary<String, String> names = new Dictionary<String, String>();
	public SpriteText nameText;
	public SpriteText descText;
	public Transform turretsGroup;
	public virtual void Awake () {
		names.Add("Farm", "Farm");
		names.Add("FreezerGun", "Freezer");
		names.Add("GrenadeGun", "Cannon");
		names.Add("Hammer", "Sledgehammer");
		names.Add("LandMine", "Mine");
		names.Add("LaserGun", "Laser");
		names.Add("MachineGun", "Machine Gun");
		names.Add("RicochetGun", "Ricochet");
		names.Add("RocketStrike", "Rockets");
		names.Add("SnareTrap", "Snare Trap");
		names.Add("StarGun", "Star Gun");
		names.Add("TeslaGun", "Tesla");
		names.Add("NukeStrike", "Nuke");
		
		desc.Add("Farm", "At the end of each wave it generates extra Coins.");
		desc.Add("FreezerGun", "Slows down zombies making them vunerable to attacks of other Towers.");
		desc.Add("GrenadeGun", "Damages groups of zombies with explosive shells.");
		desc.Add("Hammer", "A slow-hitting but very powerful weapon, ideal against strong, slow enemies.");
		desc.Add("LandMine", "Mine has 3 charges that explode every time a zombie steps on it. Deals splash damage.");
		desc.Add("LaserGun", "Its beam burns through zombies lined up for the shot.");
		desc.Add("MachineGun", "A single-target, low damage Tower. It's usefulness is extended by its ability to attack aerial targets.");
		desc.Add("RicochetGun", "Shoots projectiles that bounce from one zombie to another.");
		desc.Add("RocketStrike", "5 missiles dealing area damage, able to target any spot on the map.");
		desc.Add("SnareTrap", "Weak zombies perish on the spot, stronger enemies are stunned for a short time.");
		desc.Add("StarGun", "Shoots in all directions at once damaging all zombies in range.");
		desc.Add("TeslaGun", "Strikes zombies with electric discharges. Effective against flying zombies.");
		desc.Add("NukeStrike", "Deals massive damage to all zombies on a map.");
	}
	
	public virtual void DisplayData(String turret_name) {
		// An unknown id throws KeyNotFoundException here, before any text changes; e.g. GrenadeGun
		// shows the name Cannon.
		nameText.Text = names[turret_name];
		descText.Text = desc[turret_name];
		for (var i = 0; i < turretsGroup.GetChildCount(); i++) {
			// Children are matched by exact object name, so for GrenadeGun only children named
			// GrenadeGun stay active.
			turretsGroup.GetChild(i).gameObject.SetActiveRecursively(turretsGroup.GetChild(i).name == turret_name);
		}
	}
}
