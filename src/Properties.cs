/*
 * Store item data for a placeable unit: it supplies price, range, damage and reload time scaled by
 * boosts, builds DamageInfo for hits, and handles selection highlighting and buying. Awake sets
 * the boosted values and a level taken from the object name. Start and OnDestroy keep the
 * BuyTurretInterface counters and the grid in step with live instances. Buying goes through apply,
 * which hands this prefab to PlaceTurret, and buyAndPlace, which instantiates it on a grid cell
 * and charges the price.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Properties : StoreItem
{
    public int price = 100;
    public float range = 20;
    public bool fixedRange;
    public float damage = 10;
    public float obstackleDamageFactor = 1.0f;
    public float reloadTime = 0.5f;
    bool unlocked = false;
    public bool CanBeSold = true;
    public Transform[] customKillFXs = new Transform[0];
    float damageBoost = 1;
    float speedBoost = 1;
    public float powerUpLuck = 1.0f;
    /// <summary>
    /// Holds 1 until Awake applies the base damage; currReloadTime likewise keeps its initial value
    /// until setSpeedBoost runs.
    /// </summary>
    float currDamage = 1;
    float currReloadTime = 0.5f;
    int m_Level = 0;
    new public PlacementType placingType = PlacementType.Attack;
    public override void setSelected(bool val) {
        // Swaps each child renderer's shader between a normal and a "Selected" variant by shader
        // name; null renderers and unlisted shaders are left as they are.
        foreach (Renderer renderer in renderers) {
            if (renderer == null)
            {
                
            }
            else if(val) {
                if(renderer.material.shader.name == "Unlit/Transparent") renderer.material.shader = Shader.Find("Unlit/TransparentSelected");
                else if(renderer.material.shader.name == "Mobile/Unlit (Supports Lightmap)") renderer.material.shader = Shader.Find("Mobile/OpaqueSelected");
                else if(renderer.material.shader.name == "Unlit/Texture") renderer.material.shader = Shader.Find("Mobile/OpaqueSelected");
            }
            else {
                if(renderer.material.shader.name == "Unlit/TransparentSelected") renderer.material.shader = Shader.Find("Unlit/Transparent");
                else if(renderer.material.shader.name == "Mobile/OpaqueSelected") renderer.material.shader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
            }
        }
    }
    public override bool canSell() {
        return CanBeSold;
    }
    
    public override float getDamage() {
        // Reported damage is 80% of the boosted value: damage 10 with boost 1 gives 8.
        return currDamage*0.8f;
    }
    
    public override float getReloadTime() {
        return currReloadTime;
    }
    
    public override void setDamageBoost(float amount) {
        damageBoost = amount;
        currDamage = damage * damageBoost;
    }
    
    public override void setSpeedBoost(float amount) {
        speedBoost = amount;
        // The boost multiplies reload time, so 0.5 with a boost of 0.5 gives 0.25 seconds.
        currReloadTime = reloadTime * speedBoost;
    }
    
    public override int getLevel() {
        return m_Level;
    }

    public override void Awake()
    {
        setDamageBoost(1f);
        setSpeedBoost(1f);
        renderers = transform.GetComponentsInChildren<Renderer>();
        // IndexOf > 0 requires the digits to come after the first character. "00" is tested first,
        // so "Gun_01_00" yields 0, and a name with none of the three yields 3.
        if (name.IndexOf("00") > 0)
             m_Level = 0;
        else if (name.IndexOf("01") > 0)
             m_Level = 1;
        else if (name.IndexOf("02") > 0)
             m_Level = 2;
        else m_Level = 3;
    }
    
    public override void Start() {
        if(CountTowardLimit)
            BuyTurretInterface.Instance.addTurret();
        else if (CountTowardTrapsLimit)
            BuyTurretInterface.Instance.addSnare();
    }
    
    public override void OnDestroy() {
        // Skipped during level loads and while quitting, so only a unit removed during play
        // updates the counters and the grid.
        if(!Application.isLoadingLevel && !GameControl.quitting) {
            if(CountTowardLimit)
                BuyTurretInterface.Instance.removeTurret();
            else if (CountTowardTrapsLimit)
                BuyTurretInterface.Instance.removeSnare();
            if(Grid.instance)
                Grid.instance.removeObjectFromGrid(transform);
        }
    }
    public override PlacementType getPlacementType () {
        return placingType;
    }

    public override string getDragIcon()                            { return System.String.Empty; }

    public override float getRange()                                { return range; }

	public override Transform getTransform()						{ return transform; }

    public override string getName()                                { return gameObject.name; }

    public override string valueName                                { get { return "Gun." + gameObject.name; } }

    public override Properties nextLevel                            { 
        get { UpgradeManager manager = GetComponent<UpgradeManager>(); 
            // Null when no UpgradeManager is attached.
            return (manager ? manager.nextLevel: null);} 
    }

    public override int getPrice() {
        float discount = 0;
        // With discount at 0, the result is price itself.
        return Mathf.RoundToInt(price * (1 - discount));
    }

    public override bool enabled() {
        // True when the player can afford this item.
        return (Player.instance.getMoney() >= getPrice());
    }

    public override System.Collections.IEnumerable buy() {
        apply();
        // Buying only selects this prefab for placement; there is nothing to enumerate.
        return null;
    }

    public override StoreItem buyAndPlace(Vector3 position, int x, int z) {
        Transform turret =  Instantiate(transform, position, transform.rotation) as Transform;
		Grid.instance.addObjectToGrid(turret, x, z);
		Player.instance.addMoney(-getPrice());
        // Returns the new instance's StoreItem, not this prefab's.
        return turret.GetComponent(typeof(StoreItem)) as StoreItem;
    }

    public override void apply() {
        PlaceTurret.instance.setPrefab(transform);
    }

    public override void OnDrawGizmosSelected() {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, range);
    }

    public override DamageInfo getDamageInfo(Component target) {
        DamageInfo damageInfo = new DamageInfo(getDamage(), powerUpLuck);
        // Obstacles take power scaled by obstackleDamageFactor and get no custom kill effects;
        // other targets get customKillFXs; a null target gets plain damage.
        if(target && target.gameObject.tag=="Obstackle")
            damageInfo.power = damageInfo.power * obstackleDamageFactor;
        else if(target)
            damageInfo.customKillFXs = customKillFXs;
        return damageInfo;
    }
}
