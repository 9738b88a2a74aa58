/*
 * Each test starts level08 with the spawner stopped and 1000 money, buys and places a weapon,
 * spawns zombies near the path's bend at (11,0,9), steps time and compares their health with the
 * value before. HurtsAZombie packs the single-zombie case into one call. ZombiesAtTheBend lines up
 * several zombies with 1000 health each, optionally held still. The rocket and nuke tests press
 * the strike buttons and tap a point instead of placing a weapon.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The turrets and traps beyond the machine gun, each bought from the shop bar and placed on the
/// grid, doing its own kind of harm.
/// </summary>
public class WeaponTests : GameTest
{
    void StartWithMoney()
    {
        StartIn("level08");
        AttackerSpawner.instance.StopAllCoroutines();
        Player.instance.money = 1000;
    }

    /// Whether the weapon, placed at the cell, hurts a zombie by the path's bend within the time.
    bool HurtsAZombie(string kind, int col, int row, float seconds)
    {
        StartWithMoney();
        Place(kind, col, row);
        Movement zombie = SpawnZombie(new Vector3(11, 0, 9));
        double health = zombie.DamageReceiver.health;
        Step(seconds);
        // Any drop in health counts as hurt.
        return zombie.DamageReceiver.health < health;
    }

    [Fact]
    public void TheTeslaGunArcsToAZombieInRangeAndHurtsIt()
    {
        Assert.True(HurtsAZombie("TeslaGun", 4, 3, 1f));
        Assert.NotEmpty(Object.FindObjectsOfType<LightningBolt>());
    }

    [Fact]
    public void TheSnareTrapOnThePathHoldsAndHurtsTheFirstZombieThenGoes()
    {
        StartWithMoney();
        // Cell (3,4) lies on the path, so the zombie spawned at (5,0,9) walks onto the trap.
        Properties trap = Place("SnareTrap", 3, 4);
        Movement zombie = SpawnZombie(new Vector3(5, 0, 9));
        double health = zombie.DamageReceiver.health;
        Step(1.5f);
        Assert.True(zombie.DamageReceiver.health < health);
        // A held zombie has its Movement disabled; three seconds later it walks again and the trap
        // is gone.
        Assert.False(zombie.enabled);
        Step(3f);
        Assert.True(zombie.enabled);
        Assert.False(trap);
    }

    [Fact]
    public void TheLaserGunBurnsAZombieInRange()
    {
        Assert.True(HurtsAZombie("LaserGun", 4, 3, 1.5f));
        Assert.Contains(log, l => l.StartsWith("[text] TutorialDialogIcon(Clone)/Label: The laser burns"));
    }

    [Fact]
    public void TheHammerStrikesAZombieBesideIt()
    {
        Assert.True(HurtsAZombie("Hammer", 4, 3, 2f));
    }

    [Fact]
    public void TheGrenadeGunsShellHurtsEveryZombieWhereItBursts()
    {
        StartWithMoney();
        Place("GrenadeGun", 4, 3);
        Movement first = SpawnZombie(new Vector3(11, 0, 9));
        // The two zombies stand 0.5 apart, so one burst covers both.
        Movement second = SpawnZombie(new Vector3(11, 0, 9.5f));
        double health = first.DamageReceiver.health;
        Step(1.5f);
        Assert.True(first.DamageReceiver.health < health);
        Assert.True(second.DamageReceiver.health < health);
    }

    [Fact]
    public void TheFarmThrowsCoinsWhenAWaveEnds()
    {
        StartWithMoney();
        Place("Farm", 4, 3);
        // Ending a wave makes the farm throw coins, which show up as active collectables.
        AttackerSpawner.instance.waveFinished();
        Step(2f);
        Assert.Contains(Object.FindObjectsOfType<Collectable>(), c => c.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheRocketStrikeLandsItsFirstRocketWhereItWasDroppedAndTheNextTapsAimTheRest()
    {
        StartWithMoney();
        Movement zombie = SpawnZombie(new Vector3(5, 0, 9));
        // The zombie is held still so that both taps land where it stands.
        zombie.enabled = false;
        zombie.DamageReceiver.health = 1000;
        string tap = TapAt(zombie.transform.position);
        Run("press RocketStrikeBtn", tap);
        Step(6f);
        Assert.True(GuiAirStrikeGameplay.Instance.MinigameRunning);
        // The rocket strike costs 150: 1000 − 150 = 850.
        Assert.Equal(850, Player.instance.money);
        double health = zombie.DamageReceiver.health;
        Assert.True(health < 1000);

        // The next tap aims the remaining rockets, and the counter shows x3.
        Run(tap);
        Step(6f);
        Assert.True(zombie.DamageReceiver.health < health);
        Assert.Contains("[text] GuiCamera/AirStrikeHud(Clone)/Counter/RocketCounter: x3", log);
    }

    [Fact]
    public void TheNukeFallsWhereItIsDroppedAndKillsEveryZombieOnTheLevel()
    {
        StartWithMoney();
        Player.instance.addMoney(0);
        Step(Frame);
        Movement[] zombies = { SpawnZombie(new Vector3(0, 0, 9)), SpawnZombie(new Vector3(20, 0, 5)) };
        Run("press NukeStrikeBtn", TapAt(new Vector3(11, 0, 8)));
        // The nuke costs 300: 1000 − 300 = 700.
        Assert.Equal(700, Player.instance.money);
        Step(3f);
        // Both zombies, spawned 20 units apart, end with their DamageReceiver disabled, and both
        // count as kills.
        Assert.All(zombies, z => Assert.False(z.DamageReceiver.enabled));
        Assert.Equal(2, Player.instance.kills);
    }

    static Movement[] ZombiesAtTheBend(int count, bool standing)
    {
        // Zombies are spaced 0.7 apart along z. For example, a count of 3 gives z values of 9, 8.3
        // and 7.6.
        Movement[] zombies = Enumerable.Range(0, count).Select(i => SpawnZombie(new Vector3(11, 0, 9 - 0.7f * i))).ToArray();
        foreach (Movement z in zombies)
        {
            z.DamageReceiver.health = 1000;
            // Disabling Movement keeps a standing zombie in place.
            z.enabled = !standing;
        }
        return zombies;
    }

    [Fact]
    public void TheRicochetsShotBouncesOnToHurtSeveralZombies()
    {
        StartWithMoney();
        Place("RicochetGun", 4, 3);
        Movement[] zombies = ZombiesAtTheBend(3, true);
        Step(1f);
        // At least two of the three zombies must be hurt, so the shot bounced on at least once.
        Assert.True(zombies.Count(z => z.DamageReceiver.health < 1000) >= 2);
    }

    [Fact]
    public void AReusedRicochetShotFiredAtTheZombieItsLastFlightEndedOnStillBouncesOn()
    {
        StartWithMoney();
        Place("RicochetGun", 4, 3);
        // The shots at a lone zombie end on it and go back to the pool.
        ZombiesAtTheBend(1, true);
        Step(1f);
        // A second zombie two units behind the first, held still, becomes the next target for a
        // reused shot.
        Movement behind = SpawnZombie(new Vector3(9, 0, 9));
        behind.DamageReceiver.health = 1000;
        behind.enabled = false;
        Step(1f);
        Assert.True(behind.DamageReceiver.health < 1000);
    }

    [Fact]
    public void TheFreezersGlueSlowsAZombieAndItsNextShotPicksAnUngluedOne()
    {
        StartWithMoney();
        Place("FreezerGun", 4, 3);
        Movement[] zombies = ZombiesAtTheBend(2, true);
        Step(0.5f);
        // The first shot glues exactly one zombie, and the next shot picks the other.
        Assert.Equal(1, zombies.Count(z => z.getSlowdownStrength() > 0));
        Step(1f);
        Assert.All(zombies, z => Assert.True(z.getSlowdownStrength() > 0));
        Assert.DoesNotContain(log, l => l.Contains("needs frozenMaterial"));
    }

    [Fact]
    public void TheStarGunsStarHurtsEveryZombieNearWhereItBursts()
    {
        StartWithMoney();
        Place("StarGun", 4, 3);
        Movement[] zombies = ZombiesAtTheBend(2, true);
        Step(1f);
        Assert.All(zombies, z => Assert.True(z.DamageReceiver.health < 1000));
    }

    [Fact]
    public void TheMineGoesOffUnderAZombieThreeTimesAndIsGone()
    {
        StartWithMoney();
        Properties mine = Place("LandMine", 3, 4);
        Movement zombie = SpawnZombie(mine.transform.position);
        zombie.DamageReceiver.health = 1000;
        zombie.enabled = false;
        Step(1.5f);
        // The damage of the first blow, used as the unit for the total below.
        double blow = 1000 - zombie.DamageReceiver.health;
        // A zombie alone under the mine takes the whole of one blow, once.
        Assert.Equal(mine.getDamage(), blow, 3);
        Assert.True(mine);
        Step(3f);
        // Three blows in all. For example, a blow of 100 leaves 1000 − 300 = 700.
        Assert.Equal(1000 - 3 * blow, zombie.DamageReceiver.health, 3);
        Assert.DoesNotContain(log, l => l.StartsWith("Error"));
        // After its third blow the mine is destroyed.
        Assert.False(mine);
    }
}
