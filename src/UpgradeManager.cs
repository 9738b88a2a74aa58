/*
 * Prices and performs the upgrade and sale of a placed turret. An upgrade clones the nextLevel
 * prefab at the same position and rotation, moves the grid slot to it, copies the window rect,
 * sends OnUpgrade, destroys this object and charges the price difference. A sale plays an effect,
 * destroys the whole root object and refunds getSellPrice.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Properties))]
[Serializable]
public class UpgradeManager : UpgradeManagerInterface
{
    public Properties nextLevel;

    public float SellFactor = 0.8f; //amount of money you get from selling this turret, [0..1]
    public AudioClip upgradeSfx;

    [NonSerialized]
    public bool upgradeEnabled = false;
    public Recycling upgradeFX;
    public Recycling sellFX;

    private FlameThrower flameThrower;
    private Properties props;
    private Rect windowRect;

    public override int getSellPrice()
    {
        // Rounds down to a multiple of 10: price 155 with factor 0.8 gives 124, then 12.4, floored
        // to 12, so 120.
        return (Mathf.FloorToInt(props.price * SellFactor / 10)) * 10;
    }


    public override int getUpgradePrice()
    {
        // A locked next level with no override clears nextLevel, so later calls and applyUpgrade
        // also see no upgrade; −1 means none is available.
        if (nextLevel)
            if (!BuyTurretInterface.Instance.isGunUnlocked(nextLevel.name) && !upgradeEnabled)
            {
                nextLevel = null;
                return -1;
            }
            else return nextLevel.price - props.price;
        return -1;
    }


    public override void Awake()
    {
        props = (Properties)GetComponent(typeof(Properties));
        flameThrower = (FlameThrower)GetComponent(typeof(FlameThrower));
    }


    public override StoreItem applyUpgrade()
    {
        if (!nextLevel)
        {
            Debug.LogError("Maximum upgrade level reached!");
            return null;
        }
        if (this.transform == null)
            return null;


        // Clone the gameobject.
        GameObject upgrade = Instantiate(nextLevel.gameObject, this.transform.position, this.transform.rotation) as GameObject;

        // Copy all values in upgrade script
        UpgradeManager upgrade_script = (UpgradeManager)upgrade.GetComponent(typeof(UpgradeManager));


        // The cost is the price difference, for example 300 − 200 = 100.
        var upgradePrice = nextLevel.price - props.price;

        // Update Grid position
        Vector2 pos = new Vector2(Grid.instance.posXToGrid(this.transform.position.x), Grid.instance.posZToGrid(this.transform.position.z));
        Grid.instance.removeObjectFromGrid(this.transform, (int)pos.x, (int)pos.y);
        Grid.instance.addObjectToGrid(upgrade.transform, (int)pos.x, (int)pos.y);

        // Enable script and copy UI position        
        upgrade_script.enabled = true;
        upgrade_script.windowRect = this.windowRect;


        // Sent before destruction so components on this turret can hand state to the new object.
        this.gameObject.SendMessage("OnUpgrade", upgrade, SendMessageOptions.DontRequireReceiver);

        // Destroy current object
        if (Application.isPlaying)
            Destroy(this.gameObject);
        else
            DestroyImmediate(this.gameObject);

        // Play upgrade sound
        AudioManager.PlayClipAtPoint(upgradeSfx, transform.position);

        // Add price difference from player
        Player.instance.addMoney(-upgradePrice);


        if(upgradeFX != null)
        {
            var effect = upgradeFX.Instantiate(upgrade.transform.position, Quaternion.identity);
        }

        // Callers get the new turret's Properties to keep working with the upgraded object.
        return (Properties)upgrade.GetComponent(typeof(Properties));
    }


    public override void sell()
    {
        if(sellFX)
        {
            var effect = sellFX.Instantiate(transform.position, Quaternion.identity);       
        }

        // Destroying the root removes the whole turret hierarchy, not only this component's
        // object.
        Destroy(this.transform.root.gameObject);
        Player.instance.addMoney(getSellPrice());
        AudioManager.PlayClipAtPoint(Player.instance.sellSfx, transform.position);
    }
}
