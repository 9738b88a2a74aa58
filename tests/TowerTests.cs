/*
 * Places turrets in level03 with the spawner stopped and drives them through taps and the context
 * menu, checking money, object names and the grid. Taps are aimed 0.5 above a turret, or 0.9 above
 * a zombie or crate, so they land on the object. A tap on a zombie or an obstacle sets
 * ForceTarget.forcedTarget, and the turrets in range turn to it.
 */
using System.Collections.Generic;
using System.Linq;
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
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        Player.instance.money = 500;
        Properties turret = Place("MachineGun", 4, 3);
        Assert.Equal("MachineGun_00(Clone)", turret.name);
        // A machine gun costs 80: 500 − 80 = 420.
        Assert.Equal(420, Player.instance.money);

        // 50 is below the upgrade's price of 60, so the first press must be refused.
        Player.instance.money = 50;
        Step(1f);
        Run(TapAt(turret.transform.position + new Vector3(0, 0.5f, 0)));
        Assert.Same(turret, GuiTowerSelection.Instance.SelectedTurret);
        Assert.Contains("[text] TowerContextMenu(Clone)/TowerContextMenuTop/UpgradeButton/UpgradeCostLabel: 60", log);
        Assert.Contains("[text] TowerContextMenu(Clone)/TowerContextMenuTop/UpgradeButton/Level: Level 1", log);
        Run("press UpgradeButton");
        // The turret still exists and the money is unchanged, so the upgrade did not happen.
        Assert.True(turret);
        Assert.Equal(50, Player.instance.money);

        // 50 + 370 = 420. The upgrade then costs 60 and leaves 360, and the turret is replaced by
        // MachineGun_01.
        Player.instance.addMoney(370);
        Run("wait 0.1", "press UpgradeButton");
        Properties upgraded = GameObject.FindGameObjectWithTag("Defender").GetComponent<Properties>();
        Assert.Equal("MachineGun_01(Clone)", upgraded.name);
        Assert.Equal(420 - 60, Player.instance.money);
        Assert.Equal(1, upgraded.getLevel());
        // An upgrade price of −1 marks that no further level exists.
        Assert.Equal(-1, upgraded.GetComponent<UpgradeManager>().getUpgradePrice());
    }

    [Fact]
    public void AtTheTowerLimitTheTowerButtonsShowTheLockAndTheTrapButtonsDoNot()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        // A limit of 1 means the first placed turret reaches it.
        Find<BuyTurret>("BuyTurret").maxTurretsOnLevel = 1;
        Place("MachineGun", 4, 3);
        Assert.True(GameObject.Find("MachineGunBtn").transform.Find("LockIcon(Clone)").renderer.enabled);
        Transform trapLock = GameObject.Find("SnareTrapBtn").transform.Find("LockIcon(Clone)");
        // A trap button passes when it has no lock icon at all, or when its lock is hidden.
        Assert.True(trapLock == null || !trapLock.renderer.enabled);
    }

    [Fact]
    public void SellingATurretAsksFirstThenPaysBackPartOfItsPriceAndFreesTheCell()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        Properties turret = Place("MachineGun", 4, 3);
        int money = Player.instance.money;
        Run(TapAt(turret.transform.position + new Vector3(0, 0.5f, 0)), "press SellButton");
        // Selling asks first, so the turret still exists until Yes is pressed.
        Assert.True(turret);

        Run("press YesBtn");
        Assert.False(turret);
        // Selling pays back 60 of the 80 price, and cell (4,3) accepts an attacker placement
        // again.
        Assert.Equal(money + 60, Player.instance.money);
        Assert.True(Grid.instance.canPlace(4, 3, PlacementType.Attack));
    }

    [Fact]
    public void ATappedZombieBecomesTheTargetOfEveryTurretInRangeUntilItDies()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        Properties turret = Place("MachineGun", 4, 3);
        List<Transform> targets = new List<Transform>();
        turret.GetComponent<Targeting>().AddTargetListener(targets.Add);
        // Time is stopped so the zombies stay where they were spawned while targeting settles.
        Time.timeScale = 0;
        Movement first = SpawnZombie(new Vector3(11, 0, 8));
        Movement second = SpawnZombie(new Vector3(11, 0, 7));
        Step(Frame);
        // Picks the zombie that is not the turret's current target, so forcing it shows up as a
        // change.
        Transform other = targets.Last() == first.transform ? second.transform : first.transform;

        Run(TapAt(other.position + new Vector3(0, 0.9f, 0)));
        Assert.Same(other, ForceTarget.forcedTarget);
        // Tapping a zombie forces the target and leaves no turret selected.
        Assert.Null(GuiTowerSelection.Instance.SelectedTurret);
        Assert.Same(other, targets.Last());

        // Infinite pierce damage kills the forced target. One frame later the turret's target has
        // moved off it.
        other.SendMessage("applyPierce", new DamageInfo(float.PositiveInfinity));
        Step(Frame);
        Assert.NotSame(other, targets.Last());
    }

    [Fact]
    public void TurretsForcedOntoAnObstacleDestroyItAndTheScoreCountsIt()
    {
        StartIn("level03");
        AttackerSpawner.instance.StopAllCoroutines();
        Place("MachineGun", 3, 6);
        GameObject crate = GameObject.FindWithTag("Obstackle");
        // Cell (2,7) is blocked while the crate stands.
        Assert.False(Grid.instance.canPlace(2, 7, PlacementType.Attack));

        Run(TapAt(crate.transform.position + new Vector3(0, 0.9f, 0)));
        Assert.Same(crate.transform, ForceTarget.forcedTarget);
        Step(10f);
        Assert.False(crate);
        Player.instance.CalculateScore();
        // The score log's obstacle line must not start with a count of 0.
        Assert.Contains(log, l => l.StartsWith("Obstacles : ") && !l.StartsWith("Obstacles : 0\n"));
    }
}
