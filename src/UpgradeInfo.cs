/*
 * Shared upgrade detail panel, reached through the static Instance. Show fills the header,
 * description and cost for one upgrade slot and decides whether the Upgrade button can be pressed.
 * Awake registers the instance, hides the panel and fills the name and description tables, whose
 * keys look like Upgrade.Hammer and Upgrade.Hammer3. Back, Upgrade and Buy all close the panel by
 * deactivating it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UpgradeInfo : MonoBehaviour {
	[NonSerialized]
	public static UpgradeInfo Instance;
	/// <summary>
	/// Keys are the parent key followed by the slot name, e.g. Upgrade.Hammer plus 3 gives
	/// Upgrade.Hammer3, Attack rate +10%.
	/// </summary>
	Dictionary<String, String> descriptions = new Dictionary<String, String>();
	Dictionary<String, String> names = new Dictionary<String, String>();    
	public SpriteText DescriptionText;
	public SpriteText HeaderText; 
	public UIButton Back;
	public UIButton Upgrade;
	public UIButton Buy;
	public UIButton GetMoreBtn;
	public SpriteText CostLabel;
	public SpriteText PlayerBallance;
	public String parentName;
	public String upgradeName;
	public IUIContainer container;
	public SpriteText CostText;
	public virtual void Show(String parent_name, String upgrade_name, IUIContainer _container, String state, String cost_text) {
		// The arguments stay in public fields, readable after Show returns.
		parentName = parent_name;
		upgradeName = upgrade_name;
		container = _container;
		GetComponent<UIPanel>().BringIn();
		// The message goes to the components on this object; a missing receiver is not an error.
		gameObject.SendMessage("OnPanelAction", UIPanelManager.SHOW_MODE.BringInForward, SendMessageOptions.DontRequireReceiver);
		
		string tname = parent_name + upgrade_name;
		// lock_state is true only for state Available and enables Upgrade and shows the cost;
		// available_state is true only for state Locked and replaces the description. Any other
		// state leaves the description shown, Upgrade disabled and the cost hidden.
		var lock_state = state == ("Available");
		var available_state = state == ("Locked");
		// An unknown parent key is shown as the header as it stands.
		if (names.ContainsKey(parent_name))
			HeaderText.Text = names[parent_name];
		else
			HeaderText.Text = parent_name;
		// A missing description falls back to the combined key itself.
		if (available_state)
			DescriptionText.Text = "Locked";
		else if (descriptions.ContainsKey(tname))
			DescriptionText.Text = descriptions[tname];
		else 
			DescriptionText.Text = tname;
		Upgrade.controlIsEnabled = lock_state;  
		CostText.gameObject.SetActiveRecursively(lock_state);
		CostText.Text = cost_text;
	}

	public virtual void OnDestroy () {
		Instance = null;
	}
	
	public virtual void Hide() {
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void Awake () {
		// Instance is set before Hide, so the panel can be reached even though it starts inactive.
		Instance = this;
		Hide();
		names.Add("Upgrade.MachineGun", "Machine Gun");
		names.Add("Upgrade.StarGun", "Star Gun");
		names.Add("Upgrade.RicochetGun", "Ricochet Gun");
		names.Add("Upgrade.GrenadeGun", "Cannon");
		names.Add("Upgrade.FreezerGun", "Freezer");
		names.Add("Upgrade.Farm", "Farm");
		names.Add("Upgrade.Hammer", "Hammer");
		// TurretDetailsMenu maps LandMine, SnareTrap, RocketStrike and NukeStrike to this Mine
		// group.
		names.Add("Upgrade.Mine", "Traps & Mines");
		names.Add("Upgrade.LaserGun", "Laser");
		names.Add("Upgrade.TeslaGun", "Tesla");
		
		descriptions.Add("Upgrade.MachineGun1", "Damage +10%");
		descriptions.Add("Upgrade.MachineGun2", "Range +10%");
		descriptions.Add("Upgrade.MachineGun3", "Zombie killed by Machinegun have 50% more chance to drop a collectable");
		descriptions.Add("Upgrade.MachineGun4", "Damage to obstacles +20%");
		
		descriptions.Add("Upgrade.MachineGun5", "Additional upgrade level");
		descriptions.Add("Upgrade.StarGun1", "Damage to obstacles +10%");
		descriptions.Add("Upgrade.StarGun2", "Rate of fire +10%");
		descriptions.Add("Upgrade.StarGun3", "Cost -10%");
		descriptions.Add("Upgrade.StarGun4", "Bullets slows down enemies by 5%");
		descriptions.Add("Upgrade.StarGun5", "Additional upgrade level");
		descriptions.Add("Upgrade.RicochetGun1", "Damage to obstacles +10%");
		descriptions.Add("Upgrade.RicochetGun2", "Damage +10%");
		descriptions.Add("Upgrade.RicochetGun3", "Zombie killed by Machinegun have 25% more chance to drop a collectable");
		descriptions.Add("Upgrade.RicochetGun4", "Additional bounce");
		descriptions.Add("Upgrade.RicochetGun5", "Additional upgrade level");
		descriptions.Add("Upgrade.GrenadeGun1", "Range +10%");
		descriptions.Add("Upgrade.GrenadeGun2", "Range +10%");
		descriptions.Add("Upgrade.GrenadeGun3", "Rate of fire +10%");
		descriptions.Add("Upgrade.GrenadeGun4", "Damage +10%");
		descriptions.Add("Upgrade.GrenadeGun5", "Additional upgrade level");
		
		descriptions.Add("Upgrade.FreezerGun1", "Range +10%");
		descriptions.Add("Upgrade.FreezerGun2", "Freeze duration +10%");
		descriptions.Add("Upgrade.FreezerGun3", "Cost -10%");
		descriptions.Add("Upgrade.FreezerGun4", "Freeze strength +5%");
		descriptions.Add("Upgrade.FreezerGun5", "Additional upgrade level");
		
		descriptions.Add("Upgrade.Farm1", "Extra 1 coin for each passed wave");
		descriptions.Add("Upgrade.Farm2", "Extra 2 coins for each passed wave");
		descriptions.Add("Upgrade.Farm3", "Cost -10%");
		descriptions.Add("Upgrade.Farm4", "Incomes +10%");
		descriptions.Add("Upgrade.Farm5", "Additional upgrade level");
		
		descriptions.Add("Upgrade.Hammer1", "Zombie killed by Hammer have 25% more chance to drop a collectable");
		descriptions.Add("Upgrade.Hammer2", "Damage +10%");
		descriptions.Add("Upgrade.Hammer3", "Attack rate +10%");
		descriptions.Add("Upgrade.Hammer4", "5% instant kill chance");
		descriptions.Add("Upgrade.Hammer5", "Additional upgrade level");
		
		descriptions.Add("Upgrade.LaserGun1", "Cost -10%");
		descriptions.Add("Upgrade.LaserGun2", "Range +10%");
		descriptions.Add("Upgrade.LaserGun3", "Damage +10%");
		descriptions.Add("Upgrade.LaserGun4", "Beam penetrates obstacles");
		descriptions.Add("Upgrade.LaserGun5", "Additional upgrade level");
		
		descriptions.Add("Upgrade.Mine1", "Snare Trap cost -10%");
		descriptions.Add("Upgrade.Mine2", "Land Mine cost -10%");
		descriptions.Add("Upgrade.Mine3", "Nuke damage +20%");
		descriptions.Add("Upgrade.Mine4", "Rocket Strike has 2 additional rockets");
		descriptions.Add("Upgrade.Mine5", "Snare Trap and Land mine damage +30%");
		
		descriptions.Add("Upgrade.TeslaGun1", "Damage to obstacles +10%");
		descriptions.Add("Upgrade.TeslaGun2", "Cost -10%");
		// Insertion order does not matter; lookups go by key.
		descriptions.Add("Upgrade.TeslaGun4", "1 additional energy beam");
		descriptions.Add("Upgrade.TeslaGun3", "Range +10%");
		descriptions.Add("Upgrade.TeslaGun5", "Additional upgrade level");
}

	public virtual void OnBack() {
		Hide();
	}
	
	public virtual void OnUpgrade() {
		Hide();
	}
	
	public virtual void OnBuy() {
		// Buying takes the same path as upgrading, which only hides the panel.
		OnUpgrade();
	}
}
