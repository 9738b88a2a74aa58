using UnityEngine;
using Xunit;

/// <summary>
/// A placed turret: selecting it, upgrading it and selling it through its context menu.
/// </summary>
public class TowerTests : GameTest
{
    [Fact]
    public void ATappedTurretIsSelectedAndItsUpgradeReplacesItForThePriceDifference()
    {
        StartIn("level01");
        AttackerSpawner.instance.StopAllCoroutines();
        Player.instance.money = 500;
        Properties turret = Place("MachineGun", 4, 3);
        Assert.Equal("MachineGun_00(Clone)", turret.name);
        Assert.Equal(420, Player.instance.money);

        Run(TapAt(turret.transform.position + new Vector3(0, 0.5f, 0)));
        Assert.Same(turret, GuiTowerSelection.Instance.SelectedTurret);
        int upgrade = turret.GetComponent<UpgradeManager>().getUpgradePrice();
        Assert.Equal(60, upgrade);

        Run("press UpgradeButton");
        Properties upgraded = GameObject.FindGameObjectWithTag("Defender").GetComponent<Properties>();
        Assert.Equal("MachineGun_01(Clone)", upgraded.name);
        Assert.Equal(420 - 60, Player.instance.money);
        Assert.Equal(1, upgraded.getLevel());
        Assert.Equal(-1, upgraded.GetComponent<UpgradeManager>().getUpgradePrice());
    }

    [Fact]
    public void SellingATurretAsksFirstThenPaysBackPartOfItsPriceAndFreesTheCell()
    {
        StartIn("level01");
        AttackerSpawner.instance.StopAllCoroutines();
        Properties turret = Place("MachineGun", 4, 3);
        int money = Player.instance.money;
        Run(TapAt(turret.transform.position + new Vector3(0, 0.5f, 0)), "press SellButton");
        Assert.True(turret);

        Run("press YesBtn");
        Assert.False(turret);
        Assert.Equal(money + 60, Player.instance.money);
        Assert.True(Grid.instance.canPlace(4, 3, PlacementType.Attack));
    }
}
